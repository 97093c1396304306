/*
 * Holds the settings for one extend-interface output: its active-state type, its output mode with
 * a list of selectable modes, and a manual and a CPS active state, each beside its own enable
 * flag.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core.Switch;

namespace IXVOTRA.NngComm.BusinessModel.ExtensionInterface;
public class NngExtendInterfaceCPSOption
{
    public ExtendInterfaceType Type { get; set; } = ExtendInterfaceType.HighActiveState;
    public ExtendInterfaceOutputMode OutputMode { get; set; } = ExtendInterfaceOutputMode.OpenDrain;
    /// <summary>
    /// Starts empty, while OutputMode already defaults to OpenDrain.
    /// </summary>
    public List<ExtendInterfaceOutputMode> OutputModeList { get; set; } = new List<ExtendInterfaceOutputMode>();
    public bool ManualActiveStateEnable { get; set; }
    public SwitchStatus ManualActiveState { get; set; } = SwitchStatus.Opened;
    public bool CPSActiveStateEnable { get; set; }
    public SwitchStatus CPSActiveState { get; set; } = SwitchStatus.Opened;
    public bool CPSAutoCheckEnable { get; set; } = false;
}
