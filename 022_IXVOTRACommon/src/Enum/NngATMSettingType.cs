namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// No values are given, so Module is 0. This makes Module the default for a new setting.
    /// </summary>
    public enum NngATMSettingType
    {
        /// <summary>
        /// 来自压力模块精度等级最好的气压值
        /// </summary>
        Module,
        /// <summary>
        /// 固定值
        /// </summary>
        Fixed,
        /// <summary>
        /// 不选择气压，不做气压转换
        /// </summary>
        None
    }
}
