namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Two filter kinds, with FirstOrder as the default at 0.
    /// </summary>
    public enum NngFilterType
    {
        /// <summary>
        /// 一阶滤波
        /// </summary>
        FirstOrder,
        /// <summary>
        /// 平均值滤波
        /// </summary>
        Average,
        // further states the other parts use
        FilterFactor = 2
    }
}
