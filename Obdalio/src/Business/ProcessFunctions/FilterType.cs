namespace Obdalio.Business.ProcessFunctions
{
    /// <summary>
    /// Filter kinds: First_Order is a first-order low pass with a time constant; SelfAdaption is
    /// a first-order low pass that follows faster the further the reading moves away; the others
    /// average the readings of the filter time; None passes readings through.
    /// </summary>
    public enum FilterType
    {
        None,
        Delta,
        Digital,
        Single,
        Manual,
        First_Order,
        SelfAdaption,
    }

    /// <summary>
    /// How an averaging filter drops extreme readings: None keeps all; Normal and
    /// MaintainTime_Percent drop the given fraction of the readings, half of it from each end.
    /// </summary>
    public enum FilterRemoveExtremumMode
    {
        None,
        Normal,
        MaintainTime_Percent,
    }

    /// <summary>
    /// Stability criteria; all of them judge a single-side band around the value.
    /// </summary>
    public enum StabilityType
    {
        First_Order,
        Stable,
        Fixed,
    }
}
