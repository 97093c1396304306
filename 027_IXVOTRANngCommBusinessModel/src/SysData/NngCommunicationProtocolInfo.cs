namespace IXVOTRA.NngComm.BusinessModel.SysData;
/// <summary>
/// The selected remote instruction set and the plug-in DLL that implements it (empty for the
/// built-in SCPI).
/// </summary>
public class NngCommunicationProtocolInfo
{
    public string Name { get; set; }
    public string dllPath { get; set; }
}
