/*
 * Carries switch-test parameters: state and mode bytes plus a lower and upper pressure.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngSwitchTestPara
    {
        public byte State { get; set; }

        public byte Mode { get; set; }

        public double PressureLower { get; set; }

        public double PressureUpper { get; set; }


    }
}
