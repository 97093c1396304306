namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Gas is first, so it is the default at 0.
    /// </summary>
    public enum PressureMedium
    {
        Gas,
        Water,
        Oil,
        // names the other parts use: aliases of the members above, and further states
        GAS = Gas,
        Air = Gas,
        N2 = Gas,
        WATER = Water,
        OIL = Oil,
        Hydraulic = Oil,
        Liquid = 3,
        None = 4
    }
}
