namespace PPC.Protocol
{
    /// <summary>
    /// Codes from -101 to -132 are command errors. Each error family in this protocol uses its own
    /// range.
    /// </summary>
    public enum CommandError
    {
        Invalid_parameter = -101,
        Parameter_not_allowed = -108,
        Missing_parameter = -109,
        Command_header_error = -110,
        Numeric_overflow = -123,
        Access_not_allowed = -131,
        Incorrect_password = -132,
    }
}
