/*
 * Holds version, theme, language and module settings as one lazily created shared instance, and
 * renders them as a semicolon-separated key=value string. Every property stores the raw value but
 * returns it prefixed with its name and followed by ";". ToString concatenates all fourteen
 * properties in a fixed order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Configuration
{
    public class UpgradeConfig
    {
        #region 定义单例

        static UpgradeConfig _Instance;
        /// <summary>
        /// Double-checked locking on locker creates the instance once. locker is a static field
        /// initialized before any static member is used, so it exists when the lock is taken.
        /// </summary>
        public static UpgradeConfig Instance
        {
            get
            {
                if (_Instance == null)
                {
                    lock (locker)
                    {
                        if (_Instance == null)
                            _Instance = new UpgradeConfig();
                    }
                }
                return _Instance;
            }
        }

        #endregion

        #region 构造

        //构造函数初始化每个Type的属性值
        //private构造函数的作用是不允许在外部new出本类的对象，只能通过Instance静态属性获得本类实例。
        private UpgradeConfig()
        {
            //部署根目录
            _DeployRoot = new DirectoryInfo($@"{AppDomain.CurrentDomain.BaseDirectory}..\..\..\").FullName;

            //重置Host软件版本
            _HostApp = "V1.0.0.0";

            //重置控制器硬件版本
            _ControllerHardware = "V0.0.1";

            //重置控制器软件版本
            _Controller = "1.0.0.1";

            //重置主题
            _Theme = "Light";

            //重置语言
            _Language = "zh-Hans";

            //重置是否使用减液泵
            _IsLiquidControl = "true";
        }

        #endregion

        #region 属性

        /// <summary>
        /// Defaults to the full path three directory levels above the application base directory,
        /// which ends in a backslash, so the getter yields for example DeployRoot=C:\App\;.
        /// </summary>
        private string _DeployRoot;
        public string DeployRoot
        {
            // The getter and setter are not symmetric: assigning a value read from this getter
            // stores the prefixed text, so the next read gives DeployRoot=DeployRoot=...;;. The
            // same holds for every property below.
            get => "DeployRoot=" + _DeployRoot + ";";
            set => _DeployRoot = value;
        }

        private string _HostApp;
        public string HostApp
        {
            get => "HostApp=" + _HostApp + ";";
            set => _HostApp = value;
        }

        private string _ControllerHardware;
        public string ControllerHardware
        {
            get => "ControllerHardware=" + _ControllerHardware + ";";
            set => _ControllerHardware = value;
        }

        private string _Controller;
        public string Controller
        {
            get => "Controller=" + _Controller + ";";
            set => _Controller = value;
        }

        private string _Theme;
        public string Theme
        {
            get => "Theme=" + _Theme + ";";
            set => _Theme = value;
        }

        private string _Language;
        public string Language
        {
            get => "Language=" + _Language + ";";
            set => _Language = value;
        }

        private string _IsLiquidControl;
        //是否存在减液泵   
        public string IsLiquidControl
        {
            get => "IsLiquidControl=" + _IsLiquidControl + ";";
            set => _IsLiquidControl = value;
        }

        /// <summary>
        /// The module and electronic-module fields start empty, so until they are set they render
        /// as just the key, for example ModuleVersion=;.
        /// </summary>
        private string _ModuleVersion = string.Empty;
        //模块固件版本  
        public string ModuleVersion
        {
            get => "ModuleVersion=" + _ModuleVersion + ";";
            set => _ModuleVersion = value;
        }

        private string _ModuleType = string.Empty;
        //模块资源类型   
        public string ModuleType
        {
            get => "ModuleType=" + _ModuleType + ";";
            set => _ModuleType = value;
        }

        private string _ModuleSN = string.Empty;
        //模块设备序列号 
        public string ModuleSN
        {
            get => "ModuleSN=" + _ModuleSN + ";";
            set => _ModuleSN = value;
        }

        private string _EM_FirmwareVersion = string.Empty;
        //电子模块固件版本   
        public string EM_FirmwareVersion
        {
            get => "EM_FirmwareVersion=" + _EM_FirmwareVersion + ";";
            set => _EM_FirmwareVersion = value;
        }

        private string _EM_HardwareVersion = string.Empty;
        //电子模块硬件版本  
        public string EM_HardwareVersion
        {
            get => "EM_HardwareVersion=" + _EM_HardwareVersion + ";";
            set => _EM_HardwareVersion = value;
        }

        private string _EM_SN = string.Empty;
        //电子模块序列号
        public string EM_SN
        {
            get => "EM_SN=" + _EM_SN + ";";
            set => _EM_SN = value;
        }

        private string _EM_PortName = string.Empty;
        //电子模块端口号
        public string EM_PortName
        {
            get => "EM_PortName=" + _EM_PortName + ";";
            set => _EM_PortName = value;
        }

        #endregion

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(DeployRoot
                + HostApp
                + ControllerHardware
                + Controller
                + Theme
                + Language
                + IsLiquidControl
                + ModuleVersion
                + ModuleType
                + ModuleSN
                + EM_FirmwareVersion
                + EM_HardwareVersion
                + EM_SN
                + EM_PortName);
            return sb.ToString();
        }

        /// <summary>
        /// Lock object used only by the Instance getter.
        /// </summary>
        static object locker = new object();
    }
}
