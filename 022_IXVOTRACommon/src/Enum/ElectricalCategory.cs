namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Unknown is 0, so an unset field reads as Unknown. The other categories are numbered 1 to 5
    /// explicitly.
    /// </summary>
    public enum ElectricalCategory
    {
        Unknown = 0,
        /// <summary>
        /// 22mA
        /// </summary>
        _22mA = 1,
        /// <summary>
        /// 22mA&24VDC
        /// </summary>
        _22mA_24V = 2,
        /// <summary>
        /// 10V
        /// </summary>
        _10V = 3,
        /// <summary>
        /// 1V
        /// </summary>
        _1V = 4,
        /// <summary>
        /// 100mV
        /// </summary>
        _100mV = 5,
        // further states the other parts use
        Current = 6,
        Current_020mA = 7,
        Current_420mA = 8,
        Current_OutputMode = 9,
        Current_SinkMode = 10,
        Millivolt_1V = 11,
        Ratiometric = 12,
        V20 = 13,
        Voltage = 14,
        VoltageLow = 15,
        Voltage_010V = 16,
        Voltage_01V = 17,
        Voltage_HighRanges = 18,
        Voltage_LowRanges = 19,
        Voltage_Pressure = 20,
        _4_20mA = 21,
        mA20 = 22,
        mA24 = 23,
        电压 = 24,
        电流 = 25,
        电阻 = 26
    }
}
