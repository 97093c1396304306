/*
 * Describes one diagnosis event: its code, trigger type, parameter strings, special flag, level
 * and time. An unset time is DateTime.MinValue.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Diagnosis;

namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngDiagnosis
{
    public int ExceptionCode { get; set; }
    public TriggerType ExceptionTriggerType { get; set; }
    public List<string> ExceptionParams { get; set; } = new List<string>();
    public bool ExceptionSpecialFlag { get; set; } = false;
    public ExceptionLevel Level { get; set; }
    public DateTime ExceptionDateTime { get; set; }
}
