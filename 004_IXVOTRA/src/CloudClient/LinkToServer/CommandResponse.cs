/*
 * Protobuf contract that pairs a client ID string with a raw byte payload, as fields 1 and 2.
 */
using ProtoBuf;

namespace IXVOTRA.CloudClient.LinkToServer
{
    [ProtoContract]
    public class CommandResponse
    {
        [ProtoMember(1)]
        public string ClientID { get; set; }

        [ProtoMember(2)]
        public byte[] Message { get; set; }

    }
}
