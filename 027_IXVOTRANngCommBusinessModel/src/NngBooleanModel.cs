/*
 * Wraps one bool so it can be passed as a message object.
 */
namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngBooleanModel
    {
        public bool BooleanValue { get; set; }
        public NngBooleanModel() { }
        public NngBooleanModel(bool value) { BooleanValue = value; }
    }
}
