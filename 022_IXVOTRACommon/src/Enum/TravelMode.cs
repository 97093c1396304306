namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// 自动步进往返选项
    /// </summary>
    public enum TravelMode
    {
        /// <summary>
        /// 往返
        /// </summary>
        RoundTrip = 0,

        /// <summary>
        /// 单程
        /// </summary>
        OneWay = 1,
        // further states the other parts use
        Absolute = 2,
        EqualDivision = 3
    }
}
