/*
 * Lists wireless points. Each point has an unsigned signal strength, an SSID, and flags for
 * connecting, saved profile and password required.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngWlanPoints
{
    public List<NngWlanPoint> WlanPoints { get; set; } = new List<NngWlanPoint>();
}

public class NngWlanPoint
{
    public uint SignalStrength { get; set; }

    public string? Ssid { get; set; }

    public bool IsConnecting { get; set; }

    public bool HasProfile { get; set; }

    public bool IsPasswordRequired { get; set; }
}
