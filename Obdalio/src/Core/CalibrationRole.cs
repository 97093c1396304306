namespace Obdalio.Core
{
    /// <summary>
    /// Whose calibration data a call reads or writes. Numbered like
    /// IXVOTRA.Common.Enum.NngCalibrationRole, so the integer crosses NNG unchanged.
    /// </summary>
    public enum CalibrationRole
    {
        Manufacturer = 0,
        User = 1,
        Engineer = 2,
    }
}
