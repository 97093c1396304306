namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// LRV and URV are in the unit given by PUnitId. RangeText is supplied separately, not built
    /// from them.
    /// </summary>
    public class NngAutoTuneSupplyRange
    {
        /// <summary>
        /// 供气源的实时值下限
        /// </summary>
        public double LRV { get; set; }

        /// <summary>
        /// 供气源的实时值上限
        /// </summary>
        public double URV { get; set; }

        /// <summary>
        /// 压力类型
        /// </summary>
        public int PUnitId { get; set; }

        /// <summary>
        /// 压力范围字符串
        /// </summary>
        public string RangeText { get; set; }
    }
}
