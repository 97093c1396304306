namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// 对外接口使用：风扇的运行模式:
    /// <br />温度核心参考值（需要根据实际硬件技术参数修正）
    /// <br />自动模式时 风扇运行温度小于50度时，风扇关闭.
    /// <br />自动模式时 风扇运行温度大于等于50度(控制板)时，风扇打开
    /// <br />手动模式：风框一直打开
    /// <br />手动模式：风框一直关闭
    /// </summary>
    public enum NngFanRunningMode
    {
        /// <summary>
        /// Auto is 0 and Manual is 1. The manual on or off choice is not part of this enum.
        /// </summary>
        Auto,
        Manual,
        // names the other parts use: aliases of the members above, and further states
        Smart = Auto,
        AUTO = Auto,
        MANUAL = Manual,
        High = Manual
    }
}
