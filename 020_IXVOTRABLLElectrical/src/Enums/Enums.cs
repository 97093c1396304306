namespace IXVOTRA.BLL.Electrical.Enums
{
    /// <summary>
    /// These values are not the bytes sent on the wire. CalibrationDataTypeToByte maps them.
    /// </summary>
    public enum CalibrationDataType
    {
        Factory = 0,
        FieldRealtime = 1,
        Unknown = 2,
        All = 3,
    }

    /// <summary>
    /// These values are cast straight to the byte sent on the wire, so they must match the device
    /// codes.
    /// </summary>
    public enum CalibrationItem
    {
        /// <summary>
        /// mV
        /// </summary>
        Voltage_mV = 0,
        /// <summary>
        /// 1V
        /// </summary>
        Calibration1V = 1,
        /// <summary>
        /// 10V
        /// </summary>
        Calibration10V = 2,
        /// <summary>
        /// mA
        /// </summary>
        Calibration22mA = 3,
        /// <summary>
        /// all
        /// </summary>
        All = 255,
    }

    /// <summary>
    /// This is cast directly to and from the first byte of live data.
    /// </summary>
    public enum MeasurementItem
    {
        DCV = 0,
        DCmA = 1,
        HART = 2,
        Auto = 3,
    }
}
