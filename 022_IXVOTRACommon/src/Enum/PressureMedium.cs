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
        // further states the other parts use
        Liquid = 3,
        None = 4
    }
}
