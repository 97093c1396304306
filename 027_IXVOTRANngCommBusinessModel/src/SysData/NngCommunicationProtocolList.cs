/*
 * Lists protocols, each with a name, an enable flag and a config flag, plus the selected protocol
 * as a string.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;
public class NngCommunicationProtocolList
{
    public string? Selected { get; set; }
    public List<ProtocolInfo> ProtocolList { get; set; } = new List<ProtocolInfo>();
    public record ProtocolInfo(string Name, bool enable, bool isSupportConfig);

}
