namespace Obdalio.Business.PressureModule
{
    /// <summary>
    /// State of a pressure module; Online and ControlReady count as online.
    /// </summary>
    public enum ModuleStatus
    {
        Unknown,
        Uninitialized,
        Online,
        ControlReady,
    }

    /// <summary>
    /// Which modules get an item over the union of their ranges: None no module, Normal every
    /// multi-range module, OnlyForBPM only barometric (BPM) modules.
    /// </summary>
    public enum AutoRangeType
    {
        None,
        Normal,
        OnlyForBPM,
    }
}
