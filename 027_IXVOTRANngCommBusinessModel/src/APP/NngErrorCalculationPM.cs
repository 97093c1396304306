/*
 * Groups error-calculation ranges under one sensor type and pressure type; the range list starts
 * empty, not null.
 */
using IXVOTRA.Common.Enum;
using System.Collections.Generic;
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.APP
{
    public class NngErrorCalculationPM
    {
        public BoardPMType BoardPMType { get; set; }

        public PressureType PType { get; set; }

        public List<NngErrorCalculationPMRange> Ranges { get; set; } = new List<NngErrorCalculationPMRange>();
    }
}
