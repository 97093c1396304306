/*
 * Shared constants and static settings for the program. They cover messaging endpoint URIs for
 * in-process, named-pipe and TCP transports; directory and file locations; configuration and data
 * file suffixes; and a table that maps each ConfigFileName value to a relative path built from the
 * folder name constants. Static field initializers run in declaration order when the type is first
 * used, and then the static constructor fills the Path_* fields and UserUpgradePackage from the
 * IXVOTRA_Home user environment variable. Two path schemes exist side by side: fields based on
 * CurrentPath or CurrentDataPath climb three folders up from the executable's directory, while the
 * Path_* fields hang off the home folder.
 */
using IXVOTRA.Common.Enum;
using System;
using System.Collections.Generic;
using System.IO;

namespace IXVOTRA.Common
{
    public class ConfigDefine
    {
        /// <summary>
        /// 当用不了IPC则启动监听服务
        /// </summary>
        public const bool IsStartServiceWhenItIsNotIPC = true;


        #region 通信配置

        #region ZeroMQ Address
        /// <summary>
        /// True  == Local Service
        /// False == Remote Service
        /// </summary>
        private const bool IsLocalService = true;
        /// <summary>
        /// While IsLocalService is true, this is the host that every subscriber and requester TCP
        /// URI connects to.
        /// </summary>
        private const string LocalServiceAddress = "127.0.0.1";
        /// <summary>
        /// Used as the host instead of the local one only when IsLocalService is set to false.
        /// </summary>
        private const string RemoteServiceAddress = "192.168.41.115";
        /// <summary>
        /// This is evaluated once during type initialization. Static initializers run in textual
        /// order, so it must stay above the subscriber TCP URIs that concatenate it; otherwise they
        /// would read null and produce a URI with an empty host.
        /// </summary>
        private static readonly string ServiceAddress = IsLocalService == true ? LocalServiceAddress : RemoteServiceAddress;
        #endregion
        #region Publisher Address
        /// <summary>
        /// Each publisher endpoint has a subscriber twin further down with the same inproc or pipe
        /// name and the same TCP port. The publisher side binds TCP on all interfaces through the *
        /// host, while the subscriber side connects to ServiceAddress.
        /// </summary>
        public static string ModulePubInprocURI = "inproc://ModulePubInprocURI";
        /// <summary>
        /// An ipc URI names a pipe, and both sides must use exactly the same text, so
        /// ModuleSubIpcURI repeats this string rather than one built from its own name.
        /// </summary>
        public static string ModulePubIpcURI = "ipc://./pipe/ModulePubIpcURI";
        public static string ModulePubTcpURI = "tcp://*:6001";

        /// <summary>
        /// The system channel uses port 6002, separate from the module channel on 6001.
        /// </summary>
        public static string SystemPubInprocURI = "inproc://SystemPubInprocURI";
        public static string SystemPubIpcURI = "ipc://./pipe/SystemPubIpcURI";
        public static string SystemPubTcpURI = "tcp://*:6002";

        /// <summary>
        /// Replier endpoint for request–reply traffic; ReqIpcURI and ReqTcpURI are its client-side
        /// counterparts on the same pipe and on port 6061.
        /// </summary>
        public static string RepIpcURI = "ipc://./pipe/RepIpcURI";
        public static string RepTcpURI = "tcp://*:6061";

        /// <summary>
        /// A further publish channel on port 6063, matched by ScSubIpcURI and ScSubTcpURI.
        /// </summary>
        public static string ScPubIpcURI = "ipc://./pipe/ScPubIpcURI";
        public static string ScPubTcpURI = "tcp://*:6063";
        #endregion
        #region Subscriber Address
        /// <summary>
        /// The subscriber values reuse the publisher text (ModulePub...) because an inproc
        /// connection succeeds only against the exact name that was bound.
        /// </summary>
        public static string ModuleSubInprocURI = "inproc://ModulePubInprocURI";
        public static string ModuleSubIpcURI = "ipc://./pipe/ModulePubIpcURI";
        /// <summary>
        /// With IsLocalService true, this yields a loopback TCP URI on port 6001, the same port
        /// ModulePubTcpURI binds.
        /// </summary>
        public static string ModuleSubTcpURI = "tcp://" + ServiceAddress + ":6001";

        public static string SystemSubInprocURI = "inproc://SystemPubInprocURI";
        public static string SystemSubIpcURI = "ipc://./pipe/SystemPubIpcURI";
        public static string SystemSubTcpURI = "tcp://" + ServiceAddress + ":6002";

        /// <summary>
        /// Named Req but pointing at the Rep pipe, because a requester connects to the replier's
        /// endpoint.
        /// </summary>
        public static string ReqIpcURI = "ipc://./pipe/RepIpcURI";
        public static string ReqTcpURI = "tcp://" + ServiceAddress + ":6061";

        /// <summary>
        /// This pipe name matches ScPubIpcURI, so it reaches that publisher's pipe.
        /// </summary>
        public static string ScSubIpcURI = "ipc://./pipe/ScPubIpcURI";
        /// <summary>
        /// TCP twin of ScPubTcpURI: same port 6063, with ServiceAddress as the host.
        /// </summary>
        public static string ScSubTcpURI = "tcp://" + ServiceAddress + ":6063";
        #endregion

        #endregion



        /// <summary>
        /// No base directory is applied to this path in this class. Used as it stands, a relative
        /// path resolves against the process working directory.
        /// </summary>
        public static string PressurePath = "Config\\PressurePath.json";
        /// <summary>
        /// BaseDirectory is the folder of the running application and ends with a separator. The
        /// resources, config and tools paths below climb three levels up from it.
        /// </summary>
        public static string CurrentPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// 主程序地址
        /// </summary>
        public const string IXVOTRAPath = "../IXVOTRA.exe";
        /// <summary>
        /// Path.Combine leaves the ../ segments in place, and the OS resolves them when the path is
        /// opened. Example: a base of C:\A\B\C\D\ gives C:\A\B\C\D\../../../resources, which
        /// resolves to C:\A\resources.
        /// </summary>
        public static string ResourcesPath = Path.Combine(CurrentPath, "../../../resources");
        public static string ConfigPath = Path.Combine(CurrentPath, "../../../config");
        public static string ToolsPath = Path.Combine(CurrentPath, "../../../tools");

        #region 文件路径转换

        /// <summary>
        /// Current, Backup and Last are three sibling folders under ConfigPath; the Mfr and User
        /// trees defined below hang off Current only.
        /// </summary>
        public static string ConfigPath_Current = Path.Combine(ConfigPath, "Current");
        public static string ConfigPath_Backup = Path.Combine(ConfigPath, "Backup");
        public static string ConfigPath_Last = Path.Combine(ConfigPath, "Last");

        #region 框架配置层

        public const string Config_Directory_Mfr = "Mfr";
        public const string Config_Directory_User = "User";
        /// <summary>
        /// Kept relative (User\Default and User\Custom) so the value can be appended to any root;
        /// the ConfigPath_Current_* fields append it to the Current folder.
        /// </summary>
        public static string Config_Directory_User_Default = Path.Combine(Config_Directory_User, "Default");
        public static string Config_Directory_User_Custom = Path.Combine(Config_Directory_User, "Custom");

        /// <summary>
        /// Example: with ConfigPath ending in config, this gives config\Current\Mfr, and the two
        /// User fields give config\Current\User\Default and config\Current\User\Custom.
        /// </summary>
        public static string ConfigPath_Current_Mfr = Path.Combine(ConfigPath_Current, Config_Directory_Mfr);
        public static string ConfigPath_Current_User_Default = Path.Combine(ConfigPath_Current, Config_Directory_User_Default);
        public static string ConfigPath_Current_User_Custom = Path.Combine(ConfigPath_Current, Config_Directory_User_Custom);
        #endregion
        #region 配置文件目录名称
        /// <summary>
        /// These folder names serve as the first segment of entries in ConfigFileName_RelativePath.
        /// Several entries repeat the folder name as the file name; for example, Electrical maps to
        /// Electrical\Electrical.
        /// </summary>
        public const string Config_Directory_SystemService = "SystemService";
        public const string Config_Directory_Module = "Module";
        public const string Config_Directory_Controller = "Controller";
        public const string Config_directory_APP = "APP";
        public const string Config_Directory_BoardFeature = "BoardFeature";
        public const string Config_Directory_ExtensionInterface = "ExtensionInterface";
        public const string Config_Directory_Personalization = "Personalization";
        public const string Config_Directory_Communication = "Communication";
        public const string Config_Directory_Electrical = "Electrical";
        public const string Config_Directory_Temp = "Temp";

        #endregion
        #region 配置文件锁
        /// <summary>
        /// A single process-wide object; it serializes only code that locks on this same instance,
        /// and nothing in this class locks it.
        /// </summary>
        public static object LockObj = new object();
        #endregion
        /// <summary>
        /// The relative paths in ConfigFileName_RelativePath carry no extension; this suffix and
        /// ConfigBackupSuffix are the two suffixes defined for configuration files.
        /// </summary>
        public const string ConfigFileSuffix = ".config";
        public const string ConfigBackupSuffix = ".IXVOTRAConfig";
        /// <summary>
        /// 只保留最新20份
        /// </summary>
        public const int ConfigBackupMaxNumber = 20;
        #region 配置文件名到路径映射
        /// <summary>
        /// 配置文件名−>相对路径映射
        /// </summary>
        public static Dictionary<ConfigFileName, string> ConfigFileName_RelativePath = new Dictionary<ConfigFileName, string>()
            { {ConfigFileName.ProductInfo,  Path.Combine("ProductInfo") },
              {ConfigFileName.Instruction,Path.Combine("Instruction") },
              { ConfigFileName.Electrical,  Path.Combine(Config_Directory_Electrical,Config_Directory_Electrical) },
              { ConfigFileName.Personalization,  Path.Combine(Config_Directory_Personalization,Config_Directory_Personalization) },
              { ConfigFileName.CustomPressureUnit,  Path.Combine(Config_Directory_Personalization,"CustomPressureUnit") },

              { ConfigFileName.LAN,  Path.Combine(Config_Directory_Communication,"LAN")  },
              { ConfigFileName.WLAN,  Path.Combine(Config_Directory_Communication,"WLAN")  },
              { ConfigFileName.RS232,  Path.Combine(Config_Directory_Communication,"RS232")  },
              { ConfigFileName.Protocol,Path.Combine(Config_Directory_Communication,"Protocol")  },
              { ConfigFileName.GPIB,Path.Combine(Config_Directory_Communication,"GPIB")  },

              { ConfigFileName.SystemService,  Path.Combine(Config_Directory_SystemService,Config_Directory_SystemService) },
              { ConfigFileName.ModuleCalibrationRemind,  Path.Combine(Config_Directory_SystemService,"ModuleCalibrationRemind") },

              { ConfigFileName.Controller,   Path.Combine(Config_Directory_Controller,Config_Directory_Controller)},
              { ConfigFileName.RangeSelection,   Path.Combine(Config_Directory_Controller,"RangeSelection")},

              { ConfigFileName.AutoStep,   Path.Combine(Config_directory_APP,"AutoStep")},

              { ConfigFileName.CommonBoardFeature,   Path.Combine(Config_Directory_BoardFeature,"CommonBoardFeature")},
              { ConfigFileName.Default_BoardFeatureConfig,   Path.Combine(Config_Directory_BoardFeature,"Default_BoardFeatureConfig")},
              { ConfigFileName.HHP_BoardFeatureConfig,   Path.Combine(Config_Directory_BoardFeature,"HHP_BoardFeatureConfig")},
              { ConfigFileName.HP_BoardFeatureConfig,   Path.Combine(Config_Directory_BoardFeature,"HP_BoardFeatureConfig")},
              { ConfigFileName.MP_BoardFeatureConfig,   Path.Combine(Config_Directory_BoardFeature,"MP_BoardFeatureConfig")},
              { ConfigFileName.DP_BoardFeatureConfig,   Path.Combine(Config_Directory_BoardFeature,"DP_BoardFeatureConfig")},
              { ConfigFileName.IDP_BoardFeatureConfig,   Path.Combine(Config_Directory_BoardFeature,"IDP_BoardFeatureConfig")},
              { ConfigFileName.LP_BoardFeatureConfig,   Path.Combine(Config_Directory_BoardFeature,"LP_BoardFeatureConfig")},
              { ConfigFileName.HPL_BoardFeatureConfig,   Path.Combine(Config_Directory_BoardFeature,"HPL_BoardFeatureConfig")},

              { ConfigFileName.CPS,   Path.Combine(Config_Directory_ExtensionInterface,"CPS")},
              { ConfigFileName.DRV1,   Path.Combine(Config_Directory_ExtensionInterface,"DRV1")},
              { ConfigFileName.DRV2,   Path.Combine(Config_Directory_ExtensionInterface,"DRV2")},
              { ConfigFileName.DO1,   Path.Combine(Config_Directory_ExtensionInterface,"DO1")},
              { ConfigFileName.DO2,   Path.Combine(Config_Directory_ExtensionInterface,"DO2")},
              { ConfigFileName.DO3,   Path.Combine(Config_Directory_ExtensionInterface,"DO3")},
              { ConfigFileName.Switch,   Path.Combine(Config_Directory_ExtensionInterface,"Switch")},

              { ConfigFileName.CloudService,  Path.Combine(Config_Directory_Communication,"CloudService")  },
              // Mfr
              { ConfigFileName.Customer,  Path.Combine("Customer") },
              { ConfigFileName.Authorization_March_ExpirationDateToday,  Path.Combine("Authorization_March_ExpirationDateToday") },
              { ConfigFileName.Feature_Common,   Path.Combine(Config_Directory_BoardFeature,"Feature_Common")},
              { ConfigFileName.Feature_Special_None,   Path.Combine(Config_Directory_BoardFeature,"Feature_Special_None")},
              { ConfigFileName.Feature_Special_HHP,   Path.Combine(Config_Directory_BoardFeature,"Feature_Special_HHP")},
              { ConfigFileName.Feature_Special_HP,   Path.Combine(Config_Directory_BoardFeature,"Feature_Special_HP")},
              { ConfigFileName.Feature_Special_MP,   Path.Combine(Config_Directory_BoardFeature,"Feature_Special_MP")},
              { ConfigFileName.Feature_Special_IDP,   Path.Combine(Config_Directory_BoardFeature,"Feature_Special_IDP")},
              { ConfigFileName.Feature_Special_DP,   Path.Combine(Config_Directory_BoardFeature,"Feature_Special_DP")},
              { ConfigFileName.Feature_Special_LP,   Path.Combine(Config_Directory_BoardFeature,"Feature_Special_LP")},
              { ConfigFileName.Feature_Special_HPL,   Path.Combine(Config_Directory_BoardFeature,"Feature_Special_HPL")},
              // User
              { ConfigFileName.FM00_AQ02_ControllerConfig,   Path.Combine(Config_Directory_Controller,"FM00_AQ02_ControllerConfig")},
              { ConfigFileName.FM00_AQ03_CtrlModelSelectCfg,   Path.Combine(Config_Directory_Controller,"FM00_AQ03_CtrlModelSelectCfg")},
              { ConfigFileName.FM00_AQ04_Personalization,  Path.Combine(Config_Directory_Personalization,"FM00_AQ04_Personalization") },
              { ConfigFileName.FM00_AQ05_CustomPressureUnit,  Path.Combine(Config_Directory_Personalization,"FM00_AQ05_CustomPressureUnit") },
              { ConfigFileName.FM00_AQ07_WLANConfig,  Path.Combine(Config_Directory_Communication,"FM00_AQ07_WLANConfig")  },
              { ConfigFileName.FM00_AQ08_RS232Config,  Path.Combine(Config_Directory_Communication,"FM00_AQ08_RS232Config")  },
              { ConfigFileName.FM00_AQ09_ProtocolConfig,  Path.Combine(Config_Directory_Communication,"FM00_AQ09_ProtocolConfig")  },
              { ConfigFileName.FM00_AQ10_GPIBConfig,  Path.Combine(Config_Directory_Communication,"FM00_AQ10_GPIBConfig")  },
              { ConfigFileName.FM00_AQ16_AutoStepConfig,   Path.Combine(Config_directory_APP,"FM00_AQ16_AutoStepConfig")},
              { ConfigFileName.FM00_AQ25_SystemService_Setting_Preferences_HeightValue,  Path.Combine(Config_Directory_SystemService,"FM00_AQ25_SystemService_Setting_Preferences_HeightValue") },
              { ConfigFileName.FM00_AQ29_CalibrationRemind_Setting_MaintainceRemind_MaintainceRemindConfig,  Path.Combine(Config_Directory_SystemService,"FM00_AQ29_CalibrationRemind_Setting_MaintainceRemind_MaintainceRemindConfig") },
              { ConfigFileName.FM00_AQ41_CPS,   Path.Combine(Config_Directory_ExtensionInterface,"FM00_AQ41_CPS")},
              { ConfigFileName.FM01_AQ47_SwitchConfig,   Path.Combine(Config_Directory_ExtensionInterface,"FM01_AQ47_SwitchConfig")},
              { ConfigFileName.FM01_AQ48_ElectricalConfig,  Path.Combine(Config_Directory_Electrical,"FM01_AQ48_ElectricalConfig") },
            };
        #endregion
        #region 数据文件−>路径 映射
        /// <summary>
        /// Data files have their own suffix, separate from ConfigFileSuffix.
        /// </summary>
        public static readonly string DataFileSuffix = ".data";

        #region 内部
        //此处只定义某类型的数据文件所有可能的存放位置及文件名character
        public static readonly string DataDirectory_Mfr = Config_Directory_Mfr;
        /// <summary>
        /// The data folder names reuse the config folder constants, so Mfr, User and Module are
        /// spelled the same for both kinds of file.
        /// </summary>
        public static readonly string DataDirectory_User = Config_Directory_User;
        /// <summary>
        /// CalibrationRecord and the three sub-folder names below are separate strings; no path
        /// joining them is built in this class.
        /// </summary>
        public static readonly string DataDirectory_CalibrationRecord = "CalibrationRecord";
        public static readonly string DataDirectory_CalibrationRecordModule =  Config_Directory_Module;
        public static readonly string DataDirectory_CalibrationRecordPressureSource ="PressureSource";
        public static readonly string DataDirectory_CalibrationRecordSelf = "Self";
        #endregion
        #region 外部
        /// <summary>
        /// Same value as CurrentPath. The Data root climbs three levels up from it and so sits
        /// beside the config, resources and tools folders.
        /// </summary>
        public static readonly string CurrentDataPath = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string DataRootPath = Path.Combine(CurrentDataPath, "../../../Data");
        public static readonly string DataPath_SystemStatus = Path.Combine(DataRootPath, "SystemStatus");
        public static readonly string DataPath_DB = Path.Combine(DataRootPath, "DB");
        /// <summary>
        /// Path.Combine with one argument returns it unchanged, so Accumulator maps straight to the
        /// SystemStatus folder. Reading a DataFileName that is not in the map through the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<DataFileName, string> DataFilePath_Map = new Dictionary<DataFileName, string>
        {
            {DataFileName.Accumulator,Path.Combine(DataPath_SystemStatus) }
        };
        #endregion
        #endregion

        #endregion

        #region 诊断
        /// <summary>
        /// 诊断标志
        /// </summary>
        public static bool DiagnosisTest = false;

        /// <summary>
        /// 需要加密的异常，使用Diagnosis.Helper.AES 加密
        /// </summary>
        public static byte[] DiagnosisTestExceptionBytes = new byte[6];


        /// <summary>
        /// Relative to the process working directory; UserDiagnosisPath and FactoryDiagnosisPath
        /// extend the same root with users and factorys folders.
        /// </summary>
        public const String DiagnosisRootPath = @"..\\..\\..\\Logs\\DiagnosisLogs\\";

        public const String UserDiagnosisPath = @"..\\..\\..\\Logs\\DiagnosisLogs\\\users";

        public const String FactoryDiagnosisPath = @"..\\..\\..\\Logs\\DiagnosisLogs\\\factorys";

        #endregion

        #region GPU屏幕坏点检测工具
        /// <summary>
        /// 屏幕检测存放路径
        /// </summary>
        public static string ScreenCheckPath = ToolsPath + "\\ScreenCheck";
        #endregion

        #region 前置工具
        /// <summary>
        /// 前置工具存放路径
        /// </summary>
        public static string ForwardToolPath = ToolsPath + "\\ForwardTool";

        #endregion


        /// <summary>
        /// 背景文件后缀
        /// </summary>
        public static string LogoFileSuffix = ".jpg";

        /// <summary>
        /// The V1 and V2 values form two alternative background locations, each paired with the
        /// BackgroundFileName field that has the same suffix.
        /// </summary>
        public static string BackgroundDirectory_V1 = "C:\\\\Windows\\\\System32\\\\oobe\\\\info\\\\backgrounds";

        public static string BackgroundDirectory_V2 = "C:\\Windows\\System32";

        public static string BackgroundFileName_V1 = "backgroundDefault";

        public static  string BackgroundFileName_V2 = "logo";

        #region 系统相关相对路径

        /// <summary>
        /// 系统资源路径 相对路径
        /// </summary>
        public const string SystemResourcePath = @"..\..\..\resources";

        /// <summary>
        /// 系统语言路径 相对路径
        /// </summary>
        public const string SystemLanguagePath = @"resources\languages";

        /// <summary>
        /// 系统字体路径 相对路径
        /// </summary>
        public const string SystemFontPath = @"resources\fonts";

        /// <summary>
        /// 系统输入法路径 相对路径
        /// </summary>
        public const string SystemInputtingMethodPath = @"..\..\..\resources\ime";

        /// <summary>
        /// 系统配置路径 相对路径
        /// </summary>
        public const string SystemConfigPath = @"..\..\..\resources\ui";

        /// <summary>
        /// 系统日志路径 相对路径
        /// </summary>
        public const string UserLogPath = @"..\..\..\";

        /// <summary>
        /// 系统用户配置路径 相对路径
        /// </summary>
        public const string UserConfigPath = @"..\..\..\config\ui";

        /// <summary>
        /// 自定义语言文件路径
        /// </summary>
        public static string CustomLanguagePath = Path.Combine(DataRootPath, "languages");

        /// <summary>
        /// 自定义字体文件路径
        /// </summary>
        public static string CustomFontPath = Path.Combine(DataRootPath, "fonts");

        /// <summary>
        /// 冲突软件Rustdesk所在目录
        /// </summary>
        public const string RustDeskPath = @"C:\Program Files\RustDesk";

        /// <summary>
        /// MPC升级包路径
        /// </summary>
        public static readonly string UserUpgradePackage;

        /// <summary>
        /// 升级程序路径
        /// </summary>
        public const string UpdateProgramPath = "\\IXVOTRA.Updater\\IXVOTRA.Updater.exe";

        /// <summary>
        /// 翻译日志路径
        /// </summary>
        public static string InstructLogPath = @"D:\IXVOTRA\logs\remote";
        #endregion


        #region 重构新增

        /// <summary>
        /// These paths are filled once in the static constructor from IXVOTRA_Home.
        /// </summary>
        public static readonly string Path_IXVOTRA_Home;
        /// <summary>
        /// resources, Data and logs are direct children of the home folder; ime, logo, ui and lib
        /// sit under resources, and Screenshots sits under Data.
        /// </summary>
        public static readonly string Path_resources;

        public static readonly string Path_resources_ime;

        public static readonly string Path_resources_logo;

        public static readonly string Path_resources_ui;

        public static readonly string Path_resources_lib;

        public static readonly string Path_Data;

        public static readonly string Path_Data_Screenshots;

        public static readonly string Path_logs;

        #endregion
        /// <summary>
        /// Runs once per process, after all the static field initializers above. Because the class
        /// has a static constructor, the runtime runs initialization on first access to any member,
        /// so the Path_* fields are set before any reader sees them.
        /// </summary>
        static ConfigDefine()
        {
            // The User target reads the current user's stored environment variables (on Windows,
            // from that user's registry hive) rather than the process environment block. A
            // variable set only in the launching process's environment is therefore not seen here.
            String IxvotraHome = Environment.GetEnvironmentVariable("IXVOTRA_Home", EnvironmentVariableTarget.User);
            if (string.IsNullOrEmpty(IxvotraHome))
            {
                // 当前程序存在的磁盘为C，则 ixvotra-home=C:\IXVOTRA
                var driveLetter = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
                // Example: a base directory of D:\apps\bin\ has the root D:\, so the home folder
                // becomes D:\IXVOTRA.
                IxvotraHome = Path.Combine(driveLetter, "IXVOTRA");
            }
            Path_IXVOTRA_Home = IxvotraHome;
            Path_resources = Path.Combine(IxvotraHome, "resources");
            Path_resources_ime = Path.Combine(Path_resources, "ime");
            Path_resources_logo = Path.Combine(Path_resources, "logo");
            Path_resources_ui = Path.Combine(Path_resources, "ui");
            Path_resources_lib = Path.Combine(Path_resources, "lib");
            Path_Data = Path.Combine(IxvotraHome, "Data");
            Path_Data_Screenshots = Path.Combine(Path_Data, "Screenshots");
            Path_logs = Path.Combine(IxvotraHome, "logs");
            // Built from Path_IXVOTRA_Home, so this assignment must stay after that one.
            UserUpgradePackage = Path.Combine(Path_IXVOTRA_Home, "update\\\\Tem\\\\UpgradePackage");
        }
    }
}
