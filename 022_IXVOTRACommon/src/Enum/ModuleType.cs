namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Values are spaced out: Electrical is 1, Pressure is 10, Temperature is 20 and Humidity is
    /// 30. Unkown is 0, so a default field is Unkown.
    /// </summary>
    public enum ModuleType
    {
        Unkown = 0,
        /// <summary>
        /// 电信号
        /// </summary>
        Electrical = 1,
        /// <summary>
        /// 压力
        /// </summary>
        Pressure = 10,
        /// <summary>
        /// 温度
        /// </summary>
        Temperature = 20,
        /// <summary>
        /// 湿度
        /// </summary>
        Humidity = 30
    }
}
