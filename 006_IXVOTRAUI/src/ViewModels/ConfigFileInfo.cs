/*
 * Immutable list entry whose Type decides whether a click in the browser opens the folder or the
 * file's detail window.
 */
namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 文件浏览列表中的一项（文件夹或文件）
    /// </summary>
    public class ConfigFileInfo
    {
        public ConfigFileInfo(string name, ConfigFileType type)
        {
            Name = name;
            Type = type;
        }

        /// <summary>
        /// 名称（文件不带扩展名）
        /// </summary>
        public string Name { get; }

        public ConfigFileType Type { get; }
    }
}
