/*
 * Defines three enum-like structs, ActiveState, ExpansionInterfaceMode and ReferenceValue, each
 * pairing an integer Id with a display Name read from LanguageHelper.LanguageResource. Each struct
 * caches one static instance per value: the static constructor fills the cache once, and each list
 * method rebuilds it first so that names follow the current language resource. Equality, ==, !=
 * and GetHashCode use only Id, so two instances with the same Id but different names compare
 * equal. A Parse that finds no match returns the default struct, and IsUnknown counts that default
 * as unknown because Unknown also has Id 0.
 */
using Configuration;

namespace IXVOTRA.UI
{
    /// <summary>
    /// 状态
    /// </summary>
    public struct ActiveState
    {
        #region list
        /// <summary>
        /// 未设定
        /// </summary>
        public const int UNKNOWN = 0;
        /// <summary>
        /// 关闭
        /// </summary>
        public const int CLOSE = 1;
        /// <summary>
        /// 打开
        /// </summary>
        public const int OPEN = 2;
        #endregion
        /// <summary>
        /// Shared cache behind the static accessors. Both RefreshList and RefreshChargeList
        /// reassign it, so whichever ran last decides which names Unknown, Close and Open return.
        /// </summary>
        private static ActiveState _Unknown;
        private static ActiveState _Close;
        private static ActiveState _Open;

        /// <summary>
        /// Has a public setter, so a copy can be given any Id, and only Id takes part in
        /// comparisons and hashing.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Null in default(ActiveState). Because the struct is copied by value, a copy keeps the
        /// name it had when copied, even after a later refresh changes the cache.
        /// </summary>
        public string Name { get; set; }

        public static ActiveState Unknown { get { return _Unknown; } }
        public static ActiveState Close { get { return _Close; } }
        public static ActiveState Open { get { return _Open; } }

        /// <summary>
        /// Runs once before the first use of any static member, so the accessors hold named
        /// instances even before any list method is called.
        /// </summary>
        static ActiveState()
        {
            RefreshList();
        }
        /// <summary>
        /// Private, so outside code gets named instances only through the accessors, the list
        /// methods or Parse.
        /// </summary>
        private ActiveState(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }
        /// <summary>
        /// Rebuilds the cache from the current language and then returns Close and Open, Ids 1 and
        /// 2, leaving Unknown out. Calling it replaces any names left by GetChargeTypeList.
        /// </summary>
        public static List<ActiveState> GetTypeList()
        {
            RefreshList();
            return new List<ActiveState>
            {
                _Close,
                _Open
            };
        }

        /// <summary>
        /// Returns the same Ids 1 and 2 as GetTypeList, but named from the LAN_On and LAN_Off keys.
        /// Because it overwrites the shared cache, the Close and Open accessors return these names
        /// until RefreshList runs again, for example through GetTypeList or Parse.
        /// </summary>
        public static List<ActiveState> GetChargeTypeList()
        {
            RefreshChargeList();
            return new List<ActiveState>
            {
                _Close,
                _Open
            };
        }

        /// <summary>
        /// Reads the language resource once, then creates a fresh instance for each value, so
        /// earlier copies keep their old names.
        /// </summary>
        private static void RefreshList()
        {
            var language = LanguageHelper.LanguageResource;
            _Unknown = new ActiveState(0, language["LAN_Unknown"]);
            _Close = new ActiveState(1, language["LAN_CloseSwitch"]);
            _Open = new ActiveState(2, language["LAN_OpenSwitch"]);
        }

        private static void RefreshChargeList()
        {
            var language = LanguageHelper.LanguageResource;
            _Unknown = new ActiveState(0, language["LAN_Unknown"]);
            _Close = new ActiveState(1, language["LAN_On"]);
            _Open = new ActiveState(2, language["LAN_Off"]);
        }

        /// <summary>
        /// Returns Name, so anything that displays the struct through ToString shows the localized
        /// text, or null for a default instance.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Compares Id only, so Close from GetChargeTypeList equals Close from GetTypeList even
        /// though their names differ.
        /// </summary>
        public static bool operator == (ActiveState p1, ActiveState p2)
        {
            return p1.Id == p2.Id;
        }
        public static bool operator !=(ActiveState p1, ActiveState p2)
        {
            return p1.Id != p2.Id;
        }
        /// <summary>
        /// Unboxing a null obj throws NullReferenceException and unboxing any other type throws
        /// InvalidCastException, and the catch turns both into false. A boxed ActiveState with the
        /// same Id gives true.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                ActiveState p = (ActiveState)obj;
                return this.Id == p.Id;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Compares against Unknown.Id, which is 0, so default(ActiveState) also counts as unknown.
        /// </summary>
        public bool IsUnknown()
        {
            return this.Id == Unknown.Id;
        }
        /// <summary>
        /// Returning Id keeps hashing consistent with Equals, since equal Ids always give equal
        /// hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }
        /// <summary>
        /// 解析ID
        /// </summary>
        public static ActiveState Parse(int id)
        {
            // Uses GetTypeList, which refreshes the names and holds only Ids 1 and 2. For example,
            // id 2 gives Open with the current name, while id 0 or 7 gives default(ActiveState),
            // with Id 0 and a null Name, not the named Unknown instance.
            var list = GetTypeList();
            return list.FirstOrDefault(t => t.Id == id);
        }
    }

    /// <summary>
    /// 扩展接口模式
    /// </summary>
    public struct ExpansionInterfaceMode
    {
        #region list
        /// <summary>
        /// 未设定
        /// </summary>
        public const int UNKNOWN = 0;
        /// <summary>
        /// 开关量
        /// </summary>
        public const int SWITCHMODE = 1;
        /// <summary>
        /// 窗口量
        /// </summary>
        public const int WINDOWMODE = 2;
        /// <summary>
        /// 状态量
        /// </summary>
        public const int STATUSMODE = 3;
        /// <summary>
        /// 手动
        /// </summary>
        public const int MANUALMODE = 4;
        /// <summary>
        /// 零点校准
        /// </summary>
        public const int ZEROMODE = 5;
        /// <summary>
        /// 手动控制
        /// </summary>
        public const int MANUAL_OUTPUT = 11;
        /// <summary>
        /// 气源压力控制
        /// </summary>
        public const int VACUUM_PUMP_CONTROL_OUTPUT = 12;
        /// <summary>
        /// 气道压力控制
        /// </summary>
        public const int CPS_CONTROL_OUTPUT = 13;
        /// <summary>
        /// 状态
        /// </summary>
        public const int STATUS_OUTPUT = 14;
        /// <summary>
        /// 远程控制
        /// </summary>
        public const int REMOTE_CONTROL = 21;
        /// <summary>
        /// 供电开关控制
        /// </summary>
        public const int SUPPLY_SWITCH = 22;
        /// <summary>
        /// 储气桶
        /// </summary>
        public const int RECIPROCATION_CONTROL = 23;
        #endregion
        /// <summary>
        /// Cache for all thirteen modes. RefreshList reassigns them together, and every static
        /// accessor returns whatever the last refresh stored.
        /// </summary>
        private static ExpansionInterfaceMode _Unknown;
        private static ExpansionInterfaceMode _SwitchMode;
        private static ExpansionInterfaceMode _WindowMode;
        private static ExpansionInterfaceMode _StatusMode;
        private static ExpansionInterfaceMode _ManualMode;
        private static ExpansionInterfaceMode _ZeroMode;
        private static ExpansionInterfaceMode _ManualOutput;
        private static ExpansionInterfaceMode _VacuumPumpControlOutput;
        private static ExpansionInterfaceMode _CPSControlOutput;
        private static ExpansionInterfaceMode _StatusOutput;
        private static ExpansionInterfaceMode _RemoteControl;
        private static ExpansionInterfaceMode _SupplySwitch;
        private static ExpansionInterfaceMode _ReciprocationControl;

        /// <summary>
        /// 接口模式Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 接口模式名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 未设定
        /// </summary>
        public static ExpansionInterfaceMode Unknown { get { return _Unknown; } }

        /// <summary>
        /// 开关量
        /// </summary>
        public static ExpansionInterfaceMode SwitchMode { get { return _SwitchMode; } }

        /// <summary>
        /// 窗口量
        /// </summary>
        public static ExpansionInterfaceMode WindowMode { get { return _WindowMode; } }
        /// <summary>
        /// 状态量
        /// </summary>
        public static ExpansionInterfaceMode StatusMode { get { return _StatusMode; } }

        /// <summary>
        /// 手动
        /// </summary>
        public static ExpansionInterfaceMode ManualMode { get { return _ManualMode; } }

        /// <summary>
        /// 零点校准
        /// </summary>
        public static ExpansionInterfaceMode ZeroMode { get { return _ZeroMode; } }

        /// <summary>
        /// 手动控制
        /// </summary>
        public static ExpansionInterfaceMode ManualOutput { get { return _ManualOutput; } }
        /// <summary>
        /// 气源压力控制
        /// </summary>
        public static ExpansionInterfaceMode VacuumPumpControlOutput { get { return _VacuumPumpControlOutput; } }
        /// <summary>
        /// 气道压力控制
        /// </summary>
        public static ExpansionInterfaceMode CPSControlOutput { get { return _CPSControlOutput; } }
        /// <summary>
        /// 状态
        /// </summary>
        public static ExpansionInterfaceMode StatusOutput { get { return _StatusOutput; } }

        /// <summary>
        /// 远程控制
        /// </summary>
        public static ExpansionInterfaceMode RemoteControl { get { return _RemoteControl; } }

        /// <summary>
        /// 供电开关控制
        /// </summary>
        public static ExpansionInterfaceMode SupplySwitch { get { return _SupplySwitch; } }

        /// <summary>
        /// 储气桶
        /// </summary>
        public static ExpansionInterfaceMode ReciprocationControl { get { return _ReciprocationControl; } }
        /// <summary>
        /// Fills the cache once before any static member is first used, so the accessors never
        /// return unnamed defaults.
        /// </summary>
        static ExpansionInterfaceMode()
        {
            RefreshList();

        }
        /// <summary>
        /// Private, so named instances come only from RefreshList.
        /// </summary>
        private ExpansionInterfaceMode(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }
        /// <summary>
        /// Returns the four input modes with Ids 1 to 4, leaving out ZeroMode and every output or
        /// control mode.
        /// </summary>
        public static List<ExpansionInterfaceMode> GetTypeList()
        {
            RefreshList();
            return new List<ExpansionInterfaceMode>
            {
                _SwitchMode,
                _WindowMode,
                _StatusMode,
                _ManualMode,
            };
        }
        /// <summary>
        /// Like every list method here, it refreshes first and builds a new List on each call, so a
        /// caller may change the list without touching the cache. This one returns Ids 4 and 5.
        /// </summary>
        public static List<ExpansionInterfaceMode> GetVentTypeList()
        {
            RefreshList();
            return new List<ExpansionInterfaceMode>
            {
                _ManualMode,
                _ZeroMode,
            };
        }
        /// <summary>
        /// Returns Ids 11 and 21.
        /// </summary>
        public static List<ExpansionInterfaceMode> GetDRVTypeList()
        {
            RefreshList();
            return new List<ExpansionInterfaceMode>
            {
                _ManualOutput,
                _RemoteControl
            };
        }
        /// <summary>
        /// Returns Ids 11 and 13.
        /// </summary>
        public static List<ExpansionInterfaceMode> GetCPSTypeList()
        {
            RefreshList();
            return new List<ExpansionInterfaceMode>
            {
                _ManualOutput,
                _CPSControlOutput,
            };
        }
        /// <summary>
        /// Returns Ids 11 and 14.
        /// </summary>
        public static List<ExpansionInterfaceMode> GetDOTypeList()
        {
            RefreshList();
            return new List<ExpansionInterfaceMode>
            {
                _ManualOutput,
                _StatusOutput,
            };
        }

        /// <summary>
        /// Returns Ids 11, 21, 12 and 22 in that order. ReciprocationControl, Id 23, is in no list
        /// method and is reached only through its accessor or Parse.
        /// </summary>
        public static List<ExpansionInterfaceMode> GetGasDRVTypeList()
        {
            RefreshList();
            return new List<ExpansionInterfaceMode>
            {
                _ManualOutput,
                _RemoteControl,
                _VacuumPumpControlOutput,
                _SupplySwitch
            };
        }
        /// <summary>
        /// Public, unlike the refresh methods of the other two structs, so code outside the struct
        /// can reload the names without asking for a list. Ids 1 to 5 are written as literals equal
        /// to their constants, and the rest pass the constants.
        /// </summary>
        public static void RefreshList()
        {
            var language = LanguageHelper.LanguageResource;
            _Unknown = new ExpansionInterfaceMode(0, language["LAN_Unknown"]);
            _SwitchMode = new ExpansionInterfaceMode(1, language["LAN_SwitchMode"]);
            _WindowMode = new ExpansionInterfaceMode(2, language["LAN_WindowMode"]);
            _StatusMode = new ExpansionInterfaceMode(3, language["LAN_StatusMode"]);
            _ManualMode = new ExpansionInterfaceMode(4, language["LAN_ManualMode"]);
            _ZeroMode = new ExpansionInterfaceMode(5, language["LAN_ZeroMode"]);
            _ManualOutput = new ExpansionInterfaceMode(MANUAL_OUTPUT, language["LAN_ManualOutput"]);//手动控制
            _VacuumPumpControlOutput = new ExpansionInterfaceMode(VACUUM_PUMP_CONTROL_OUTPUT, language["LAN_VacuumPumpControlOutput"]);//气源压力控制
            _CPSControlOutput = new ExpansionInterfaceMode(CPS_CONTROL_OUTPUT, language["LAN_CPSControlOutput"]);//气道压力控制
            _StatusOutput = new ExpansionInterfaceMode(STATUS_OUTPUT, language["LAN_StatusOutput"]);//状态
            _RemoteControl = new ExpansionInterfaceMode(REMOTE_CONTROL, language["LAN_RemoteControl"]);//远程控制
            _SupplySwitch = new ExpansionInterfaceMode(SUPPLY_SWITCH, language["LAN_SupplySwitch"]);//供电开关控制
            _ReciprocationControl = new ExpansionInterfaceMode(RECIPROCATION_CONTROL, language["LAN_ReciprocatingPressureControl"]);//储气桶
        }

        public override string ToString()
        {
            return this.Name;
        }
        /// <summary>
        /// Compares Id only, so a mode named in one language equals the same mode named in another.
        /// </summary>
        public static bool operator ==(ExpansionInterfaceMode p1, ExpansionInterfaceMode p2)
        {
            return p1.Id == p2.Id;
        }
        public static bool operator !=(ExpansionInterfaceMode p1, ExpansionInterfaceMode p2)
        {
            return p1.Id != p2.Id;
        }
        /// <summary>
        /// A null or non-ExpansionInterfaceMode argument makes the unboxing throw, and the catch
        /// returns false. Only a boxed mode with an equal Id returns true.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                ExpansionInterfaceMode tmp = (ExpansionInterfaceMode)obj;
                return this.Id == tmp.Id;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// True only for Id 0, which is also the Id of a default instance.
        /// </summary>
        public bool IsUnknown()
        {
            return this.Id == Unknown.Id;
        }
        /// <summary>
        /// Hashing by Id matches the Id-only Equals, so modes work as dictionary keys.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }
        /// <summary>
        /// 解析ID
        /// </summary>
        public static ExpansionInterfaceMode Parse(int id)
        {
            // Searches every named mode, ids 1 to 5 and 11 to 23, after refreshing the cached names.
            // Id 0 and any id not listed return default(ExpansionInterfaceMode), with Id 0 and a
            // null Name.
            RefreshList();
            var list = new List<ExpansionInterfaceMode>
            {
                _SwitchMode,
                _WindowMode,
                _StatusMode,
                _ManualMode,
                _ZeroMode,
                _ManualOutput,
                _VacuumPumpControlOutput,
                _CPSControlOutput,
                _StatusOutput,
                _RemoteControl,
                _SupplySwitch,
                _ReciprocationControl
            };
            // The Ids in the list are distinct, so at most one entry can match, and FirstOrDefault
            // returns it.
            return list.FirstOrDefault(t => t.Id == id);
        }
    }

    /// <summary>
    /// 基准值
    /// </summary>
    public struct ReferenceValue
    {
        #region list
        /// <summary>
        /// 未设定
        /// </summary>
        public const int UNKNOWN = 0;
        /// <summary>
        /// 实时气压
        /// </summary>
        public const int REALTIMEPRESSURE = 1;
        /// <summary>
        /// 真空源压力
        /// </summary>
        public const int VACUUMSOURCE = 2;
        /// <summary>
        /// 正压源压力
        /// </summary>
        public const int POSITIVEPRESSURESOURCE = 3;
        #endregion
        /// <summary>
        /// Cache that RefreshList reassigns on every GetTypeList or Parse call, as well as once in
        /// the static constructor.
        /// </summary>
        private static ReferenceValue _Unknown;
        private static ReferenceValue _RealTimePressure;
        private static ReferenceValue _VacuumSource;
        private static ReferenceValue _PositivePressureSource;

        public int Id { get; set; }
        public string Name { get; set; }

        public static ReferenceValue Unknown { get { return _Unknown; } }
        public static ReferenceValue RealTimePressure { get { return _RealTimePressure; } }
        public static ReferenceValue VacuumSource { get { return _VacuumSource; } }
        public static ReferenceValue PositivePressureSource { get { return _PositivePressureSource; } }

        /// <summary>
        /// Runs once before the first static access, so Unknown and the other accessors are named
        /// from the start.
        /// </summary>
        static ReferenceValue()
        {
            RefreshList();
        }
        private ReferenceValue(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }
        /// <summary>
        /// Returns Ids 1 to 3 in order after refreshing the names, leaving out Unknown.
        /// </summary>
        public static List<ReferenceValue> GetTypeList()
        {
            RefreshList();
            return new List<ReferenceValue>
            {
                _RealTimePressure,
                _VacuumSource,
                _PositivePressureSource
            };
        }

        /// <summary>
        /// Private, so names are reloaded only through GetTypeList, Parse or the static
        /// constructor.
        /// </summary>
        private static void RefreshList()
        {
            var language = LanguageHelper.LanguageResource;
            _Unknown = new ReferenceValue(0, language["LAN_Unknown"]);
            _RealTimePressure = new ReferenceValue(1, language["LAN_RealTimePressure"]);
            _VacuumSource = new ReferenceValue(2, language["LAN_VacuumSource"]);
            _PositivePressureSource = new ReferenceValue(3, language["LAN_PositivePressureSource"]);
        }
        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Compares Id only, so Name does not affect ==.
        /// </summary>
        public static bool operator ==(ReferenceValue p1, ReferenceValue p2)
        {
            return p1.Id == p2.Id;
        }
        public static bool operator !=(ReferenceValue p1, ReferenceValue p2)
        {
            return p1.Id != p2.Id;
        }
        /// <summary>
        /// A null or foreign-typed obj makes the unboxing throw, and the catch turns that into
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                ReferenceValue p = (ReferenceValue)obj;
                return this.Id == p.Id;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Id 0 counts as unknown, which covers default(ReferenceValue) too.
        /// </summary>
        public bool IsUnknown()
        {
            return this.Id == Unknown.Id;
        }
        public override int GetHashCode()
        {
            return Id;
        }
        /// <summary>
        /// 解析ID
        /// </summary>
        public static ReferenceValue Parse(int id)
        {
            // Goes through GetTypeList, so id 2 returns VacuumSource with a freshly read name. Id
            // 0 returns default(ReferenceValue), not Unknown, because Unknown is not in that list.
            var list = GetTypeList();
            return list.FirstOrDefault(t => t.Id == id);
        }
    }
}
