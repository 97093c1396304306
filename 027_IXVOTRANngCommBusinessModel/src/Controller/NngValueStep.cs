/*
 * Wraps one step text, which stays null until it is set.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngValueStep
    {
        public string ValueStepText { get; set; }
    }
}
