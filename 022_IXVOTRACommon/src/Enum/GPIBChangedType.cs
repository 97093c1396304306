namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// GPIB信息改变类型
    /// </summary>
    public enum GPIBChangedType
    {
        /// <summary>
        /// 选项拔上时
        /// </summary>
        NewGPIB,
        /// <summary>
        /// GPIB地址改变
        /// </summary>
        Address
    }
}
