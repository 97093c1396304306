namespace IXVOTRA.NngComm.BusinessModel.APP
{
    /// <summary>
    /// Each point has its own flag, so one list can hold both enabled and disabled points.
    /// </summary>
    public class NngAutoStepPoint
    {
        /// <summary>
        /// 阶梯点
        /// </summary>
        public double PointValue { get; set; }

        /// <summary>
        /// 使能
        /// </summary>
        public bool IsEnable { get; set; }
    }
}
