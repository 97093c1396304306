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
        // names the other parts use: aliases of the members above, and further states
        Occur = Increased,
        TRIGGER = Increased,
        RESTORE = Disappeared,
        Remove = Disappeared,
        Live = 2,
        NORMAL = 3,
        None = 4
    }
}
