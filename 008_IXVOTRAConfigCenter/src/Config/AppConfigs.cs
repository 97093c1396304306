/*
 * Defines the settings objects held by the configuration center: custom pressure unit slots,
 * display and sound preferences, product feature and identity data, authorization dates, altitude
 * correction values and calibration reminders. Most classes are property bags whose defaults come
 * from initializers, so a parameterless construction yields a complete default configuration. The
 * copy constructors for the pressure unit and product info settings chain to their field-wise
 * constructors. AuthorizationExpirationConfig is the only class with shared static state: a single
 * instance loaded lazily, under a lock, from MfrConfigManager. RemindTime's read-side properties
 * depend on its Type, so Type has to be right before RemindDate or RemindDays are read.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.ConfigCenter.Config
{
    public class CustomPressureUnitConfig
    {
        /// <summary>
        /// The default list has five entries with ids -1 through -5 and names User1 to User5, each
        /// referenced to kPa with both factors set to 1.
        /// </summary>
        public List<CustomPressureUnit> CustomUnits { get; set; } = new List<CustomPressureUnit>()
        {
            new CustomPressureUnit(-1, "User1", PressureUnit.kPa, 1, 1),
            new CustomPressureUnit(-2, "User2", PressureUnit.kPa, 1, 1),
            new CustomPressureUnit(-3, "User3", PressureUnit.kPa, 1, 1),
            new CustomPressureUnit(-4, "User4", PressureUnit.kPa, 1, 1),
            new CustomPressureUnit(-5, "User5", PressureUnit.kPa, 1, 1),
        };
        public CustomPressureUnitConfig() { }
        /// <summary>
        /// Replaces the default five-entry list with the given list as is; a null argument leaves
        /// CustomUnits null.
        /// </summary>
        public CustomPressureUnitConfig(List<CustomPressureUnit> customUnits)
        {
            CustomUnits = customUnits;
        }
        /// <summary>
        /// Chains to the list constructor, so the new config holds the same list object as the
        /// source, not a copy: adding, removing or editing units through either config shows in
        /// both. A null config throws NullReferenceException when config.CustomUnits is read.
        /// </summary>
        public CustomPressureUnitConfig(CustomPressureUnitConfig config) : this(config.CustomUnits)
        { }

    }
    /// <summary>
    /// One custom pressure unit: an id, a display name, the PressureUnit it refers to and two
    /// factors. There is no parameterless constructor, so every instance is built with all five
    /// values given.
    /// </summary>
    public class CustomPressureUnit
    {
        public short Id { get; set; }
        public string Name { get; set; }
        public PressureUnit RefUnit { get; set; }
        public double Factor { get; set; }
        public double RefFactor { get; set; }
        public CustomPressureUnit(short id, string name, PressureUnit refUnit, double factor, double refFactor)
        {
            Id = id;
            Name = name;
            RefUnit = refUnit;
            Factor = factor;
            RefFactor = refFactor;
        }
    }

    /// <summary>
    /// Every property has an initializer, so a new instance starts at en-US, date format yyyy/MM/dd
    /// with a "/" separator, 24-hour HH:mm:ss time, brightness 80, key volume 60, all four tones
    /// on, Celsius, the light theme, manually closed warnings and a 5-second delay value.
    /// DateSeparator is stored apart from DateFormat, so changing one does not update the other.
    /// </summary>
    public class PersonalizationConfig
    {
        /// <summary>
        /// 日期格式
        /// </summary>
        public string DateFormat { get; set; } = "yyyy/MM/dd";
        /// <summary>
        /// 日期分割符
        /// </summary>
        public string DateSeparator { get; set; } = "/";
        /// <summary>
        /// 时间格式
        /// </summary>
        public string TimeFormat { get; set; } = "HH:mm:ss";
        /// <summary>
        /// 语言
        /// </summary>
        public string Language { get; set; } = "en-US";
        /// <summary>
        /// 是否为自定义语言
        /// </summary>
        public bool IsCustomLanguage { get; set; } = false;
        /// <summary>
        /// 亮度值
        /// </summary>
        public int BrightValue { get; set; } = 80;
        /// <summary>
        /// 按键音量值
        /// </summary>
        public int VolumeValue { get; set; } = 60;
        /// <summary>
        /// 是否启用按键音
        /// </summary>
        public bool EnableTouchTone { get; set; } = true;
        /// <summary>
        /// 是否启用提示音
        /// </summary>
        public bool EnablePromptTone { get; set; } = true;
        /// <summary>
        /// 是否启用警报音
        /// </summary>
        public bool EnableAlarmTone { get; set; } = true;
        /// <summary>
        /// 是否启用压力开关音
        /// </summary>
        public bool EnablePressureSwitchTone { get; set; } = true;
        /// <summary>
        /// 温度单位
        /// </summary>
        public TemperatureUnit TUnit { get; set; } = TemperatureUnit.C;
        /// <summary>
        /// 速率单位
        /// </summary>
        public RateUnit RUnit { get; set; } = RateUnit._1_s;
        /// <summary>
        /// 压力单位集合
        /// </summary>
        public List<string> PUnitCollection { get; set; } = new List<string>();
        /// <summary>
        /// TopUI皮肤
        /// </summary>
        public ThemeType Theme { get; set; } = ThemeType.Light;
        /// <summary>
        /// 警告窗策略
        /// </summary>
        public WarningWindowStrategy WarningWindowStrategy { get; set; } = WarningWindowStrategy.ManualClose;
        /// <summary>
        /// 延时关闭警告窗延时时间,单位秒
        /// </summary>
        public int DelayCloseWarningSecond { get; set; } = 5;



        /// <summary>
        /// Adds nothing beyond the initializers; PUnitCollection starts as an empty list, not null.
        /// </summary>
        public PersonalizationConfig()
        {
        }
    }

    /// <summary>
    /// 产品功能配置类,手动设置
    /// </summary>
    public class ProductFeatureConfig
    {
        /// <summary>
        /// 可选语言集合
        /// </summary>
        public List<string> Languages { get; set; } = new List<string> { "en-US", "zh-CN", "zh-TW" };
        /// <summary>
        /// 语言
        /// </summary>
        public string Language { get; set; } = string.Empty;
        /// <summary>
        /// 自定义语言
        /// </summary>
        public bool IsCustomLanguage { get; set; } = false;

        /// <summary>
        /// 是否支持压力类型(ABS/G)选择
        /// </summary>
        public bool IsSupportPressureTypeChange { get; set; } = true;
        /// <summary>
        /// 默认压力类型(ABS/G)选择
        /// </summary>
        public PressureType DefaultPressureType { get; set; } = PressureType.Absolute;
        /// <summary>
        /// 重要用户类型,升级为成熟用户需要的诊断接口数量
        /// </summary>
        public List<int> ImportanceUsersDiagnosis { get; set; } = new List<int> { 200, 300 };
        /// <summary>
        /// 所有支持的APP列表
        /// </summary>
        public List<AppName> AppList { get; set; } = new List<AppName>();
    }

    /// <summary>
    /// 产品信息,手动设置
    /// </summary>
    public class ProductInfoConfig
    {
        /// <summary>
        /// 设备序列号
        /// </summary>
        public string SN { get; set; } = "?";
        /// <summary>
        /// 产品型号
        /// </summary>
        public string Model { get; set; } = string.Empty;
        /// <summary>
        /// 产品名称
        /// </summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// 厂商名字
        /// </summary>
        public string FactoryName { get; set; } = string.Empty;
        /// <summary>
        /// 标签
        /// </summary>
        public string Tag { get; set; } = string.Empty;
        /// <summary>
        /// 生产日期
        /// </summary>
        public string ManufactureDate { get; set; } = string.Empty;
        /// <summary>
        /// 出厂日期
        /// </summary>
        public string ExfactoryDate { get; set; } = string.Empty;
        /// <summary>
        /// PCB板号
        /// </summary>
        public string BoardID { get; set; } = string.Empty;

        /// <summary>
        /// Leaves SN at "?" and every other text field empty.
        /// </summary>
        public ProductInfoConfig() { }
        /// <summary>
        /// Parameters come in the order sn, model, tag, name, board, manufacture date, ex-factory
        /// date, which differs from the property order, so positional calls must follow this list.
        /// FactoryName is not a parameter and keeps its empty default.
        /// </summary>
        public ProductInfoConfig(string sn, string model, string tag, string name, string board, string manufactureDate, string exfactoryDate)
        {
            SN = sn;
            Model = model;
            Tag = tag;
            Name = name;
            ManufactureDate = manufactureDate;
            BoardID = board;
            ExfactoryDate = exfactoryDate;
        }

        /// <summary>
        /// Copies all eight fields: seven go through the chained constructor in its parameter
        /// order, and FactoryName is set in the body because that constructor has no slot for it.
        /// </summary>
        public ProductInfoConfig(ProductInfoConfig config) : this(config.SN, config.Model, config.Tag, config.Name, config.BoardID, config.ManufactureDate, config.ExfactoryDate) { FactoryName = config.FactoryName; }
    }
    /// <summary>
    /// 有效期配置类,手动设置
    /// </summary>
    public class AuthorizationExpirationConfig
    {
        #region 单例模式
        /// <summary>
        /// Static lock object, so the first load of the shared instance is serialized across all
        /// threads.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Shared instance, filled on the first read of Entity; nothing in this class clears it
        /// afterwards.
        /// </summary>
        private static AuthorizationExpirationConfig? _Entity = null;
        private static readonly string Authorization_Setting = "Authorization_Setting";

        /// <summary>
        /// 获得实体类单例
        /// </summary>
        public static AuthorizationExpirationConfig Entity
        {
            // Double-checked load: the outer test skips the lock once an instance exists, and the
            // inner test stops a thread that waited on the lock from calling the loader a second
            // time. If GetAuthorizationExpirationConfig returns null, _Entity stays null and the
            // next read tries to load again.
            get
            {
                if (_Entity == null)
                {
                    lock (locker)
                    {
                        if (_Entity == null)
                        {
                            _Entity = MfrConfigManager.GetAuthorizationExpirationConfig();
                        }
                    }
                }
                return _Entity;
            }
        }
        #endregion

        private bool _Enable = false;
        /// <summary>
        /// Every property in this class stores a new value only when it differs from the current
        /// one and does nothing else on change, so assigning an equal value or a different one ends
        /// in the same state.
        /// </summary>
        public bool Enable
        {
            get => _Enable;
            set
            {
                if (_Enable != value)
                {
                    _Enable = value;
                }
            }
        }

        /// <summary>
        /// Defaults to 7; it is a plain int with no range check, so zero or negative values are
        /// stored as given.
        /// </summary>
        private int _AdvancePrompt = 7;
        public int AdvancePrompt
        {
            get => _AdvancePrompt;
            set
            {
                if (_AdvancePrompt != value)
                {
                    _AdvancePrompt = value;
                }
            }
        }

        /// <summary>
        /// Five flags, IsAuthorized_T0 to IsAuthorized_T4, each false until set.
        /// </summary>
        private bool _IsAuthorized_T0 = false;
        public bool IsAuthorized_T0
        {
            get => _IsAuthorized_T0;
            set
            {
                if (_IsAuthorized_T0 != value)
                {
                    _IsAuthorized_T0 = value;
                }
            }
        }

        private bool _IsAuthorized_T1 = false;
        public bool IsAuthorized_T1
        {
            get => _IsAuthorized_T1;
            set
            {
                if (_IsAuthorized_T1 != value)
                {
                    _IsAuthorized_T1 = value;
                }
            }
        }

        private bool _IsAuthorized_T2 = false;
        public bool IsAuthorized_T2
        {
            get => _IsAuthorized_T2;
            set
            {
                if (_IsAuthorized_T2 != value)
                {
                    _IsAuthorized_T2 = value;
                }
            }
        }

        private bool _IsAuthorized_T3 = false;
        public bool IsAuthorized_T3
        {
            get => _IsAuthorized_T3;
            set
            {
                if (_IsAuthorized_T3 != value)
                {
                    _IsAuthorized_T3 = value;
                }
            }
        }

        private bool _IsAuthorized_T4 = false;
        public bool IsAuthorized_T4
        {
            get => _IsAuthorized_T4;
            set
            {
                if (_IsAuthorized_T4 != value)
                {
                    _IsAuthorized_T4 = value;
                }
            }
        }

        /// <summary>
        /// Each of T0 to T4 has a current date and an _Old date. All ten start at
        /// DateTime.MaxValue, so a date that was never assigned compares later than any real date.
        /// </summary>
        private DateTime _T0 = DateTime.MaxValue;
        public DateTime T0
        {
            get => _T0;
            set
            {
                if (_T0 != value)
                {
                    _T0 = value;
                }
            }
        }
        /// <summary>
        /// T0's setter does not touch this field, so keeping the previous T0 here is up to the
        /// caller; the same holds for each _Old date below.
        /// </summary>
        private DateTime _T0_Old = DateTime.MaxValue;
        public DateTime T0_Old
        {
            get => _T0_Old;
            set
            {
                if (_T0_Old != value)
                {
                    _T0_Old = value;
                }
            }
        }

        private DateTime _T1 = DateTime.MaxValue;
        public DateTime T1
        {
            get => _T1;
            set
            {
                if (_T1 != value)
                {
                    _T1 = value;
                }
            }
        }
        private DateTime _T1_Old = DateTime.MaxValue;
        public DateTime T1_Old
        {
            get => _T1_Old;
            set
            {
                if (_T1_Old != value)
                {
                    _T1_Old = value;
                }
            }
        }

        private DateTime _T2 = DateTime.MaxValue;
        public DateTime T2
        {
            get => _T2;
            set
            {
                if (_T2 != value)
                {
                    _T2 = value;
                }
            }
        }
        private DateTime _T2_Old = DateTime.MaxValue;
        public DateTime T2_Old
        {
            get => _T2_Old;
            set
            {
                if (_T2_Old != value)
                {
                    _T2_Old = value;
                }
            }
        }

        private DateTime _T3 = DateTime.MaxValue;
        public DateTime T3
        {
            get => _T3;
            set
            {
                if (_T3 != value)
                {
                    _T3 = value;
                }
            }
        }
        private DateTime _T3_Old = DateTime.MaxValue;
        public DateTime T3_Old
        {
            get => _T3_Old;
            set
            {
                if (_T3_Old != value)
                {
                    _T3_Old = value;
                }
            }
        }

        private DateTime _T4 = DateTime.MaxValue;
        public DateTime T4
        {
            get => _T4;
            set
            {
                if (_T4 != value)
                {
                    _T4 = value;
                }
            }
        }
        private DateTime _T4_Old = DateTime.MaxValue;
        public DateTime T4_Old
        {
            get => _T4_Old;
            set
            {
                if (_T4_Old != value)
                {
                    _T4_Old = value;
                }
            }
        }

    }

    /// <summary>
    /// 绝对压力模块-海拔高度配置类
    /// </summary>
    public class CalibrationHeightCorrection
    {
        /// <summary>
        /// 温度单位
        /// </summary>
        public Unit TemperatureUnit { get; set; }
        /// <summary>
        /// 自选单位条件下的数值
        /// </summary>
        public double Height { get; set; } = 0;
        /// <summary>
        /// height为公制条件下的数值
        /// </summary>
        public bool isMetric { get; set; } = true;
        /// <summary>
        /// 密度
        /// </summary>
        public double Density { get; set; } = 1.2929999828338623;
        /// <summary>
        /// 重力
        /// </summary>
        public double Gravity { get; set; } = 9.8;
        /// <summary>
        /// 室温
        /// </summary>
        public double TemperatureValue { get; set; } = 25;
    }

    /// <summary>
    /// 提醒时间类(模块与泵是否需要校准的依据)
    /// </summary>
    public class RemindTime
    {
        /// <summary>
        /// The reminder is off by default.
        /// </summary>
        public bool Enable { get; set; } = false;
        /// <summary>
        /// Type decides how RemindDate and RemindDays read back; their setters store values
        /// whatever Type is.
        /// </summary>
        public RemindType Type { get; set; } = RemindType.FixedDateTime;
        /// <summary>
        /// Set to the moment the instance is created, so a default RemindTime carries that time as
        /// its date.
        /// </summary>
        private DateTime remindDate = DateTime.Now;
        /// <summary>
        /// 提醒日期
        /// </summary>
        public DateTime RemindDate
        {
            get
            {
                // Example: with Type Period, RemindDate reads as the current time on every access,
                // while the stored date is kept and comes back once Type returns to FixedDateTime.
                if (Type == RemindType.FixedDateTime)
                {
                    //使用按日期提醒时,才返回值
                    return remindDate;
                }
                else
                {
                    return DateTime.Now;
                }
            }
            set
            {
                remindDate = value;
            }
        }
        /// <summary>
        /// Stored day count, defaulting to 180.
        /// </summary>
        private ushort remindDays = 180;
        /// <summary>
        /// 提醒天数
        /// </summary>
        public ushort RemindDays
        {
            get
            {
                // In date mode RemindDays always reads 180, whatever was stored: after new
                // RemindTime(date) and RemindDays = 30, it still reads 180 until Type becomes
                // Period.
                if (Type == RemindType.FixedDateTime)
                {
                    return 180;
                }
                else
                {
                    return remindDays;
                }
            }
            set
            {
                remindDays = value;
            }
        }

        /// <summary>
        /// Keeps the defaults: disabled, FixedDateTime, with the date of creation.
        /// </summary>
        public RemindTime() { }


        /// <summary>
        /// 根据指定日期构造
        /// </summary>
        /// <param name="remindDate">提醒日期</param>
        public RemindTime(DateTime remindDate)
        {
            // Enable stays false, so the reminder has to be switched on separately.
            Type = RemindType.FixedDateTime;
            RemindDate = remindDate;
        }

        /// <summary>
        /// 根据指定天数构造
        /// </summary>
        /// <param name="remindDays">提醒天数</param>
        public RemindTime(ushort remindDays)
        {
            // Period makes RemindDays return the stored count; RemindDate then reads as the
            // current time.
            Type = RemindType.Period;
            RemindDays = remindDays;
        }
    }

    /// <summary>
    /// 模块校准提醒配置类
    /// </summary>
    public class ModuleCalibrationRemindConfig
    {
        /// <summary>
        /// Three separate RemindTime objects, each disabled and in date mode by default. The
        /// setters are private, so only this class's constructors can replace them, though the
        /// objects themselves stay mutable.
        /// </summary>
        public RemindTime InnerModuleRemindTime { get; private set; } = new RemindTime();

        public RemindTime ExterModuleRemindTime { get; private set; } = new RemindTime();
        public RemindTime ATMModuleRemindTime { get; private set; } = new RemindTime();
        public ModuleCalibrationRemindConfig() { }
        /// <summary>
        /// Stores the given objects as they are, so later changes made through the caller's
        /// references show here; null arguments are stored as null.
        /// </summary>
        public ModuleCalibrationRemindConfig(RemindTime inner, RemindTime exter, RemindTime atm)
        {
            InnerModuleRemindTime = inner;
            ExterModuleRemindTime = exter;
            ATMModuleRemindTime = atm;
        }
    }

}
