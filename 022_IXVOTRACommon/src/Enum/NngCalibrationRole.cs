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
        // names the other parts use: aliases of the members above, and further states
        Factory = Manufacturer,
        Producer = Manufacturer,
        Production = Manufacturer,
        OEM = Manufacturer,
        Refactory = Manufacturer,
        研发 = Manufacturer,
        Customer = User,
        Field = User,
        Basic = User,
        Operator = User,
        MPU = User,
        Maintainer = Engineer,
        售后 = Engineer,
        AccuracyCalibration = 3,
        MPM = 4,
        高级 = 5
    }
}
