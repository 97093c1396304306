/*
 * Holds the filter settings for one range: an enabled flag that defaults to false, a filter type,
 * a first-order factor and a filter time.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.Module;

public class NngFilter
{
    public bool Enabled { get; set; } = false;
    public string? RangeId { get; set; }
    public NngFilterType FilterType { get; set; }
    public double FirstOrderFilterFactor { get; set; }
    public int FilterTime { get; set; }
}
