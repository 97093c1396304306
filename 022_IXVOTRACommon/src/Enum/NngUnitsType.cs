namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// SI/BI单位制
    /// </summary>
    public enum NngUnitsType
    {
        /// <summary>
        /// 国际制单位
        /// </summary>
        SI,
        /// <summary>
        /// 英制单位
        /// </summary>
        BI,
    }
}
