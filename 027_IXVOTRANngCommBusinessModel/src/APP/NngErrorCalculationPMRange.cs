/*
 * Describes one range for error calculation: bounds, span, unit, decimals and accuracy as text and
 * number; nothing here derives Span from LRV and URV.
 */
namespace IXVOTRA.NngComm.BusinessModel.APP
{
    public class NngErrorCalculationPMRange
    {
        public string RangeText { get; set; } = string.Empty;

        public double LRV { get; set; }

        public double URV { get; set; }

        public double Span { get; set; }

        public int UnitId { get; set; }

        public int Decimals { get; set; }

        public string AccuracyText { get; set; } = string.Empty;

        public double AccuracyValue { get; set; }
    }
}
