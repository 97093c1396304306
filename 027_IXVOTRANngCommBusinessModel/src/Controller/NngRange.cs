namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// LRV and URV are in the unit given by UnitId. Nothing here checks that LRV is below URV.
    /// </summary>
    public class NngRange
    {
        /// <summary>
        /// 下限
        /// </summary>
        public double LRV { get; set; }

        /// <summary>
        /// 上限
        /// </summary>
        public double URV { get; set; }


        /// <summary>
        /// 当前单位ID
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 当前单位的文本
        /// </summary>
        public string UnitText { get; set; }

        /// <summary>
        /// 当前单位的文本
        /// </summary>
        public string UnitCommunicationText { get; set; }
    }
}
