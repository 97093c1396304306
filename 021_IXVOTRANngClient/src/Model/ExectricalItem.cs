using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngClient.Model;

/// <summary>
/// One measuring function an electrical module offers.
/// </summary>
public class ExectricalItem
{
    public ElectricalCategory Category { get; set; }
    public string RangeText { get; set; }
    public string Title { get; set; }
}
