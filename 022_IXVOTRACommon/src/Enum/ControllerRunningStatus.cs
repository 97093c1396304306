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
        // names the other parts use: aliases of the members above, and further states
        Unknown = Unkown,
        UnKnow = Unkown,
        Undefined = Unkown,
        None = Unkown,
        Measuring = Measure,
        MEASURE = Measure,
        Measurement = Measure,
        Idle = Measure,
        Controlling = Control,
        CONTROL = Control,
        ControlAndHold = Control,
        GotoTarget = Control,
        Running = Control,
        Venting = Vent,
        VENT = Vent,
        Evacuate = Vent,
        ExecutingVent = Vent,
        ModuleChanging = CtrlModuleChanging,
        ControlModuleChange = CtrlModuleChanging,
        SupllyModuleCalibration = SupplyPressureModuleCalibration,
        LiquidSourceModuleCalibration = SupplyPressureModuleCalibration,
        AutoTune = CtrlValveCalibration,
        AutoTuning = CtrlValveCalibration,
        AutoTuningExecuting = CtrlValveCalibration,
        SelfTuning = CtrlValveCalibration,
        AllValveKeepCalibrationing = CtrlValveCalibration,
        Exhausting = Exhaust,
        Exhausted = Exhaust,
        Exhalt = Exhaust,
        WaitingForManualControl = ManualControl,
        ControlStatus_ProcessDiagnosticRun = ProcessTest,
        Testing = ProcessTest,
        AccumulatorCheck = 257,
        AdjustPress = 258,
        AutoVenting = 259,
        CALIBRTE = 260,
        Calibration = 261,
        Completed = 262,
        ControlCollected = 263,
        EXCEPTIONAL = 264,
        ExecutingLoadVolumeExpanderReset = 265,
        Failed = 266,
        GasPumpExhausting = 267,
        LeakageTest = 268,
        Leaking = 269,
        RUN = 270,
        Ready = 271,
        STOPPED = 272,
        SelfCalibration = 273,
        SensorCalibrationExecuting = 274,
        SettingMeasure = 275,
        Slew = 276,
        SpecialOperation = 277,
        Static = 278,
        SteadyDown = 279,
        SteadyUp = 280,
        Stop = 281,
        SwitchingValves = 282,
        VentAndGoToTarget = 283,
        Wait = 284,
        正在执行 = 285
    }
}
