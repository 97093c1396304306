namespace PPC.Protocol
{
    /// <summary>
    /// Message format of a port; CLASSIC is "HEADER=parameters" (CommandConfigure.Format).
    /// </summary>
    public enum MessageFormat
    {
        CLASSIC
    }
}
