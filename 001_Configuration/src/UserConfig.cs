/*
 * Holds the user's interface settings as one shared instance that is loaded lazily from a JSON
 * file under the application's base directory on first access and written back by Save. Load falls
 * back to a new default object when the file is missing, cannot be read or deserializes to null,
 * so Instance never hands out null. The same lock guards the first load and every save, so a save
 * cannot run while the instance is being loaded.
 */
using Configuration.MasterSetting.Model;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.Module;
using System;
using System.Collections.Generic;
using System.IO;
using Obdalio.Log;

namespace Configuration
{
    /// <summary>
    /// 界面的用户配置(语言、主题、提示音、日期格式、各页面记住的选择),保存在 config\ui\UserConfig.json
    /// </summary>
    public class UserConfig
    {
        /// <summary>
        /// Shared by the first load in Instance and by Save; holding it in both places keeps a save
        /// from overlapping the load.
        /// </summary>
        private static readonly object _Lock = new object();

        /// <summary>
        /// Stays null until the first read of Instance, which fills it from Load.
        /// </summary>
        private static UserConfig _Instance;

        public static UserConfig Instance
        {
            get
            {
                if (_Instance == null)
                {
                    lock (_Lock)
                    {
                        // Checked again inside the lock so that threads that all passed the outer
                        // test still load the file only once; later reads skip the lock entirely.
                        if (_Instance == null)
                        {
                            _Instance = Load();
                        }
                    }
                }
                return _Instance;
            }
        }

        /// <summary>
        /// 用户配置文件
        /// </summary>
        public static string FilePath
        {
            // Built from the application's base directory, not the current working directory, so
            // the location does not depend on how the program was started.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigDefine.UserConfigPath, "UserConfig.json"); }
        }

        /// <summary>
        /// Outside code cannot create a second configuration; it must go through Instance.
        /// </summary>
        private UserConfig()
        {
        }

        private static UserConfig Load()
        {
            try
            {
                // A missing file is not an error: control falls through to the default object.
                if (File.Exists(FilePath))
                {
                    var config = JsonSerializerHelper.Deserialize<UserConfig>(File.ReadAllText(FilePath));
                    // A null result from the deserializer is treated like a missing file.
                    if (config != null) return config;
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged and defaults are used; the unreadable file stays on
                // disk until the next Save overwrites it.
                LogHelper.Error(ex.Message);
            }
            return new UserConfig();
        }

        /// <summary>
        /// 保存用户配置
        /// </summary>
        public void Save()
        {
            lock (_Lock)
            {
                try
                {
                    // Creates the config folder if needed; this does nothing when the folder
                    // already exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    // Writes the whole object, replacing the previous file contents.
                    File.WriteAllText(FilePath, JsonSerializerHelper.SerializeToString(this));
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed, so the caller gets no sign that the
                    // settings were not stored.
                    LogHelper.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// 当前语言(为空时使用系统配置的默认语言)
        /// </summary>
        public string CurrentCulture { get; set; }

        /// <summary>
        /// 当前语言是否为自定义语言
        /// </summary>
        public bool IsCustomCulture { get; set; }

        /// <summary>
        /// 主题
        /// </summary>
        public ThemeType Theme { get; set; } = ThemeType.Light;

        /// <summary>
        /// 是否启用按键音
        /// </summary>
        public bool IsEnableButtonTone { get; set; } = true;

        /// <summary>
        /// 是否启用提示音
        /// </summary>
        public bool IsEnablePromptTone { get; set; } = true;

        /// <summary>
        /// 系统音量
        /// </summary>
        public int SystemVolume { get; set; } = 60;

        /// <summary>
        /// 日期格式
        /// </summary>
        public string DateFormat { get; set; } = "yyyy/MM/dd";

        /// <summary>
        /// 时间格式
        /// </summary>
        public string TimeFormat { get; set; } = "HH:mm:ss";

        /// <summary>
        /// 日期分隔符
        /// </summary>
        public string DateSeparator { get; set; } = "/";

        /// <summary>
        /// 手写输入选择的语言
        /// </summary>
        public ExHandWriteCultureInfo HandWriteLanguageSelect { get; set; }

        /// <summary>
        /// 导出的CSV文件是否带BOM
        /// </summary>
        public bool CSVWithBOM { get; set; } = true;

        /// <summary>
        /// CSV列分隔符
        /// </summary>
        public string CSVListSeparator { get; set; } = ",";

        /// <summary>
        /// CSV换行符
        /// </summary>
        public string CSVLineBreak { get; set; } = "\r\n";

        /// <summary>
        /// 压力单位换算:基准单位(-1 表示尚未保存)
        /// </summary>
        public int BaseUnitId { get; set; } = -1;

        /// <summary>
        /// 压力单位换算:基准单位的数值
        /// </summary>
        public double ConvertPressureFactor { get; set; } = 1;

        /// <summary>
        /// 压力单位换算:界面上的单位列表
        /// </summary>
        public List<NngUnit> PressureUnitConvertInfos { get; set; }

        /// <summary>
        /// 压力单位换算:小数位数
        /// </summary>
        public int PressureUnitDecimal { get; set; } = 3;

        /// <summary>
        /// 电磁阀老化:打开延时,单位秒
        /// </summary>
        public int OpenDelayTime { get; set; } = 5;

        /// <summary>
        /// 电磁阀老化:关闭延时,单位秒
        /// </summary>
        public int CloseDelayTime { get; set; } = 5;

        /// <summary>
        /// 电磁阀老化:循环次数
        /// </summary>
        public int CycleCount { get; set; } = 1000;

        /// <summary>
        /// 电磁阀老化:液路阀的勾选
        /// </summary>
        public List<ValveInfo> ValveList { get; set; }

        /// <summary>
        /// 电磁阀老化:气路阀的勾选
        /// </summary>
        public List<ValveInfo> GasValveList { get; set; }

        /// <summary>
        /// 自动步进配置
        /// </summary>
        public AutoStepConfig AutoStep { get; set; } = new AutoStepConfig();
    }
}
