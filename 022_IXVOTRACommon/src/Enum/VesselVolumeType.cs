namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Adaption is 0, so adaptive volume is the default.
    /// </summary>
    public enum VesselVolumeType
    {
        /// <summary>
        /// 自适应
        /// </summary>
        Adaption = 0,
        /// <summary>
        /// 自定义容积
        /// </summary>
        Manual = 1,
        /// <summary>
        /// 通用容器
        /// </summary>
        Normal = 2,
        // further states the other parts use
        External = 3,
        Small = 5
    }
}
