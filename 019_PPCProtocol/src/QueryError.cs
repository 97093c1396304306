namespace PPC.Protocol
{
    /// <summary>
    /// Query errors use the -400 range, one code per tens step.
    /// </summary>
    public enum QueryError
    {
        Query_error = -400,
        Query_Interrupted = -410,
        Query_unterminated = -420,
        Query_deadlocked = -430,
        Query_unterminated_after_indefinite_response = -440
    }
}
