using System.ComponentModel;

namespace IXVOTRA.Common.Enum
{
    /// <summary>
    ///扩展接口--CPS输出选项
    /// </summary>
    public enum ExtendInterfaceOutputMode
    {
        /// <summary>
        /// Output options for an extension port. Values are fixed explicitly from 0 to 8.
        /// </summary>
        Manual = 0,
        CPSOutput = 1,
        VacuumPump = 2,
        PositiveSupply = 3,
        RemoteControl = 4,
        Status = 5,
        Switch = 6,
        Window = 7,
        ReciprocationControl = 8,
        // further states the other parts use
        Alarm = 9,
        Mode1 = 22,
        None = 23,
        OpenDrain = 26
    }

    /// <summary>
    ///扩展接口--接口类型
    /// </summary>
    public enum ExtendInterfaceType
    {
        /// <summary>
        ///CPS ON/OFF
        /// </summary>
        [Description("CPS ON/OFF")]
        CPS = 0,
        /// <summary>
        /// 负压模式
        /// </summary>
        [Description("DRV1")]
        DRV1 = 1,
        /// <summary>
        /// 正压模式
        /// </summary>
        [Description("DRV2")]
        DRV2 = 2,
        /// <summary>
        /// DO1
        /// </summary>
        [Description("DO1")]
        DO1 = 3,
        /// <summary>
        /// DO2
        /// </summary>
        [Description("DO2")]
        DO2 = 4,
        /// <summary>
        /// DO3
        /// </summary>
        [Description("DO3")]
        DO3 = 5,
        /// <summary>
        /// 24VDC
        /// </summary>
        [Description("24VDC")]
        DC24V = 6,
        /// <summary>
        /// Switch has a Description but no summary text. Each Description string gives the port's
        /// display label.
        /// </summary>
        [Description("Switch")]
        Switch = 7,
        // further states the other parts use
        AIO = 8,
        DO = 11,
        DRV = 12,
        HighActiveState = 14,
        Unknown = 16
    }

    /// <summary>
    ///扩展接口-运行模式选项
    /// </summary>
    public enum ExtendInterfaceRunningMode
    {
        /// <summary>
        /// Several names here also appear in ExtendInterfaceOutputMode, such as Switch, Window,
        /// Status, Manual, RemoteControl and PositiveSupply. Their numbers differ, so convert by
        /// name, not by casting the value.
        /// </summary>
        Switch = 0,
        Window = 1,
        Status = 2,
        Manual = 3,
        /// <summary>
        /// 主机逆补偿
        /// </summary>
        ZeroReturner = 4,
        /// <summary>
        /// 有源排水阀
        /// </summary>
        GasLiquidSeparator = 5,
        /// <summary>
        /// Switch mode without a deadband, set apart from Switch at 0.
        /// </summary>
        SwitchWithouDeadband = 6,
        /// <summary>
        /// 支持载体
        /// </summary>
        RemoteControl = 7,
        /// <summary>
        /// 正压源
        /// </summary>
        PositiveSupply = 8,
        /// <summary>
        /// LoadVolumeExpander is the last value, 9.
        /// </summary>
        LoadVolumeExpander = 9,
        // further states the other parts use
        RangeAlarm = 21,
        ZeroReturnerPump = 24
    }
    /// <summary>
    /// No values are given, so the numbers follow declaration order from 0. Inserting a member
    /// renumbers every member after it. The summaries name which output each variable drives.
    /// </summary>
    public enum ExtendInterfaceRefProcessVariable
    {
        /// <summary>
        /// 当前压力 ：用于DO1输出 和 CPS输出
        /// </summary>
        Pressure,
        /// <summary>
        /// 正压泵压力：用于DRV2输出
        /// </summary>
        VSupply,
        /// <summary>
        /// 负压源压力：用于DRV1输出
        /// </summary>
        Supply,
        /// <summary>
        /// 设定目标值：用于DO2输出
        /// </summary>
        Target,
        // further states the other parts use
        Hydrant1Pressure = 5,
        Position1 = 6,
        RefKPa = 7
    }
    /// <summary>
    /// Status values reported through an extension port. Control is 0 and Measure is 1 here, the
    /// reverse of ControllerRunningStatus, where Measure is 0 and Control is 1.
    /// </summary>
    public enum ExtendInterfaceSystemStatus
    {
        Control=0,
        Measure=1,
        Vent=2,
        Stabled=3,
        UnStabled=4,
        OverRange=5,
        PositiveSupplyPressureOverrange=6,
        VaccumSupplyPressureOverrange=7,
        // further states the other parts use
        Argon = 8,
        CrossOver = 9,
        Depressurization = 10,
        Gauge = 11,
        Idle = 12,
        LeakageTest = 13,
        Nitrogen = 14,
        Oxygen = 15,
        PausedByUser = 16,
        Pressurization = 17,
        Ready = 18,
        Run = 19,
        StandByDepressurization = 20,
        StandByPressurization = 21
    }
}
