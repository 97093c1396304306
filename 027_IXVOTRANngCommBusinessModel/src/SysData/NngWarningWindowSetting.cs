/*
 * Holds a warning window strategy and a delay in seconds, without the defaults
 * NngDiagnosisCollections sets.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.SysData;
public class NngWarningWindowSetting
{
    public WarningWindowStrategy WarningWindowStrategy { get; set; }
    public int DelayCloseWarningSecond { get; set; }
}
