namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Unknown is 0, so an unset field reads as Unknown. The other categories are numbered 1 to 5
    /// explicitly.
    /// </summary>
    public enum ElectricalCategory
    {
        Unknown = 0,
        /// <summary>
        /// 22mA
        /// </summary>
        _22mA = 1,
        /// <summary>
        /// 22mA&24VDC
        /// </summary>
        _22mA_24V = 2,
        /// <summary>
        /// 10V
        /// </summary>
        _10V = 3,
        /// <summary>
        /// 1V
        /// </summary>
        _1V = 4,
        /// <summary>
        /// 100mV
        /// </summary>
        _100mV = 5
    }
}
