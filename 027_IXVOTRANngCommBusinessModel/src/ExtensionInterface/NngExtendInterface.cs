using IXVOTRA.Common.Enum;
using System.Collections.Generic;
using Obdalio.Core.Switch;

namespace IXVOTRA.NngComm.BusinessModel.ExtensionInterface
{
    /// <summary>
    /// Options for an extension interface output of type DO. Type defaults to DO, so a new instance
    /// already describes a digital output.
    /// </summary>
    public class NngExtendInterfaceDOOption
    {
        public ExtendInterfaceType Type { get; set; } = ExtendInterfaceType.DO;
        public ExtendInterfaceOutputMode OutputMode { get; set; } = ExtendInterfaceOutputMode.Mode1;
        /// <summary>
        /// Output modes that can be chosen. It starts empty rather than null, so callers can add to
        /// it without a null check.
        /// </summary>
        public List<ExtendInterfaceOutputMode> OutputModeList { get; set; } = new List<ExtendInterfaceOutputMode>();
        /// <summary>
        /// Each ...Enable flag goes with the matching ...ActiveState that follows it.
        /// </summary>
        public bool ManualActiveStateEnable { get; set; }
        /// <summary>
        /// Manual state defaults to On here, while the DRV option defaults its manual state to Off.
        /// </summary>
        public SwitchStatus ManualActiveState { get; set; } = SwitchStatus.Closed;
        public bool StatusModeActiveStateEnable { get; set; }
        public bool StatusModeExistVaccumAndSupply { get; set; }
        public SwitchStatus StatusModeActiveState { get; set; } = SwitchStatus.Closed;
        /// <summary>
        /// Per-status selection for status mode. Each entry pairs one system status with whether it
        /// is selected.
        /// </summary>
        public List<NngStatusModeSystemStatus> StatusModeSystemStatusList = new List<NngStatusModeSystemStatus>();
    }

    /// <summary>
    /// A single entry of the status mode selection list.
    /// </summary>
    public class NngStatusModeSystemStatus
    {
        public ExtendInterfaceSystemStatus Status { get; set; }
        public bool Selected { get; set; }
    }

    /// <summary>
    /// Options for an extension interface output of type DRV. Type defaults to DRV, and every
    /// active state starts Off.
    /// </summary>
    public class NngExtendInterfaceDRVOption
    {
        public ExtendInterfaceType Type { get; set; } = ExtendInterfaceType.DRV;
        public ExtendInterfaceOutputMode OutputMode { get; set; } = ExtendInterfaceOutputMode.Mode1;
        /// <summary>
        /// Whether a vacuum pump and a positive supply are present.
        /// </summary>
        public bool ExistVacuumPumpAndPositiveSupply { get; set; }

        public List<ExtendInterfaceOutputMode> OutputModeList { get; set; } = new List<ExtendInterfaceOutputMode>();

        /// <remarks> 手動動作啟用 </remarks>
        public bool ManualActiveStateEnable { get; set; }
        /// <remarks> 手動動作啟用狀態 </remarks>
        public SwitchStatus ManualActiveState { get; set; } = SwitchStatus.Opened;
        /// <remarks> 遠端控制啟用 </remarks>        
        public bool RemoteControlStateActiveEnable { get; set; }
        /// <remarks> 遠端控制啟用狀態 </remarks>
        public SwitchStatus RemoteControlActiveState { get; set; } = SwitchStatus.Opened;
        /// <remarks> 往復控制啟用 </remarks>        
        public bool ReciprocationControlStateActiveEnable { get; set; }
        /// <remarks> 往復控制啟用狀態 </remarks>
        public SwitchStatus ReciprocationControlActiveState { get; set; } = SwitchStatus.Opened;
        /// <remarks> 真空幫浦啟用 </remarks>        
        public bool VacuumPumpActiveStateEnable { get; set; }
        /// <remarks> 真空幫浦啟用狀態 </remarks>
        public SwitchStatus VacuumPumpActiveState { get; set; } = SwitchStatus.Opened;
        /// <remarks> 正壓源啟用 </remarks>        
        public bool PositiveSupplyActiveStateEnable { get; set; }
        /// <remarks> 正壓源啟用狀態 </remarks>
        public SwitchStatus PositiveSupplyActiveState { get; set; } = SwitchStatus.Opened;
    }

    /// <summary>
    /// Full setup of one extension interface. Switch mode, window mode and status mode each keep
    /// their own reference variable, thresholds and status list side by side, and RunningMode
    /// decides which of them applies.
    /// </summary>
    public class NngExtendInterfaceOption
    {
        /// <remarks> 型態 </remarks>
        public ExtendInterfaceType Type { get; set; }
        /// <remarks> 控制參考 - 壓力單位ID </remarks>
        public int PUnitId { get; set; }
        /// <remarks> 控制參考 - 壓力文字(取Unit.Text) </remarks>
        public string PUnitText { get; set; }
        /// <remarks> 開關模式 - NC/NO說明 </remarks>
        public ExtendInterfaceRunningMode RunningMode { get; set; } = ExtendInterfaceRunningMode.RangeAlarm;
        /// <remarks> 作動模式選單 </remarks>
        public List<ExtendInterfaceRunningMode> ModeList { get; set; } = new List<ExtendInterfaceRunningMode>();
        /// <remarks> 開關模式 - 控制參考選單 </remarks>
        public List<ExtendInterfaceRefProcessVariable> RefProcessVariableList { get; set; } = new List<ExtendInterfaceRefProcessVariable>();
        /// <remarks> 開關模式 - 控制參考 </remarks>
        public ExtendInterfaceRefProcessVariable SwitchMode_RefProcessVariable { get; set; }
        /// <remarks> 開關模式 - 高警點 </remarks>
        public double SwitchMode_Setpoint { get; set; }
        /// <remarks> 開關模式 - 消除警點 </remarks>
        public double SwitchMode_Resetpoint { get; set; }
        /// <remarks> 開關模式 - 作動狀態選單 </remarks>
        public List<ExtendInterfaceSystemStatus> SwitchMode_SystemStatusOption { get; set; } = new List<ExtendInterfaceSystemStatus>();
        /// <remarks> 視窗模式 - 控制參考 </remarks>
        public ExtendInterfaceRefProcessVariable WindowMode_RefProcessVariable { get; set; }
        /// <remarks> 視窗模式 - 警告閥值(下) </remarks>
        public double WindowMode_Lower { get; set; }
        /// <remarks> 視窗模式 - 警告閥值(上) </remarks>
        public double WindowMode_Upper { get; set; }
        /// <remarks> 視窗模式 - 消除警點(遲滯) </remarks>
        public double WindowMode_Hysteresis { get; set; }
        /// <remarks> 視窗模式 - 作動狀態選單 </remarks>
        public List<ExtendInterfaceSystemStatus> WindowMode_SystemStatusOption { get; set; } = new List<ExtendInterfaceSystemStatus>();
        /// <remarks> 狀態模式 - 作動狀態選單 </remarks>
        public List<ExtendInterfaceSystemStatus> StatusMode_SystemStatusOption { get; set; } = new List<ExtendInterfaceSystemStatus>();
        /// <remarks> 執行元模式啟用狀態 </remarks>
        public SwitchStatus ActiveState { get; set; } = SwitchStatus.Opened;

    }

    /// <summary>
    /// Manual on/off state of one extension interface. IsRemoteMode stays false unless it is set
    /// explicitly.
    /// </summary>
    public class NngExtendInterfaceType
    {
        /// <remarks> 型態 </remarks>
        public ExtendInterfaceType Type { get; set; }
        /// <remarks> 手動操作啟動狀態 </remarks>
        public bool IsOn { get; set; }
        /// <remarks> 是否為遠端模式(馬達型態時才會用到，其他型態都是false) </remarks>
        public bool IsRemoteMode { get; set; } = false;
    }
}
