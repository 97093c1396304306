namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// User is 0 here, while in NngCalibrationRole User is 1. Map between the two by name.
    /// </summary>
    public enum PasswordRole
    {
        /// <summary>
        /// 用户
        /// </summary>
        User = 0,
        /// <summary>
        /// 厂家
        /// </summary>
        Manufacturer = 1,
        /// <summary>
        /// 应用工程师
        /// </summary>
        Engineer = 2,
        // further states the other parts use
        None = 5,
        Observer = 6,
        Terminal = 7
    }
}
