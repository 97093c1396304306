/*
 * Keeps a list of name/value settings and reads or writes it as a JSON array in a file. Load sets
 * FilePath from its argument and Save writes back to that path, so a collection built with new
 * needs FilePath set before Save.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace IXVOTRA.ConfigCenter
{
    /// <summary>
    /// 设置的集合
    /// </summary>
    public class SettingCollections
    {
        public List<Setting> Settings { get; set; } = new List<Setting>();

        [JsonIgnore]
        public string FilePath { get; set; }

        /// <summary>
        /// 从磁盘中读取文件
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns>对于的设置集合对象</returns>
        public static SettingCollections Load(string path)
        {
            // Returns null both when the file is missing and when deserializing fails, so callers
            // cannot tell the two apart.
            if (File.Exists(path))
            {
                string text = IXVOTRA.Common.CommonMethod.ReadFile(path);

                SettingCollections settingCollections = new SettingCollections();
                try
                {
                    // A file holding only the JSON null literal deserializes to null, which leaves
                    // Settings null.
                    settingCollections.Settings = JsonConvert.DeserializeObject<List<Setting>>(text);
                    settingCollections.FilePath = path;
                    return settingCollections;
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        public bool Save()
        {
            // Locking on this serializes concurrent Save calls on the same instance; any exception
            // while serializing or writing becomes a false return.
            lock (this)
            {
                try
                {
                    string json = JsonConvert.SerializeObject(this.Settings);
                    IXVOTRA.Common.CommonMethod.WriteFile(this.FilePath, json);
                    return true;
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
        }
    }
}
