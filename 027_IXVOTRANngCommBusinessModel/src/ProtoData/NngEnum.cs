namespace ProtoData
{
    /// <summary>
    /// 控制功能开关	//= Sp_C_L_M_V_S_F_D :Set-Pre->Control->Measure->Vent->Service->Test->Diag
    /// </summary>
    public enum ControlState
    {
        /// <summary>
        /// 未知状态
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// 测量
        /// </summary>
        Measure,
        /// <summary>
        /// 控制
        /// </summary>
        Control,
        /// <summary>
        /// 放气
        /// </summary>
        Vent,
        /// <summary>
        /// 修改控制模块
        /// </summary>
        CtrlModuleChanging,
        /// <summary>
        /// 切换测试中
        /// </summary>
        SwitchTest,
        /// <summary>
        /// 采压模块校准
        /// </summary>
        SupplyPressureModuleCalibration,
        /// <summary>
        /// 控制阀校准
        /// </summary>
        CtrlValveCalibration,
        /// <summary>
        /// 额外的一个测量态停留状态(废弃)
        /// </summary>
        Exhaust,
        /// <summary>
        /// 手动控制
        /// </summary>
        ManualControl,
        /// <summary>
        /// 液路过程检测
        /// </summary>
        ProcessTest,
        /// <summary>
        /// 虚拟过程检测
        /// </summary>
        VirtualProcessTest
    }

    /// <summary>
    /// 控制模式类型
    /// </summary>
    public enum ControlMode
    {
        /// <summary>
        /// 快速:PID参数
        /// </summary>
        Fast,
        /// <summary>
        /// 标准:PID参数
        /// </summary>
        Standard,
        /// <summary>
        /// 自定义:PID参数
        /// </summary>
        Custom,
    }
}
