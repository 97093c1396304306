/*
 * Wraps one int so it can be passed as a message object.
 */
namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngIntgerModel
    {
        public int IntgerValue { get; set; }
        public NngIntgerModel() { }
        public NngIntgerModel(int value) { IntgerValue = value; }
    }
}
