namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// IsStabilityValueInPercent selects StabilityValueInPercent or StabilityValue. With default
    /// bounds, the percent range is 0.005 to 1, but the numeric range collapses to the single value
    /// 1000. Both second bounds start at 0 until set.
    /// </summary>
    public class NngStability
    {
        /// <summary>
        /// 是否使用了百分比作为单位
        /// </summary>
        public bool IsStabilityValueInPercent { get; set; }

        /// <summary>
        /// 当前的百分比量程
        /// </summary>
        public double StabilityValueInPercent { get; set; }

        /// <summary>
        /// 当前的数值量程
        /// </summary>
        public double StabilityValue { get; set; }

        /// <summary>
        /// 稳定误差单位的ID
        /// </summary>
        public int StabilityUnitId { get; set; }

        /// <summary>
        /// 稳定误差单位的文本
        /// </summary>
        public string StabilityUnitText { get; set; }

        /// <summary>
        /// 稳定误差时间
        /// </summary>
        public int StabilityTime { get; set; }

        /// <summary>
        /// 数值百分比下限[default:0.005]
        /// </summary>
        public double StabilityValueInPercentLower { get; set; } = 0.005;

        /// <summary>
        /// 数值百分比上限[default:1]
        /// </summary>
        public double StabilityValueInPercentUpper { get; set; } = 1;

        /// <summary>
        /// 数值下限[default:1000]
        /// </summary>
        public double StabilityValueLower { get; set; } = 1000;

        /// <summary>
        /// 数值上限[default:1000]
        /// </summary>
        public double StabilityValueUpper { get; set; } = 1000;

        /// <summary>
        /// 稳定误差时间设置下限
        /// </summary>
        public int StabilitySecondLower { get; set; }

        /// <summary>
        /// 稳定误差时间设置上限
        /// </summary>
        public int StabilitySecondUpper { get; set; }
    }
}
