/*
 * Selects auto range, or a range by its logical id, for a module; the index defaults to 0.
 */
namespace IXVOTRA.NngComm.BusinessModel.Module;
public class NngModuleRangePara
{
    public int ModuleIndex { get; set; } = 0;
    public bool IsAutoRange { get; set; }
    public int SelectRangeLogicalId { get; set; }
}
