namespace IXVOTRA.NngComm.BusinessModel.APP
{
    /// <summary>
    /// StepPoints is a field created empty, so a result with IsSuccess false still has a non-null
    /// collection.
    /// </summary>
    public class NngCalculateAutoStepPointsResult
    {
        /// <summary>
        /// 计算是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 自动阶梯默认的压力下限
        /// </summary>
        public double RangeLower { get; set; }

        /// <summary>
        /// 自动阶梯默认的压力上限
        /// </summary>
        public double RangeUpper { get; set; }

        /// <summary>
        /// 自动阶梯有效的压力下线
        /// </summary>
        public double ControlRangeLower { get; set; }

        /// <summary>
        /// 自动阶梯有效的压力上线
        /// </summary>
        public double ControlRangeUpper { get; set; }

        /// <summary>
        /// 阶梯集合
        /// </summary>
        public NngAutoStepPointCollections StepPoints = new NngAutoStepPointCollections();
    }
}
