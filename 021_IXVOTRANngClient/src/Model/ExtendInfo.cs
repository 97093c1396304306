using IXVOTRA.Common.Enum;
using Obdalio.Core.Switch;

namespace IXVOTRA.NngClient.Model;

/// <summary>
/// One auxiliary reading (statistics, real-time or electrical). The Switch* members are used only
/// by switch entries, the Exectrical* and Current* members only by electrical entries.
/// </summary>
public class ExtendInfo
{
    public ExtendInfoType Type { get; set; }
    public double Value { get; set; }
    public string ValueText { get; set; }
    public string UnitText { get; set; }
    public bool IsChecked { get; set; }
    public bool IsDefultChecked { get; set; }
    public bool IsAlarm { get; set; }
    public bool IsOn { get; set; }
    public bool VisibleIcon { get; set; }
    public PressureSourceState PressureSourceState { get; set; }

    public string SwitchOpenValueText { get; set; }
    public int SwitchOpenValueDecimals { get; set; }
    public string SwitchCloseValueText { get; set; }
    public int SwitchCloseValueDecimals { get; set; }
    public SwitchingValueType SwitchingValueType { get; set; }
    public double SwitchActionValue { get; set; }
    public SwitchStatus SwitchStatus { get; set; }

    public int ExectricalDecimals { get; set; }
    public List<ExectricalItem> ExectricalItems { get; set; } = new List<ExectricalItem>();
    public ElectricalCategory CurrentCategory { get; set; }
    public string CurrentRangeText { get; set; }
    public string ElectricalUsbDeviceID { get; set; }
}
