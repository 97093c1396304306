/*
 * Wraps one byte array so it can be passed as a message object.
 */
namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngByteArrayModel
    {
        public byte[] ByteValue { get; set; }
        public NngByteArrayModel() { }
        public NngByteArrayModel(byte[] value) { ByteValue = value; }
    }
}
