namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// SetControl is 0 and is the default: it sets the target. StayCurrent keeps the current value.
    /// </summary>
    public enum SetPointStrategy
    {
        /// <summary>
        /// 设定
        /// </summary>
        SetControl,
        /// <summary>
        /// 保持当前
        /// </summary>
        StayCurrent,
        // further states the other parts use
        SourceMeasure = 2
    }
}
