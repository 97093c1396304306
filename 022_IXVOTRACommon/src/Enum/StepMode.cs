namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Point is 0 and is the default. The numbers follow declaration order, so inserting a mode
    /// renumbers the ones after it.
    /// </summary>
    public enum StepMode
    {
       
        /// <summary>
        /// 步进
        /// </summary>
        Point,
        /// <summary>
        /// 百分比
        /// </summary>
        Percent,
        /// <summary>
        /// 步长
        /// </summary>
        Value,
        /// <summary>
        /// 自定义
        /// </summary>
        Custom
    }
}
