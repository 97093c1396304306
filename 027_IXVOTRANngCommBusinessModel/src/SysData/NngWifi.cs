/*
 * Reports the wireless state: the interface GUID, power and connection flags, the SSID, an
 * unsigned signal strength and optional adapter details.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngWifi
{
    public string? WlanInterfaceGuid { get; set; }
    public bool WlanIsTurnOn { get; set; }
    public bool IsConnected { get; set; }
    public string? ConnectedSsid { get; set; }
    public uint SignalStrength { get; set; }
    public NngEthernet? Ethernet{ get; set; }


}
