/*
 * Wraps a list of NngErrorCalculationPM entries, created empty with the object.
 */
using System.Collections.Generic;

namespace IXVOTRA.NngComm.BusinessModel.APP
{
    public class NngErrorCalculationPMCollections
    {
        public List<NngErrorCalculationPM> PMs { get; set; } = new List<NngErrorCalculationPM>();
    }
}
