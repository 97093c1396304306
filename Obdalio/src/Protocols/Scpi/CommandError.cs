namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// Command errors (-100 range). Several names share one code: the instruction sets were written
    /// against different spellings of the same error.
    /// </summary>
    public enum CommandError
    {
        Unknown = -100,
        InvalidCharacter = -101,
        InvalidParameter = -101,
        InvalidParam = -101,
        ParameterInvalid = -101,
        E101 = -101,
        DataTypeError = -104,
        InvalidParamType = -104,
        ParameterNotAllowed = -108,
        E108 = -108,
        MissingParameter = -109,
        MissingParam = -109,
        ParameterRequired = -109,
        UndefinedHeader = -113,
        OutOfRange = -120,
        /// <summary>
        /// The only code named here without a synonym, because its name is also sent as text.
        /// </summary>
        AccessDenied = -131,
        /// <summary>
        /// SELRENO's answer to a command it does not allow: command protected.
        /// </summary>
        CHK13 = -203,
    }
}
