namespace PPC.Protocol
{
    /// <summary>
    /// Tells which error enum a code belongs to. The order starts at 0 and must stay as it is.
    /// </summary>
    public enum ErrorType
    {
        CommandError = 0,
        ExecutionError,
        DeviceSpecificError,
        QueryError
    }
}
