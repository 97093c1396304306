namespace Obdalio.Business.PressureModule
{
    /// <summary>
    /// What a module's firmware supports, as read at initialisation.
    /// </summary>
    public class TelveriaPressureModuleFeature
    {
        /// <summary>calibration points can be read back (R:CALR)</summary>
        public bool IsCalibrationDataReadSupport { get; internal set; }

        /// <summary>calibration points can be written with their values (W:CALW) instead of step by step</summary>
        public bool IsCalibrationDataWriteDirectSupport { get; internal set; }
    }
}
