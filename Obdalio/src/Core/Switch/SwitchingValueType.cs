namespace Obdalio.Core.Switch
{
    /// <summary>
    /// What a reported switching value refers to; bits 1-2 of the board's switch status byte.
    /// </summary>
    public enum SwitchingValueType
    {
        Pressure_kPa = 0,
        HighSide = 1,
        LowSide = 2,
    }
}
