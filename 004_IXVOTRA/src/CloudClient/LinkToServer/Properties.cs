/*
 * Declares protobuf-net contracts for a device-add reply and for one user's follow entry. It also
 * declares a plain Key/Range pair in the outer CloudClient namespace.
 */
using ProtoBuf;

namespace IXVOTRA.CloudClient.LinkToServer
{
    [ProtoContract]
    public class QRCodeAddDeviceResponseModel
    {
        [ProtoMember(1)]
        public string UserAccount { get; set; }
        [ProtoMember(2)]
        public bool IsAllowed { get; set; }
        [ProtoMember(3)]
        public string SourceID { get; set; }
        [ProtoMember(4)]
        public string RequestID { get; set; }
    }

    [ProtoContract]
    public class DeviceFollowedInfo
    {
        [ProtoMember(1)]
        public string UserName { get; set; }
        [ProtoMember(2)]
        public string Email { get; set; }
        [ProtoMember(3)]
        public bool Follow { get; set; }
        [ProtoMember(4)]
        public string UserID { get; set; }
    }
}

namespace IXVOTRA.CloudClient
{
    /// <summary>
    /// Unlike the other types here, this class has no ProtoContract attribute, so protobuf-net
    /// cannot serialize it from attribute mapping alone.
    /// </summary>
    public class Properties
    {
        /// <summary>
        /// 属性key
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 属性range
        /// </summary>
        public string Range { get; set; }
    }
}
