namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Manufacturer is 0 and Engineer is 2 here, but PasswordRole uses User as 0. Do not cast
    /// between the two enums.
    /// </summary>
    public enum NngCalibrationRole
    {
        /// <summary>
        /// 厂家
        /// </summary>
        Manufacturer, // 厂家
        /// <summary>
        /// 用户
        /// </summary>
        User,// 用户
        /// <summary>
        /// 工程师
        /// </summary>
        Engineer, // 工程师
        // further states the other parts use
        AccuracyCalibration = 3,
        MPM = 4,
        高级 = 5
    }
}
