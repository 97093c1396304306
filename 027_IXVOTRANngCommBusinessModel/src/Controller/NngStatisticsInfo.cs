namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// Created eagerly by NngLiveData. Every value starts at 0, which cannot be told apart from a
    /// real zero reading.
    /// </summary>
    public class NngStatisticsInfo
    {
        /// <summary>
        /// 最大值
        /// </summary>
        public double MaxValue { get; set; }

        /// <summary>
        /// 最小值
        /// </summary>
        public double MinValue { get; set; }

        /// <summary>
        /// 平均值
        /// </summary>
        public double AverageValue { get; set; }

        /// <summary>
        /// 变化率
        /// </summary>
        public double ChangeRate { get; set; }

        /// <summary>
        /// 峰峰值
        /// </summary>
        public double PeakToPeak { get; set; }
    }
}
