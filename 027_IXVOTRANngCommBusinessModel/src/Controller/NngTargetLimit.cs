/*
 * Carries target limits: an Enabled flag, an Lrv/Urv pair and a LowerLimit/UpperLimit pair, each
 * value with its own text, plus a unit and pressure type.
 */
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngTargetLimit
    {
        public bool Enabled { get; set; }

        public double Lrv { get; set; }

        /// <summary>
        /// Text kept beside Lrv; nothing here formats one from the other, and it starts null.
        /// </summary>
        public string LrvText { get; set; }

        public double Urv { get; set; }

        public string UrvText { get; set; }

        public int UnitId { get; set; }

        public string UnitText { get; set; }

        public PressureType PType { get; set; }

        public double LowerLimit { get; set; }

        public string LowerLimitText { get; set; }

        public double UpperLimit { get; set; }

        public string UpperLimitText { get; set; }

    }
}
