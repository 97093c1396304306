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
        // names the other parts use: aliases of the members above, and further states
        Repeat = RoundTrip,
        Double = RoundTrip,
        Round = RoundTrip,
        AllDirection = RoundTrip,
        Single = OneWay,
        Absolute = 2,
        EqualDivision = 3
    }
}
