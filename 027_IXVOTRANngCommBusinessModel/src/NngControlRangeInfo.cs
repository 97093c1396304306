using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel
{
    /// <summary>
    /// The controlling modules with their ranges, the range selection mode and the range now
    /// controlled (its logical id).
    /// </summary>
    public class NngControlRangeInfo
    {
        public RangeSelectionMode Mode { get; set; }
        public List<NngControlPM> Modules { get; set; } = new List<NngControlPM>();
        public int SelectedControlRangeIndex { get; set; }
    }

    public class NngControlPM
    {
        public BoardPMType BoardPMType { get; set; }
        /// <summary>
        /// Unit of the module's channel, used while the range is chosen automatically.
        /// </summary>
        public int AutoRangePUnitId { get; set; }
        public string AutoRangePUnitText { get; set; }
        public List<NngControlPMRange> Ranges { get; set; } = new List<NngControlPMRange>();
    }

    public class NngControlPMRange
    {
        public string RangeId { get; set; }
        public string RangeText { get; set; }
        public string RangeTextWithoutUnit { get; set; }
        public string UnitText { get; set; }
        public int RangeIndex { get; set; }
        public string RangeIndexName { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Logical id of the range, compared with NngControlRangeInfo.SelectedControlRangeIndex.
        /// </summary>
        public int ControlRangeIndex { get; set; }
        public double URV { get; set; }
        public double LRV { get; set; }
    }
}
