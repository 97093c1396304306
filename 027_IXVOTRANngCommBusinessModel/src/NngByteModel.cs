/*
 * Wraps one byte so it can be passed as a message object.
 */
namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngByteModel
    {
        public byte ByteValue { get; set; }
        public NngByteModel() { }
        public NngByteModel(byte value) { ByteValue = value; }
    }
}
