/*
 * Assembles product details. NngProductInfo holds one host, one controller, and lists of modules
 * and electrical ports. All of these are created non-null, so callers can add to them directly.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngProductInfo
{
    public NngProductHost Host { get; set; } = new NngProductHost();
    public NngProductController Controller { get; set; } = new NngProductController();
    public List<NngProductPM> Modules { get; set; } = new List<NngProductPM>();
    public List<NngProductElectrical> Electricals { get; set; }=new List<NngProductElectrical>();
}

/// <summary>
/// Every host field is a string except Medium, so the dates are kept as text in whatever format the
/// producer writes.
/// </summary>
public class NngProductHost
{
    public string? ProductID { get; set; }
    public string? Name { get; set; }
    public string? FactoryName { get; set;}
    public string? Model { get; set; }
    public string? SN { get; set; }
    public string? Tag { get; set; }
    public PressureMedium Medium { get; set; }
    public string? ControlPressureRange { get; set; }
    public  string? FirmwareVersion { get; set; }
    public string? BoardID { get; set; }
    public string? ManufactureDate { get; set; }
    public string? ExfactoryDate { get; set; }
}
public class NngProductController
{
    public string? SN { get; set;}
    public string? HardWareVersion { get; set; }
    public  string? FirmwareVersion { get; set; }
    public bool VacuumComponent { get; set; }
    public string? PressureRange { get; set; }
}
/// <summary>
/// Each module keeps its type, serial number, version and ranges; a range is just a text and an
/// accuracy.
/// </summary>
public class NngProductPM
{
    public BoardPMType PMType { get; set; }
    public string? SN { get; set; }
    public string? Version { get; set; }
    public List<NngProductPMRange> Ranges { get; set; } = new();
}
public  class NngProductPMRange
{
    public string? RangeText { get; set; }
    public string? Accuracy { get; set; }

}
/// <summary>
/// Each electrical entry is named by its port and carries serial number and version strings.
/// </summary>
public class NngProductElectrical
{
    public string? PortName { get; set; }
    public string? SN { get; set; }
    public string? HardWareVersion { get; set; }
    public string? FirmwareVersion { get; set; }
}
