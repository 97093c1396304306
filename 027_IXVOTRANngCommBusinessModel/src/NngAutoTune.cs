using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngAutoTune
    {
        public NngCalibrationRole Role { get; set; }
        /// <summary>
        /// Date of the last auto tuning; null when none is known.
        /// </summary>
        public DateTime? Date { get; set; }
    }
}
