namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// No values are given, so _1V is 0, _10V is 1 and _22mA is 2. These differ from the numbers in
    /// ElectricalCategory.
    /// </summary>
    public enum ElectricalCalibrationChannelType
    {
        _1V,
        _10V,
        _22mA,
        // further states the other parts use
        Current_0_300mA = 3,
        Voltage_0_30V = 4,
        Voltage_300_600V = 5
    }
}
