/*
 * Gives named constants for numeric SCPI execution error codes, many of them aliases of one value.
 */
namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// Execution errors (-200 range) and the two device-specific codes the instruction sets return.
    /// Several names share one code.
    /// </summary>
    public enum ExecutionError
    {
        /// <summary>
        /// These seven names are one value, so Enum.ToString or GetName on -200 may return any of
        /// them, and two of them as case labels in one switch fail to compile as duplicates.
        /// </summary>
        ExecutionError = -200,
        General = -200,
        E200 = -200,
        ExecutionFailed = -200,
        OperationFailed = -200,
        MeterNotActive = -200,
        MissingBTAddress = -200,
        QueryProtected = -203,
        ParameterError = -220,
        SettingsConflict = -221,
        SettingConflict = -221,
        InconsistentParameters = -221,
        InconsistentParameterSetting = -221,
        ConditionsForExecutionNotMet = -221,
        OutOfRange = -222,
        ParameterOutOfRange = -222,
        InvalidParameters = -224,
        InvalidValue = -224,
        ParameterInvalid = -224,
        ParameterNotAllowed = -224,
        InvalidParameterFormat = -232,
        HardwarError = -240,
        HardwareMissing = -241,
        FileNameNotFound = -256,
        /// <summary>
        /// These two values lie outside the -200 to -299 block.
        /// </summary>
        ExecutionError300 = -300,
        ExecutionError320 = -320,
    }
}
