/*
 * Thresholds read by GasBoardLiveDiagnosis. Values ending in OfFS are fractions multiplied by the
 * range span in kPa, and times are in seconds. The initialisers are defaults that any caller may
 * overwrite.
 */
namespace IXVOTRA.BLL.Controller.Gas.Board
{
    public class GasBoardLiveDiagnosisOption
    {
        #region Members
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public double ControlSlewRateRatio
        {
            get { return _ControlSlewRateRatio; }
            set { _ControlSlewRateRatio = value; }
        }

        public double TargetToleranceOfFS { get; set; } = 0.0005;

        public int ControlUnstable_CheckTimeSeconds { get; set; } = 120;

        public double PressureChangedValueOfFS { get; set; } = 0.001;

        /// <summary>
        /// Length of the look-back window used by both control and vent reachability checks.
        /// </summary>
        public double PressureChangedTimeSeconds { get; set; } = 30;

        private double _ControlSlewRateRatio = 0.5;

        public int TargetUnreachedProtection_CheckSeconds { get; set; } = 1800;

        public int TargetOverPressure_PressureRiseCheckSeconds { get; set; } = 5;

        public double TargetOverPressure_PressureRisedValue_OfFS { get; set; } = 0.00005;

        public double ZeroTargetToleranceOfFS_Vent { get; set; } = 0.001;

        public double PressureChangedValueOfFS_Vent { get; set; } = 0.005;

        public int VentToZeroTimeoutSeconds_Vent { get; set; } = 10;
        #endregion
    }
}
