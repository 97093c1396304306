namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// VentToZero is 0 and is the default. It reaches zero by venting rather than by control.
    /// </summary>
    public enum ZeroPointControlStrategy
    {
        /// <summary>
        /// 排气
        /// </summary>
        VentToZero = 0,

        /// <summary>
        /// 控制
        /// </summary>
        ControlToZero = 1,
        // further states the other parts use
        Manual = 2,
        None = 3,
        NotUseZeroCtrl = 4
    }
}
