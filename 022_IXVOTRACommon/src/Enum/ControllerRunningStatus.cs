namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Running mode of the controller. Unkown is -1, so the default value 0 is Measure rather than
    /// unknown.
    /// </summary>
    public enum ControllerRunningStatus
    {
        Unkown = -1,
        /// <summary>
        /// 测量
        /// </summary>
        Measure = 0,
        /// <summary>
        /// 控制
        /// </summary>
        Control = 1,
        /// <summary>
        /// 通大气
        /// </summary>
        Vent = 2,
        /// <summary>
        /// 控制模块切换中
        /// </summary>
        CtrlModuleChanging = 3,
        /// <summary>
        /// 气路测试
        /// </summary>
        SwitchTest = 4,
        /// <summary>
        /// Source pressure module calibration and control valve calibration have no summary text.
        /// Their values 5 and 6 are fixed explicitly.
        /// </summary>
        SupplyPressureModuleCalibration = 5,
        CtrlValveCalibration = 6,
        /// <summary>
        /// 排水
        /// </summary>
        Exhaust = 7,
        /// <summary>
        /// 手动控制液压
        /// </summary>
        ManualControl = 8,
        /// <summary>
        /// ProcessTest continues the run at 9. VirtualProcessTest is set apart at 256, well clear
        /// of the sequential values.
        /// </summary>
        ProcessTest = 9,
        VirtualProcessTest = 256,
        // further states the other parts use. The board reports its status in one byte: of these it
        // reports the accumulator check (process test item 202) at a value of its own past 10 (the
        // cloud's VirtualProcessTest).
        AccumulatorCheck = 11,
        AdjustPress = 258,
        AutoVenting = 259,
        Completed = 262,
        Failed = 266,
        GasPumpExhausting = 267,
        LeakageTest = 268,
        Ready = 271,
        STOPPED = 272,
        SwitchingValves = 282,
        Wait = 284
    }
}
