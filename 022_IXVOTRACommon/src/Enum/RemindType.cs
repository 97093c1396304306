namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// A reminder is either due at a fixed date and time or repeats over a period.
    /// </summary>
    public enum RemindType
    {
        FixedDateTime,
        Period,
        // names the other parts use: aliases of the members above, and further states
        Date = FixedDateTime,
        ByDate = FixedDateTime,
        DateTime = FixedDateTime,
        定时 = FixedDateTime,
        Days = Period,
        ByDay = Period
    }
}
