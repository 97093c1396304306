/*
 * Holds the result of a range lookup: a success flag, lower and upper values as numbers and text,
 * range text with and without the unit, digit counts, and the unit as an id and two texts.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngControllerRange
    {
        public bool IsSuccess { get; set; }
        public double LRV { get; set; }
        public string LRVText { get; set; }
        public double URV { get; set; }
        public string URVText { get; set; }
        public string RangeText { get; set; }
        public string RangeTextWithoutUnit { get; set; }
        public int Digitals { get; set; }
        public int Decimals { get; set; }
        public int UnitId { get; set; }
        public string UnitText { get; set; }
        public string UnitCommunicationText { get; set; }
    }
}
