/*
 * Pairs a reference unit with a list of units; both start null.
 */
using System.Collections.Generic;

namespace IXVOTRA.NngComm.BusinessModel.APP
{
    public class NngPressureUnitConvert
    {
        public NngConvertPUnitInfo RefUnit { get; set; }

        public List<NngConvertPUnitInfo> Units { get; set; }
    }
}
