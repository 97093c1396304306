namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Progress values above 100 that end an operation of the controller without success.
    /// </summary>
    public enum ControllerExceptionalStatus
    {
        MalfunctionStopped = 101
    }
}
