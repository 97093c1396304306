namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Names the processes: auto calibration, source module calibration and exhaust. The numbers
    /// follow declaration order from 0.
    /// </summary>
    public enum ProcessItem
    {
        CalibrationAuto,
        CalibrationSourceModule,
        Exhaust,
        // further states the other parts use
        CalibrateSensor = 3,
        SCPISensor = 4,
        StartGas = 5,
        SystemPressureRelief = 6
    }
}
