/*
 * Change-notifying view models that CommonData fills for the control setup screen.
 * ControlSetupInfo is the root, and the nested slew rate, vent rate, stability and target limit
 * objects each raise their own PropertyChanged. A binding to a nested value therefore updates when
 * that object changes, and replacing a whole nested object notifies on the root. Each notifying
 * property goes through SetProperty, which raises the event only when the new value differs from
 * the old one under the default equality comparer.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.UI
{
    public class ControlSetupInfo : ObservableObject
    {
        /// <summary>
        /// Fields set to false or null give the state a view sees before CommonData fills the
        /// object, or when the controller returned nothing.
        /// </summary>
        private RangeSelectionMode _RangeSelectionMode;
        public RangeSelectionMode RangeSelectionMode { get => _RangeSelectionMode; set => SetProperty(ref _RangeSelectionMode, value); }

        private PressureType _PType;
        public PressureType PType { get => _PType; set => SetProperty(ref _PType, value); }

        /// <summary>
        /// Stays false unless the controller reports that the pressure type may be changed.
        /// </summary>
        private bool _EnableSetPType = false;
        public bool EnableSetPType { get => _EnableSetPType; set => SetProperty(ref _EnableSetPType, value); }

        /// <summary>
        /// Null for pressure types without a localized label; only Gauge and Absolute get one.
        /// </summary>
        private string _PTypeText;
        public string PTypeText { get => _PTypeText; set => SetProperty(ref _PTypeText, value); }

        private ControlWorkingPattern _ControllerMode;
        public ControlWorkingPattern ControllerMode { get => _ControllerMode; set => SetProperty(ref _ControllerMode, value); }

        /// <summary>
        /// CommonData sets both edit flags true only in Custom mode, and false in Fast and
        /// Standard.
        /// </summary>
        private bool _EnableSetStability = false;
        public bool EnableSetStability { get => _EnableSetStability; set => SetProperty(ref _EnableSetStability, value); }

        private bool _EnableSetSlewRate = false;
        public bool EnableSetSlewRate { get => _EnableSetSlewRate; set => SetProperty(ref _EnableSetSlewRate, value); }

        /// <summary>
        /// Null until CommonData assigns it, and it stays null when no setup was received, so
        /// bindings on these nested objects must tolerate null.
        /// </summary>
        private SlewRate _SlewRate = null;
        public SlewRate SlewRate { get => _SlewRate; set => SetProperty(ref _SlewRate, value); }

        /// <summary>
        /// Also left null for liquid control, as is VentPressure.
        /// </summary>
        private VentRate _VentRate;
        public VentRate VentRate { get => _VentRate; set => SetProperty(ref _VentRate, value); }

        private Stability _Stability = null;
        public Stability Stability { get => _Stability; set => SetProperty(ref _Stability, value); }

        private TargetLimit _TargetLimit = null;
        public TargetLimit TargetLimit { get => _TargetLimit; set => SetProperty(ref _TargetLimit, value); }

        private bool _IsAutoZero = false;
        public bool IsAutoZero { get => _IsAutoZero; set => SetProperty(ref _IsAutoZero, value); }

        private VentPressure _VentPressure = null;
        public VentPressure VentPressure { get => _VentPressure; set => SetProperty(ref _VentPressure, value); }

        private HeightCorrection _HeightCorrection = null;
        public HeightCorrection HeightCorrection { get => _HeightCorrection; set => SetProperty(ref _HeightCorrection, value); }

        /// <summary>
        /// Holds the height with a cm or in suffix, or the localized Closed label when height
        /// correction is off.
        /// </summary>
        private string _HeightCorrectionText;
        public string HeightCorrectionText { get => _HeightCorrectionText; set => SetProperty(ref _HeightCorrectionText, value); }

        private Tare _Tare = null;
        public Tare Tare { get => _Tare; set => SetProperty(ref _Tare, value); }

        /// <summary>
        /// Holds the tare value text when tare is enabled, otherwise the localized Closed label.
        /// </summary>
        private string _TareText;
        public string TareText { get => _TareText; set => SetProperty(ref _TareText, value); }

        private bool _IsFixedCavity = false;
        public bool IsFixedCavity { get => _IsFixedCavity; set => SetProperty(ref _IsFixedCavity, value); }

        /// <summary>
        /// The cavity volume as an integer, copied from the VolumeML field of the controller's
        /// volume option.
        /// </summary>
        private int _VolumeOfCavity;
        public int VolumeOfCavity { get => _VolumeOfCavity; set => SetProperty(ref _VolumeOfCavity, value); }

        private ZeroPointControlStrategy _ZeroPointControlMode;
        public ZeroPointControlStrategy ZeroPointControlMode { get => _ZeroPointControlMode; set => SetProperty(ref _ZeroPointControlMode, value); }

        private VentConvertMeasure _VentConvertMeasure = null;
        public VentConvertMeasure VentConvertMeasure { get => _VentConvertMeasure; set => SetProperty(ref _VentConvertMeasure, value); }

        private FixedAtmValueInfo _FixedAtmValueInfo = null;
        public FixedAtmValueInfo FixedAtmValueInfo { get => _FixedAtmValueInfo; set => SetProperty(ref _FixedAtmValueInfo, value); }

        private bool _MuteControlEnable = false;
        public bool MuteControlEnable { get => _MuteControlEnable; set => SetProperty(ref _MuteControlEnable, value); }

        private IXVOTRA.Common.Enum.StepMode _ManualStepMode;
        public IXVOTRA.Common.Enum.StepMode ManualStepMode { get => _ManualStepMode; set => SetProperty(ref _ManualStepMode, value); }

        private SetPointStrategy _SetPointStrategy;
        public SetPointStrategy SetPointStrategy { get => _SetPointStrategy; set => SetProperty(ref _SetPointStrategy, value); }
    }

    /// <summary>
    /// Control slew rate. Enabled is true only when the controller reports an explicit rate;
    /// SlewRatePerSecondsText is then value plus unit, and otherwise the localized maximum-rate
    /// label.
    /// </summary>
    public class SlewRate : ObservableObject
    {
        private bool _Enabled = false;
        public bool Enabled { get => _Enabled; set => SetProperty(ref _Enabled, value); }

        private double _SlewRatePerSeconds;
        public double SlewRatePerSeconds { get => _SlewRatePerSeconds; set => SetProperty(ref _SlewRatePerSeconds, value); }

        private string _SlewRatePerSecondsText;
        public string SlewRatePerSecondsText { get => _SlewRatePerSecondsText; set => SetProperty(ref _SlewRatePerSecondsText, value); }

        private double _SlewRateLower;
        public double SlewRateLower { get => _SlewRateLower; set => SetProperty(ref _SlewRateLower, value); }

        private double _SlewRateUpper;
        public double SlewRateUpper { get => _SlewRateUpper; set => SetProperty(ref _SlewRateUpper, value); }

        /// <summary>
        /// UnitId comes from PressureUnitId and RateUnitId from RateUnitId. UnitText is the only
        /// text appended to the value in SlewRatePerSecondsText.
        /// </summary>
        private int _UnitId;
        public int UnitId { get => _UnitId; set => SetProperty(ref _UnitId, value); }

        private int _RateUnitId;
        public int RateUnitId { get => _RateUnitId; set => SetProperty(ref _RateUnitId, value); }

        private string _UnitText;
        public string UnitText { get => _UnitText; set => SetProperty(ref _UnitText, value); }
    }

    /// <summary>
    /// Same shape as SlewRate, but filled from the vent slew rate and only for non-liquid control.
    /// </summary>
    public class VentRate : ObservableObject
    {
        private bool _Enabled = false;
        public bool Enabled { get => _Enabled; set => SetProperty(ref _Enabled, value); }

        private double _SlewRatePerSeconds;
        public double SlewRatePerSeconds { get => _SlewRatePerSeconds; set => SetProperty(ref _SlewRatePerSeconds, value); }

        private string _SlewRatePerSecondsText;
        public string SlewRatePerSecondsText { get => _SlewRatePerSecondsText; set => SetProperty(ref _SlewRatePerSecondsText, value); }

        private double _SlewRateLower;
        public double SlewRateLower { get => _SlewRateLower; set => SetProperty(ref _SlewRateLower, value); }

        private double _SlewRateUpper;
        public double SlewRateUpper { get => _SlewRateUpper; set => SetProperty(ref _SlewRateUpper, value); }

        private int _UnitId;
        public int UnitId { get => _UnitId; set => SetProperty(ref _UnitId, value); }

        private int _RateUnitId;
        public int RateUnitId { get => _RateUnitId; set => SetProperty(ref _RateUnitId, value); }

        private string _UnitText;
        public string UnitText { get => _UnitText; set => SetProperty(ref _UnitText, value); }
    }

    /// <summary>
    /// Holds two alternative stability thresholds, a percent of full scale and an absolute value
    /// with unit; IsStabilityValueInPercent picks which one StabilityText shows.
    /// </summary>
    public class Stability : ObservableObject
    {
        private bool _IsStabilityValueInPercent = false;
        public bool IsStabilityValueInPercent { get => _IsStabilityValueInPercent; set => SetProperty(ref _IsStabilityValueInPercent, value); }

        private double _StabilityValueInPercent = 0;
        public double StabilityValueInPercent { get => _StabilityValueInPercent; set => SetProperty(ref _StabilityValueInPercent, value); }

        private double _StabilityValue;
        public double StabilityValue { get => _StabilityValue; set => SetProperty(ref _StabilityValue, value); }

        private string _StabilityText;
        public string StabilityText { get => _StabilityText; set => SetProperty(ref _StabilityText, value); }

        private int _StabilityUnitId;
        public int StabilityUnitId { get => _StabilityUnitId; set => SetProperty(ref _StabilityUnitId, value); }

        private string _StabilityUnitText;
        public string StabilityUnitText { get => _StabilityUnitText; set => SetProperty(ref _StabilityUnitText, value); }

        private int _StabilityTime;
        public int StabilityTime { get => _StabilityTime; set => SetProperty(ref _StabilityTime, value); }

        private string _StabilityTimeText;
        public string StabilityTimeText { get => _StabilityTimeText; set => SetProperty(ref _StabilityTimeText, value); }

        /// <summary>
        /// These bounds are plain auto-properties, so setting them raises no PropertyChanged, and
        /// views see a change only when they read the property again.
        /// </summary>
        public double StabilityValueInPercentLower { get; set; } = 0;
        public double StabilityValueInPercentUpper { get; set; } = 0;
        public double StabilityValueLower { get; set; } = 0;
        public double StabilityValueUpper { get; set; } = 0;
        public double StabilitySecondLower { get; set; } = 0;
        public double StabilitySecondUpper { get; set; } = 0;
    }

    /// <summary>
    /// Lrv and Urv are the rounded values shown in TargetLimitText, while LowerLimit and UpperLimit
    /// are copied unrounded from the controller.
    /// </summary>
    public class TargetLimit : ObservableObject
    {
        private bool _Enabled = false;
        public bool Enabled { get => _Enabled; set => SetProperty(ref _Enabled, value); }

        private double _Lrv;
        public double Lrv { get => _Lrv; set => SetProperty(ref _Lrv, value); }

        private double _Urv;
        public double Urv { get => _Urv; set => SetProperty(ref _Urv, value); }

        private int _UnitId;
        public int UnitId { get => _UnitId; set => SetProperty(ref _UnitId, value); }

        private string _UnitText;
        public string UnitText { get => _UnitText; set => SetProperty(ref _UnitText, value); }

        private PressureType _PType;
        public PressureType PType { get => _PType; set => SetProperty(ref _PType, value); }

        private double _LowerLimit;
        public double LowerLimit { get => _LowerLimit; set => SetProperty(ref _LowerLimit, value); }

        private double _UpperLimit;
        public double UpperLimit { get => _UpperLimit; set => SetProperty(ref _UpperLimit, value); }

        /// <summary>
        /// Holds "(Lrv~Urv) unit" when Enabled, and the localized Closed label otherwise.
        /// </summary>
        private string _TargetLimitText;
        public string TargetLimitText { get => _TargetLimitText; set => SetProperty(ref _TargetLimitText, value); }
    }

}
