/*
 * Holds an open flag and a list of byte test values.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;
public class NngDiagnosisTest
{
    public bool IsOpen { get; set; }
    public List<byte> TestValues { get; set; } = new List<byte>();
}
