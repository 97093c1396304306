namespace IXVOTRA.Common.Model.Config
{
    /// <summary>
    /// Position of a component's power state in the power status list; each board's list ends
    /// with the member named for it.
    /// </summary>
    public enum NngPowerType
    {
        GasBoard12V = 3,
        Purge2V = 4
    }
}
