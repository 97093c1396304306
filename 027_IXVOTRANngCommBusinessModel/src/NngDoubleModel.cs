/*
 * Wraps one double so it can be passed as a message object.
 */
namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngDoubleModel
    {
        public double DoubleValue { get; set; }
        public NngDoubleModel() { }
        public NngDoubleModel(double value) { DoubleValue = value; }
    }
}
