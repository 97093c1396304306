namespace IXVOTRA.ConfigCenter.Config
{
    using IXVOTRA.Common.Enum;
    using System.Collections.Generic;
    using Obdalio.Core;
    /// <summary>
    /// 压力控制器的配置数据结构
    /// </summary>
    public class ControllerConfig
    {
        /// <summary>
        /// 压力控制器最基本的压力类型，只有两种，要么是量程级别的压力类型，要么是压力量纲的压力类型
        /// </summary>
        public PressureType PressureType { get; set; } = PressureType.Gauge;

        /// <summary>
        /// 是否自动调零
        /// </summary>
        public bool IsAutoZero { get; set; } = false;

        /// <summary>
        /// 量程选择模式
        /// </summary>
        public RangeSelectionMode RangeSelectionMode { get; set; } = RangeSelectionMode.Manual;

        /// <summary>
        /// 压力控制器工作模式，是否是主动控制还是状态反馈
        /// </summary>
        public ControlWorkingPattern ControllerMode { get; set; } = ControlWorkingPattern.Custom;

        /// <summary>
        /// 压力控制器中的辅助能力
        /// </summary>
        public List<string> AuxiliaryInfo { get; set; } = new List<string>();

        /// <summary>
        /// Vent压力，单位是kPa
        /// </summary>
        public double VentPressure_kPa { get; set; } = 100;

        /// <summary>
        /// 零位控制策略
        /// </summary>
        public ZeroPointControlStrategy ZeroPointCtrlStrategy { get; set; } = ZeroPointControlStrategy.Manual;

        /// <summary>
        /// 固定时使用的固定环境压力，单位是kPa，绝压
        /// </summary>
        public float FixedATMPV_kPa_Abs { get; set; } = 100;

        /// <summary>
        /// 静音控制使能
        /// </summary>
        public bool MuteControlEnable { get; set; } = false;
        /// <summary>
        /// PM值滤波开关
        /// </summary>
        public bool PMFilterEnable { get; set; } = true;
        /// <summary>
        /// PM值滤波时长(s)
        /// </summary>
        public int PMFilterSeconds { get; set; } = 2;

        /// <summary>
        /// 油泵模式下，直通阈值
        /// </summary>
        public double OilZeroReturnerLimitPressurekPa { get; set; } = 20;

        /// <summary>
        /// 水泵模式下，直通阈值
        /// </summary>
        public double WaterZeroReturnerLimitPressurekPa { get; set; } = 500;

        /// <summary>
        /// 设置点更换的策略
        /// </summary>
        public SetPointStrategy SetPointStrategy { get; set; } = SetPointStrategy.SetControl;


    }
}
