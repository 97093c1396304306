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
        // names the other parts use: aliases of the members above, and further states
        Calibration = CalibrationAuto,
        SCPIAuto = CalibrationAuto,
        LiquidSourceModuleCalibration = CalibrationSourceModule,
        PneumaticEmptying = Exhaust,
        SCPIExhaust = Exhaust,
        CalibrateSensor = 3,
        SCPISensor = 4,
        StartGas = 5,
        SystemPressureRelief = 6
    }
}
