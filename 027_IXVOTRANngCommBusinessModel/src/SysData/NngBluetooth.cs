/*
 * Plain data object for the Bluetooth adapter: whether it is on and online, its name and MAC, and
 * the devices connected to it.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;
public class NngBluetooth
{
    public bool IsOnline { get; set; }
    public bool IsTurnON { get; set; }
    public string Name { get; set; }
    public string MAC { get; set; }
    public bool IsConnected { get; set; }
    /// <summary>
    /// Starts as an empty list, not null, so it can be enumerated without a null check.
    /// </summary>
    public List<ConnectedDevice> ConnectedDevices { get; set; } = new List<ConnectedDevice>();
    public record ConnectedDevice(string MacAddress, string Name);
}
