/*
 * Describes an inserted disk by its root paths, drive type and device id; NngUDisksDelete carries
 * only the device id.
 */
using System.Collections.Specialized;
using System.IO;

namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngUDisksInserted
{
    public StringCollection? DiskRoot { get; set; }
    public DriveType DriveType { get; set; }
    public string? PNPDeviceID { get; set; }
}
public class NngUDisksDelete
{
    public string? PNPDeviceID { get; set; }
}
