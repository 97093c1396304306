/*
 * Bundles a pressure unit id, a pressure type, a range selection mode and a selected range logical
 * id as plain settable properties.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngControllerParameters
    {
        public int PUnitId { get; set; }
        public PressureType PressureType { get; set; }
        public RangeSelectionMode RangeSelectionMode { get; set; }
        public int SelectedRangeLogicalId { get; set; }
    }
}
