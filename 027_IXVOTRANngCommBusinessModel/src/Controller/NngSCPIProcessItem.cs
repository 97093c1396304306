/*
 * Pairs a calibration role with a process item, both plain settable properties.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngSCPIProcessItem
    {
        public NngCalibrationRole Role { get; set; }

        public ProcessItem Item { get; set; }


    }
}
