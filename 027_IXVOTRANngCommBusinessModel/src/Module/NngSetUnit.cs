/*
 * Sets a unit, by integer id, for the range named by RangeId.
 */
namespace IXVOTRA.NngComm.BusinessModel.Module
{
    public class NngSetUnit
    {
        public string? RangeId { get; set; }
        public int UnitId { get; set; }
    }
}
