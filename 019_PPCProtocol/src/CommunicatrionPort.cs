namespace PPC.Protocol
{
    /// <summary>
    /// Port whose command rules apply (CommandConfigure.Port).
    /// </summary>
    public enum CommunicatrionPort
    {
        COM1
    }
}
