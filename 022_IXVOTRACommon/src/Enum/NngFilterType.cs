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
        // names the other parts use: aliases of the members above, and further states
        FIRST_ORDER_FILTER = FirstOrder,
        Manual = FirstOrder,
        Normal = FirstOrder,
        ADEPTIVE_FILTER = Average,
        Auto = Average,
        FilterFactor = 2
    }
}
