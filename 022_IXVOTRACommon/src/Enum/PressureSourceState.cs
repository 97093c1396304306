namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Enough is 0, so an unset state reads as sufficient supply.
    /// </summary>
    public enum PressureSourceState
    {
        Enough,
        Insufficient,
        Overpressure,
        // names the other parts use: aliases of the members above, and further states
        Good = Enough,
        OK = Enough,
        Normal = Enough,
        NotEnough = Insufficient,
        OverPressure = Overpressure
    }
}
