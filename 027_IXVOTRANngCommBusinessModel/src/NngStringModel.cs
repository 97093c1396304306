/*
 * Wraps one string so it can be passed as a message object.
 */
namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngStringModel
    {
        public string StringValue { get; set; }
        public NngStringModel() { }
        public NngStringModel(string value) { StringValue = value; }
    }
}
