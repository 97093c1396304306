/*
 * Groups diagnosis events with the warning window behaviour, which defaults to manual close and a
 * 5 second delay.
 */
using IXVOTRA.Common.Enum;
using System.Collections.Generic;

namespace IXVOTRA.NngComm.BusinessModel.SysData;
public class NngDiagnosisCollections
{
    public WarningWindowStrategy WarningWindowStrategy { get; set; } = WarningWindowStrategy.ManualClose;
    public int DelayCloseWarningSecond { get; set; } = 5;
    public List<NngDiagnosis> DiagnosisList = new();
}
