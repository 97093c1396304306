namespace Obdalio.Message.NNG.Serialization
{
    /// <summary>
    /// Travels in every message; all values are written by the same contract-less serializer (NngSerializer).
    /// </summary>
    public enum SerializeType : byte
    {
        Default,
        Binary,
        MessagePack,
        BinarySerializer,
        Ixvotra,
        NervOs,
    }
}
