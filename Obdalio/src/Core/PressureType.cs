namespace Obdalio.Core
{
    /// <summary>
    /// Pressure reference of a value, range or control mode. The numbers travel as a byte on the
    /// board line (1 is Absolute, 0 Gauge) and as the enum's integer over NNG.
    /// </summary>
    public enum PressureType
    {
        /// <summary>Not known or not read yet.</summary>
        Unknown = -1,
        Gauge = 0,
        Absolute = 1,
        Differential = 2,
        SealedGauge = 3,
        Vacuum = 4,
        Atmosphere = 5,
        Dynamic = 6,
        External = 7,
        ZeroingException = 8,
        PP = 9,
    }
}
