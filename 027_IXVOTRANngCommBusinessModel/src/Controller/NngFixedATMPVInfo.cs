/*
 * A fixed atmospheric value with its unit id and texts. The lower and upper bounds default to 60
 * and 120, and the text fields default to empty.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngFixedATMPVInfo
    {
        public double FixedATMPV { get; set; }
        public int UnitId { get; set; }
        public string FixedATMPVText { get; set; } = string.Empty;
        public double FixedATMPV_Lower { get; set; } = 60d;
        public double FixedATMPV_Upper { get; set; } = 120d;
        public string UnitText { get; set; } = string.Empty;
    }
}
