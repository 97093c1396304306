namespace IXVOTRA.ConfigCenter.Config
{
    using IXVOTRA.Common.Enum;
    using Obdalio.Core;

    /// <summary>
    /// 常规板卡的特性
    /// </summary>
    public class CommonBoardFeatureConfig
    {

        /// <summary>
        /// 使用的介质
        /// </summary>
        public PressureMedium Medium { get; set; } = PressureMedium.Gas;

        /// <summary>
        /// 检测前门开关的开启，关闭状态
        /// </summary>
        public bool CheckFrontDoorEnable { get; set; } = true;

        /// <summary>
        /// 额定压力测试范围下限
        /// </summary>
        public double NominalControlPressureLower { get; set; } = double.NaN;

        /// <summary>
        /// 额定压力测试范围上限
        /// </summary>
        public double NominalControlPressureUpper { get; set; } = double.NaN;

        /// <summary>
        /// 额定压力测试范围单位
        /// </summary>
        public PressureUnit NominalControlPressureUnit { get; set; } = PressureUnit.kPa;

        /// <summary>
        /// 额定压力测试的绝压还是表压
        /// </summary>
        public PressureType NominalControlPressurePType { get; set; } = PressureType.Gauge;

        /// <summary>
        /// 前门打开后，等待多少秒再执行操作
        /// </summary>
        public int FrontDoor_OpenWaitingTimeSeconds { get; set; } = 0;

        /// <summary>
        /// 库存的低功耗 PWM 设置,应该的1%到100%
        /// </summary>
        public float DRVLowPowerPWM { get; set; } = 0.1f;


        /// <summary>
        /// 压力控制点的自动、加载、重新加载功能开关
        /// </summary>
        public bool CPSAutoCheckEnable { get; set; } = false;

        /// <summary>
        /// 死区自适应开关
        /// </summary>
        public bool DeadBandSelfAdaptiveEnable { get; set; } = false;

        /// <summary>
        /// 电子降降压器直通功能开关
        /// </summary>
        public bool ElectronicDecompressorShootThrough { get; set; } = false;
    }
}
