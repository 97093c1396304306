using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngClient.Model;

/// <summary>
/// Extension interface outputs decoded from the status byte, with the output mode of each one.
/// </summary>
public class ExtendInterfaceStatus
{
    public bool Vent { get; set; }
    public bool DRV1 { get; set; }
    public bool DRV2 { get; set; }
    public bool DO1 { get; set; }
    public bool DO2 { get; set; }
    public bool DO3 { get; set; }
    public bool DC24V { get; set; }
    public bool Switch { get; set; }

    public ExtendInterfaceOutputMode VentMode { get; set; }
    public ExtendInterfaceOutputMode DRV1Mode { get; set; }
    public ExtendInterfaceOutputMode DRV2Mode { get; set; }
    public ExtendInterfaceOutputMode DO1Mode { get; set; }
    public ExtendInterfaceOutputMode DO2Mode { get; set; }
    public ExtendInterfaceOutputMode DO3Mode { get; set; }
}
