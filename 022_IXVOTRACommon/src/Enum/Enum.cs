/*
 * Declares the enumerations shared across the controller software: API result codes, board
 * connection states, board types and categories, pressure module kinds, application and
 * configuration file identifiers, calibration record kinds, dialog results and controller process
 * test types. Most members have explicit numbers, and code that casts stored or transmitted
 * numbers to these types depends on them, so renumbering an existing member changes what old
 * values mean. An uninitialized field of any of these types holds 0. That names a real member in
 * some (ActionResult.OK, ControllerBoardType.Liquid) and no member at all in others (AppName,
 * BoardPMType, ControllerProcessTestType).
 */
namespace IXVOTRA.Common.Enum
{
    //接口调用结果代码
    public enum APIResultCode
    {
        /// <summary>
        /// Codes are grouped by thousand: 1000s for general success or error, 2000s for device and
        /// manual-step conditions, 3000s for custom pressure units, and 4000s for auto step.
        /// </summary>
        Execution_Success = 1000,
        Execution_Error = 1001,
        ManualStep_ReachedUpper = 2001,
        ManualStep_ReachedLower = 2002,
        HPM_IsOffLine = 2003,
        LPM_IsOffLine = 2004,
        LoadVolumeExpander_ModifyXS = 2005,
        LoadVolumeExpander_ModifyXF = 2006,
        LoadVolumeExpander_TurnOffFail = 2007,
        LoadVolumeExpander_TurnOnFail = 2008,
        LoadVolumeExpander_Error = 2009,
        PositionSensor_OffLine = 2010,
        SetPoint_OverRange = 2011,
        CustomPUnit_NotFound = 3001,
        CustomPUnit_SameNameExist = 3002,
        AutoStep_NoAvailablePoint = 4001
    }

    //海拔提示信息类型
    public enum AltitudeTipInfoType
    {
        Unknow = 0,
        AltitudeDiff = 1,
        InnerPressureSource = 2,
        ExternPressureSource = 3
    }

    //控制板连接状态
    public enum BoardConnectionStatus
    {
        /// <summary>
        /// Unkown is -1, the setup states are 0–1, the running states are 10–13 after a gap, and
        /// Disaster is 15.
        /// </summary>
        Unkown = -1,
        Discovered = 0,
        Initialized = 1,
        RunningWithStarted = 10,
        RunningWithSuspend = 11,
        RunningWithStopped = 12,
        RunningWithoutDiscovered = 13,
        // further states the other parts use
        Disaster = 15
    }

    //控制工作模式
    public enum ControlWorkingPattern
    {
        /// <summary>
        /// Fast is 0, so it is the value an unset field holds.
        /// </summary>
        Fast = 0,
        Standard = 1,
        Custom = 2,
        // further states the other parts use
        Target_Vent = 18
    }

    //自动步骤 应用程序运行状态
    public enum AutoStepRunningState
    {
        /// <summary>
        /// Unkown is -1 so that 0 can mean Stopped; a newly created field therefore reads as
        /// Stopped, not Unkown.
        /// </summary>
        Unkown = -1,
        Stopped = 0,            //停止
        Running = 1,            //运行中
        Pausing = 2, //暂停
        // further states the other parts use
        PV = 3,
        PV_SV = 4,
        Stabling = 5
    }

    //中控板 各类压力模块类型
    public enum BoardPMType
    {
        /// <summary>
        /// Values are not contiguous (1–7, then 16 up to 86), and 0 is unused, so a default field
        /// is not a defined module type.
        /// </summary>
        Unknown = -1,   // 未知压力模块
        Controlling=1,  //正在控制的压力模块
        PMH=2,          // 主控板内高量程压力模块
        PML=3,          // 主控板内低量程压力模块        
        ExtA=4,         //外接压力模块ExtA
        ExtB=5,         //外接压力模块ExtB
        ATM=6,          // 主控板内大气压压力模块
        BPM=7, // 外接大气压压力模块
        // further states the other parts use
        Atmo = 16,
        BigManometer = 20,
        DOSE_RATE_ALARM = 21,
        DOSE_RATE_ALARM_BACKUP = 22,
        Dut = 24,
        DutUnit = 25,
        INT = 38,
        IP_PMI = 40,
        Inner = 41,
        Int = 42,
        Internal = 43,
        LP2 = 47,
        PI = 52,
        PMHC = 57,
        PMX = 62,
        PMXIG = 63,
        PM_PT_Lo = 67,
        RPM7 = 75,
        SmallManometer = 79,
        Standard = 80,
        StandardUnit = 81,
        WG_0_32mA_B = 84,
        WG_0_32mA_D = 85,
        Non = 86
    }    

    public enum BoardFilterPMType
    { 
        /// <summary>
        /// Numbers differ from BoardPMType for similar names: Controlling is 0 here but 1 there,
        /// and ATM is 4 here but 6 there. A value of one type therefore cannot be cast directly to
        /// the other.
        /// </summary>
        Controlling=0,
        HPM=1,
        LPM=2,
        EPM=3,
        ATM=4,
        PSPM=5,
        VSPM=6,
        Pin=7,
        Pctl=8,
        // further states the other parts use
        External_1 = 9
    }    

    //控制器板类型
    public enum ControllerBoardType
    {
        /// <summary>
        /// Liquid is 0, so an unset board type reads as Liquid.
        /// </summary>
        Liquid = 0,
        Gas = 1,
        // further states the other parts use
        AC1 = 2
    }

    //控制板类型
    public enum ControlBoardCategory
    {
        /// <summary>
        /// Unkown takes 0, so an unset category does not read as a board model. Values 1–8 match
        /// the models in the trailing comments, and 9–20 follow them.
        /// </summary>
        Unkown = 0,
        IXVOTRA_HP = 1,        //IXVOTRA-HP
        IXVOTRA_MP = 2,        //IXVOTRA-MP
        IXVOTRA_DP = 3,        //IXVOTRA-DP
        IXVOTRA_LP = 4,        //IXVOTRA-LP
        IXVOTRA_HPL = 5,       //IXVOTRA-HPL
        IXVOTRA_BP = 6,        //IXVOTRA-BP
        IXVOTRA_HHP = 7,       //IXVOTRA-HHP
        IXVOTRA_IDP = 8,       //IXVOTRA-IDP
        // further states the other parts use
        BuildinModuleNoSupportVariableVolume = 9,
        CAN_ATM = 10,
        CAN_IXVOTRA = 11,
        CPPI_DOUBLE_LOW_V01_B = 12,
        CPPI_DOUBLE_LOW_V02_B = 13,
        ControlV6 = 14,
        ControlV7SingleRange = 15,
        ControlV7_0 = 16,
        Extension = 17,
        LiveGas = 18,
        RS232 = 19,
        ThreePressure = 20
    }
    public enum AppName 
    {
        /// <summary>
        /// Starts at 1, so 0 is not a defined application.
        /// </summary>
        PressureUnitConversion = 1,
        PressureSwitch = 2,
        PressureLeak = 3,
        AutoStep = 4,
        CompositeErrorCalculation = 5,
        //2023-03-02 新增2048编程
        Programming = 6
    }

    public enum ConfigFileName 
    {
        /// <summary>
        /// Values run without gaps from 0 to 73. A member added with a number that is already used
        /// would give two names the same value.
        /// </summary>
        ProductInfo = 0,
        Instruction = 1,
        Controller = 2,
        RangeSelection = 3,
        Personalization = 4,
        CustomPressureUnit = 5,
        //通讯-以太网
        LAN = 6,
        //通讯-Wi-Fi
        WLAN = 7,
        //通讯-RS232
        RS232 = 8,
        //远程控制-协议命令
        Protocol = 9,
        //通讯-GPIB
        GPIB = 10,
        //云服务
        CloudService = 11,
        RemoteProtocol_PACE5000_6000 = 12,
        RemoteProtocol_DPI520 = 13,
        RemoteProtocol_6270A = 14,
        RemoteProtocol_ConST820_822 = 15,
        RemoteProtocol_Telveria780 = 16,
        RemoteProtocol_7250 = 17,
        RemoteProtocol_8270 = 18,
        RemoteProtocol_Ruska6000 = 19,
        RemoteProtocol_PPC3 = 20,
        RemoteProtocol_SELRENO_SCPI = 21,
        RemoteProtocol_CPC8000 = 22,
        RemoteProtocol_CPC6000 = 23,
        RemoteProtocol_CPC4000 = 24,
        //系统服务
        SystemService = 25,
        //自动步骤
        AutoStep = 26,
        AuthorizationExpirationConfig = 27,

        //模块校准记录
        ModuleCalibrationRecord = 28,
        
        //模块校准提醒
        ModuleCalibrationRemind = 29,
        //屏幕状态
        ScreenState = 30,
        //系统控制板配置描述信息
        SystemBoard = 31,
        //公共控制板特性配置信息
        CommonBoardFeature = 32,
        //控制板特性默认配置信息
        Default_BoardFeatureConfig = 33,
        //IXVOTRA-HHP控制板特性配置信息
        HHP_BoardFeatureConfig = 34,
        //IXVOTRA-HP控制板特性配置信息
        HP_BoardFeatureConfig = 35,
        //IXVOTRA-MP控制板特性配置信息
        MP_BoardFeatureConfig = 36,
        //IXVOTRA-DP控制板特性配置信息
        DP_BoardFeatureConfig = 37,
        //IXVOTRA-LP控制板特性配置信息
        LP_BoardFeatureConfig = 38,
        //IXVOTRA-HPL控制板特性配置信息
        HPL_BoardFeatureConfig = 39,
        //IXVOTRA-IDP控制板特性配置信息
        IDP_BoardFeatureConfig = 40,

        //CPS
        CPS=41,
        DRV1=42,
        DRV2=43,
        DO1=44,
        DO2=45,
        DO3=46,
        Switch = 47,
        //电功能字典
        Electrical=48,

        // file names 008 reads and writes (the member name is the file name)
        Customer = 49,
        Feature_Common = 50,
        Feature_Special_None = 51,
        Feature_Special_HHP = 52,
        Feature_Special_HP = 53,
        Feature_Special_MP = 54,
        Feature_Special_IDP = 55,
        Feature_Special_DP = 56,
        Feature_Special_LP = 57,
        Feature_Special_HPL = 58,
        Authorization_March_ExpirationDateToday = 59,
        FM00_AQ02_ControllerConfig = 60,
        FM00_AQ03_CtrlModelSelectCfg = 61,
        FM00_AQ04_Personalization = 62,
        FM00_AQ05_CustomPressureUnit = 63,
        FM00_AQ07_WLANConfig = 64,
        FM00_AQ08_RS232Config = 65,
        FM00_AQ09_ProtocolConfig = 66,
        FM00_AQ10_GPIBConfig = 67,
        FM00_AQ16_AutoStepConfig = 68,
        FM00_AQ25_SystemService_Setting_Preferences_HeightValue = 69,
        FM00_AQ29_CalibrationRemind_Setting_MaintainceRemind_MaintainceRemindConfig = 70,
        FM00_AQ41_CPS = 71,
        FM01_AQ47_SwitchConfig = 72,
        FM01_AQ48_ElectricalConfig = 73
    }

    /// <summary>
    /// Module is 0, so it is what an unassigned record type reads as.
    /// </summary>
    public enum CalibrationRecordType
    {
        //模块
        Module = 0,
        //压力源
        PressureSource = 1,
        //自身校准
        SelfCalibration = 2,
    }
    /// <summary>
    /// Has no explicit values: OK is 0 and DisConnect is 5. OK is therefore also what an unassigned
    /// ActionResult holds, and inserting a member shifts the numbers of every member after it.
    /// </summary>
    public enum ActionResult
    {
        OK,
        No,
        Cancel,
        Delete,
        Connect,
        DisConnect
    }

    /// <summary>
    /// Backed by byte, so every value must fit in 0–255; the highest here is 225. On most names the
    /// numeric suffix repeats the member's value, for example Pressurization_100 is 100.
    /// Declaration order does not matter because each value is explicit, as with
    /// GridRulerMeasurement_106 listed after 121.
    /// </summary>
    public enum ControllerProcessTestType : byte
    {
        Pressurization_100 = 100,                   //增压测试
        LowLeakAndEmpty_101 = 101,                  //低压泄放控制阀门状态
        HighLeakAndEmpty_102 = 102,                 //高压泄放控制阀门状态
        LiquidPumpEfficiency_103 = 103,             //液体泵检查
        LiquidPumpAdjustSpeed_104 = 104,            //液体预压泵转速
        AccumulatorChargingPressure_105 = 105,      //蓄力器充压       
        ComponentInitialTest_120 = 120,     //组件初始化
        LiquidSelfDiagnosis_121 = 121,      //液体自检
        GridRulerMeasurement_106 = 106,             //光栅尺测量
        
        BoosterCylinder10MPa_111 = 111,
        BoosterCylinder70MPa_112 = 112,
        BoosterCylinder50mm_113 = 113,
        BoosterCylinderPistonRunningIn_114 = 114,
        BoosterCylinderMotorSpeed_115 = 115,

        PressureControl_130 = 130,      //控制业务
        
        SensorZeroPointDetection_150 = 150,

        PumpTest_200 = 200,
        /// <summary>
        /// Unknow takes 201, not 0, so a zero byte does not name any test type.
        /// </summary>
        Unknow = 201,
        // further states the other parts use
        AccumulatorCheck = 202,
        BoosterCylinderTest = 204,
        ManualValveLeakTest = 211,
        PressureAccumulatorCapacityTest = 216,
        RPAValveTest = 224,
        SafetyValveTest = 225
    }
}
