/*
 * Collects a controller's setup in one settable object: decimals, range selection, zero-point
 * strategy, working mode, pressure type, and the pressure unit as an id and two texts. It also
 * holds nested objects for control and vent slew rates, vent pressure, stability, target limit,
 * height correction, tare, volume, vent conversion and a fixed atmospheric value. Every member is
 * an auto-property with no initializer, so nested classes such as HeightCorrection and
 * FixedATMPVInfo stay null until assigned.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngControlSetupInfo
    {
        public int Decimals { get; set; }
        public RangeSelectionMode RangeSelectionMode { get; set; }
        public ZeroPointControlStrategy ZeroPointCtrlStrategy { get; set; }
        public ControlWorkingPattern ControllerMode { get; set; }
        public PressureType PType { get; set; }
        public int PressureUnitId { get; set; }
        public string PressureUnitText { get; set; }
        public string PressureUnitCommucationText { get; set; }
        public NngSlewRate ControlSlewRate { get; set; }
        public NngSlewRate VentSlewRate { get; set; }
        public NngVentPressure VentPressure { get; set; }
        public NngStability Stability { get; set; }
        public NngTargetLimit TargetLimit { get; set; }
        public NngHeightCorrection HeightCorrection { get; set; }
        public NngTare Tare { get; set; }
        public bool IsAutoZero { get; set; }
        public bool EnableSetPType { get; set; }
        public NngVolumeOption VolumeOption { get; set; }
        public NngVentConvertMeasure VentConvertMeasure { get; set; }
        public NngFixedATMPVInfo FixedATMPVInfo { get; set; }
        public bool MuteControlEnable { get; set; }
        public StepMode ManualStepMode { get; set; }
        public SetPointStrategy SetPointStrategy { get; set; }
    }
}
