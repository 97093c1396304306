namespace Configuration
{
    /// <summary>
    /// 自动步进触发模式
    /// </summary>
    public enum TripMode
    {
        /// <summary>
        /// 单程
        /// </summary>
        Single,
        /// <summary>
        /// 往返(设定点列表走完后倒序再走一遍)
        /// </summary>
        UpAndDown
    }
}
