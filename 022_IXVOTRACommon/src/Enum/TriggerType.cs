namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// 触发类型
    /// </summary>
    public enum TriggerType
    {
        /// <summary>
        /// 数值增大触发
        /// </summary>
        Increased = 0,
        /// <summary>
        /// 数值消失触发
        /// </summary>
        Disappeared = 1,
        // further states the other parts use
        Live = 2,
        NORMAL = 3,
        None = 4
    }
}
