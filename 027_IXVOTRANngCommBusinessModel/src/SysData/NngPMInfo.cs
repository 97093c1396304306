/*
 * Lists pressure modules, each with a type, online flag, serial number, version and ranges; each
 * range is only a range text and an accuracy string.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngPMCollection
{
    public List<NngPMInfo> PModules { get; set; } = new List<NngPMInfo>();
}
public class NngPMInfo
{
    public BoardPMType PMType { get; set; }
    public bool IsOnline { get; set; }
    public string? SN { get; set; }
    public string? Version { get; set; }
    public List<NngPMRangeInfo> Ranges { get; set; } = new List<NngPMRangeInfo>();
}
public class NngPMRangeInfo
{
    public string? RangeText { get; set; }
    public string? Accuracy { get; set; }
}
