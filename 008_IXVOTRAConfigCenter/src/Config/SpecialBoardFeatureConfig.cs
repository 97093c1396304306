namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 存储定制功能的配置
    /// </summary>
    public class SpecialBoardFeatureConfig
    {

        /// <summary>
        /// 环境压力设置下限 单位kPa 绝压
        /// </summary>
        public double VentPressureLower_KPa { get; set; } = 100;

        /// <summary>
        /// 环境压力设置上限 单位kPa 绝压
        /// </summary>
        public double VentPressureUpper_KPa { get; set; } = 1000;


        /// <summary>
        /// 快斜率的设置范围下限 单位是 kPa/s
        /// </summary>
        public double ControlRateLower_kPaPreSecond { get; set; } = 0.1;

        /// <summary>
        /// 快斜率的设置范围上限 单位是 kPa/s
        /// </summary>
        public double ControlRateUpper_kPaPreSecond { get; set; } = 10000;

        /// <summary>
        /// 快速模式下, 如果一个设置点，百分之多少算稳定 单位Percent
        /// </summary>
        public double FastModeStabilityInPercent { get; set; } = 0.05;

        /// <summary>
        /// 快速模式下, 能持续多少时间，算作进入了稳定状态
        /// </summary>
        public int FastModeStabilitySeconds { get; set; } = 1;

        /// <summary>
        /// 标准模式下, 如果一个设置点，百分之多少算稳定 单位Percent
        /// </summary>
        public double StandardModeStabilityInPercent { get; set; } = 0.005;


        /// <summary>
        /// 标准模式下, 能持续多少时间，算作进入了稳定状态
        /// </summary>
        public int StandardModeStablilitySeconds { get; set; } = 2;

        /// <summary>
        /// 差值计算百分比的下限
        /// </summary>
        public double StabilityInPercentLower { get; set; } = 0.005;

        /// <summary>
        /// 差值计算百分比的下上限
        /// </summary>
        public double StabilityInPercentUpper { get; set; } = 1;

        /// <summary>
        /// 差值计算绝对值的下限
        /// </summary>
        public double StabilityValueInSingleSideLower_kPa { get; set; } = 0;

        /// <summary>
        /// 差值计算绝对值的下上限
        /// </summary>
        public double StabilityValueInSingleSideUpper_kPa { get; set; } = 1000;

        /// <summary>
        /// 差值时间的下限
        /// </summary>
        public int StabilitySecondLower { get; set; } = 1;

        /// <summary>
        /// 差值时间的上限
        /// </summary>
        public int StabilitySecondUpper { get; set; } = 60;

        /// <summary>
        /// 压力控制能力测试的下限，单位是kPa，绝压下限
        /// </summary>
        public double PressureSupplyAbility_Lower_kPa_Abs { get; set; } = 0;

        /// <summary>
        /// 压力控制能力测试的上限，单位是kPa，绝压上限
        /// </summary>
        public double PressureSupplyAbility_Upper_kPa_Abs { get; set; } = 100100;

        /// <summary>
        /// Supply source upper limit in kPa. NaN means it has not been set. Any ordered comparison
        /// with NaN is false, so a plain range check against it never trips; test with double.IsNaN
        /// first.
        /// </summary>
        public double SupplySourceUpperLimit_kPa { get; set; } = double.NaN;

        /// <summary>
        /// Vacuum source lower limit in kPa, with the same NaN-means-unset rule as the supply limit
        /// above.
        /// </summary>
        public double VacuumSourceLowerLimit_kPa { get; set; } = double.NaN;


        /// <summary>
        /// Upper limit used for supply source testing in kPa. It is separate from
        /// SupplySourceUpperLimit_kPa and stays NaN until assigned.
        /// </summary>
        public double SupplySourceTestUpperLimit_kPa { get; set; } = double.NaN;
    }
}
