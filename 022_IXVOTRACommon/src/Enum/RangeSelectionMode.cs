namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Manual is 0, so manual range selection is the default.
    /// </summary>
    public enum RangeSelectionMode
    {
        Manual,
        Auto,
        // names the other parts use: aliases of the members above, and further states
        MANU = Manual,
        Manualmode = Manual,
        Manul = Manual,
        MS_Manual = Manual,
        ManualSpecifiesRange = Manual,
        SingleRange = Manual,
        OneLevel = Manual,
        AUTO = Auto,
        Automatic = Auto,
        Automode = Auto,
        AutoRange = Auto,
        MS_Auto = Auto,
        Multi = Auto,
        A = 2,
        DistributingRange = 3,
        ManualHoldCurrentRange = 4,
        MaximumRange = 5,
        On = 6
    }
}
