/*
 * Pairs a step value with the pressure unit id it is in.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngValueModeStepValue
    {

        public double StepValue { get; set; }

        public int PressureUnitId { get; set; }
    }
}
