/*
 * Holds one snapshot of controller state for display: system and board status, the current range
 * and unit, the main reading, enable flags, module pressures, door, diagnosis and calibration
 * data, and raw exception bytes. It has no logic. Every property is a plain get/set, so nothing
 * keeps related values (a number and its text, a unit id and its text) in step; whoever fills it
 * must set them together. Reference-typed properties stay null until assigned, except
 * ElectricalUsbDeviceIDList.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Obdalio.Core;
using Obdalio.Core.Switch;
using SystemStatus = IXVOTRA.Common.Enum.SystemStatus;

namespace IXVOTRA.NngClient.Model;

/// <summary>
/// Display model built by ControllerAPI from each NngLiveData frame. The three ExtendInfo lists,
/// the board blocks and AutoStepInfo are replaced per frame; ElectricalUsbDeviceIDList is created
/// here and filled by the converter.
/// </summary>
public class LiveData
{
    /// <summary>
    /// The type here is IXVOTRA.Common.Enum.SystemStatus, pinned by the using alias above, not any
    /// other SystemStatus from the imported namespaces.
    /// </summary>
    public SystemStatus SystemStatus { get; set; }
    public ControllerBoardType BoardType { get; set; }
    public ControlBoardCategory ControlBoardCategory { get; set; }
    public PressureMedium Medium { get; set; }
    public PressureType PType { get; set; }
    public bool IsPumpAssemblySupport { get; set; }
    public bool HasElecPressureRugulator { get; set; }
    public double SupplySourceUpperLimit { get; set; }
    public double SupplySourceTestUpperLimit { get; set; }
    public bool AccumulatoInflationEnable { get; set; }

    /// <summary>
    /// Lower and upper range values of the current range, kept beside its RangeId, logical id and
    /// display text; a range switch has to update all five together.
    /// </summary>
    public double LRV { get; set; }
    public double URV { get; set; }
    public string RangeId { get; set; }
    public int RangeLogicalId { get; set; }
    public string RangeText { get; set; }
    public RangeSelectionMode RangeSelectionMode { get; set; }
    public BoardPMType ControllerPMType { get; set; }
    public ControlWorkingPattern ControllerMode { get; set; }

    public bool SetPointLimitsEnable { get; set; }
    public bool ZeroEnable { get; set; }
    public bool MuteControlEnable { get; set; }
    public bool VolumeTypeIsFixed { get; set; }
    public bool AutoZeroEnable { get; set; }
    public bool HeightCorrectionEnable { get; set; }
    public bool TareEnable { get; set; }
    public bool FilterEnable { get; set; }
    public bool SlewRateLimitEnable { get; set; }
    public bool VentSlewRateLimitEnable { get; set; }

    public double TargetValue { get; set; }
    public string TargetValueText { get; set; }
    /// <summary>
    /// UnitID and the three unit strings are separate copies, so changing only the id leaves the
    /// text stale.
    /// </summary>
    public int UnitID { get; set; }
    public string UnitText { get; set; }
    public string UnitName { get; set; }
    public bool IsCustomUnit { get; set; }
    /// <summary>
    /// Value is the number and ValueText its text form; Digits and Decimals travel beside them, but
    /// nothing in this class applies them to the text.
    /// </summary>
    public double Value { get; set; }
    public string ValueText { get; set; }
    public int Digits { get; set; }
    public int Decimals { get; set; }

    public double HeightCorrectionValue { get; set; }
    public string HeightCorrectionUnitText { get; set; }
    public bool IsStabled { get; set; }
    public bool IsOverRange { get; set; }
    public ControllerRunningStatus ControlStatus { get; set; }
    public int ControlExecutinngProgress { get; set; }

    public bool IPMHIsOnline { get; set; }
    public bool IPMLIsOnline { get; set; }
    public bool IsExternalModuleOnline { get; set; }
    public bool ATMIsOnline { get; set; }
    public BoardPMType ATMType { get; set; }

    public int AutoZeroExecutedCount { get; set; }
    public NngManualStepInfo ManualStepInfo { get; set; }
    public bool LiveDiagnosisAlarm { get; set; }

    /// <summary>
    /// Each pressure module has its own value, text and unit triple, separate from the main Value
    /// and UnitText, so a module can show a unit other than the controlled value's.
    /// </summary>
    public double IPMH_PValue { get; set; }
    public string IPMH_PValueText { get; set; }
    public string IPMH_UnitText { get; set; }
    public double IPML_PValue { get; set; }
    public string IPML_PValueText { get; set; }
    public string IPML_UnitText { get; set; }
    public double ATMPM_PValue { get; set; }
    public string ATMPM_PValueText { get; set; }
    public string ATMPM_UnitText { get; set; }
    public double ExtPM_PValue { get; set; }
    public string ExtPM_PValueText { get; set; }
    public string ExtPM_UnitText { get; set; }

    public ExtendInterfaceStatus ExtendInterfaceStatus { get; set; }
    public LiquidCircuitInfo LiquidCircuitInfo { get; set; }
    public GasControlInfo GasControlInfo { get; set; }
    public BoardLiveData BoardLiveData { get; set; }

    /// <summary>
    /// These three lists have no initializer and are null until a frame's lists are assigned, so
    /// readers must check for null before enumerating them.
    /// </summary>
    public List<ExtendInfo> StatisticsInfo { get; set; }
    public List<ExtendInfo> RealTimeInfo { get; set; }
    public List<ExtendInfo> ElectricalInfo { get; set; }
    public bool ElectricalIsOnline { get; set; }
    /// <summary>
    /// Starts as an empty list, so it can be enumerated or added to before any frame has arrived.
    /// </summary>
    public List<string> ElectricalUsbDeviceIDList { get; set; } = new List<string>();

    public bool AccumulatorOverRange { get; set; }
    public AutoStepInfo AutoStepInfo { get; set; }

    public bool FrontDoorIsOpened { get; set; }
    public int FrontDoorOpenWaitingSeconds { get; set; }
    public FrontDoorExecuteStage FrontDoorExecuteStage { get; set; }
    public int FrontDoorProgress { get; set; }

    public SwitchCategory PressureSwitchCategory { get; set; }
    public NngDiagnosisCollections ImportanceUsersDiagnosis { get; set; }
    public NngDiagnosisCollections CommonUserDiagnosis { get; set; }

    public double CalibrationPMValue { get; set; }
    public string CalibrationPMValueText { get; set; }
    public bool CalibrationIsStabled { get; set; }
    public NngLoadVolumeExpanderInfo LoadVolumeExpanderInfo { get; set; }

    public byte[] ExceptionBytes { get; set; }

    /// <summary>
    /// Valve failures reported after an auto-tune; the live-data frame carries no source for them
    /// yet, so they stay false.
    /// </summary>
    public bool V2Error { get; set; }
    public bool V6Error { get; set; }
}
