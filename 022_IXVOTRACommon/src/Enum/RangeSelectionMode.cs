namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Manual is 0, so manual range selection is the default.
    /// </summary>
    public enum RangeSelectionMode
    {
        Manual,
        Auto,
        // further states the other parts use
        A = 2
    }
}
