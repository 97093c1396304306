/*
 * Describes the device as a protobuf contract of ten string fields. The ProtoMember numbers are
 * the wire tags the receiver decodes by, so they must stay fixed when a property is renamed or
 * moved.
 */
using ProtoBuf;

namespace ProtoData
{
    /// <summary>
    /// 设备信息: sent as protobuf (base64) to a remote client.
    /// </summary>
    [ProtoContract]
    public class DeviceInfo
    {
        [ProtoMember(1)]
        public string main_version { get; set; }
        [ProtoMember(2)]
        public string serial_number { get; set; }
        [ProtoMember(3)]
        public string name { get; set; }
        [ProtoMember(4)]
        public string model { get; set; }
        [ProtoMember(5)]
        public string id { get; set; }
        [ProtoMember(6)]
        public string manufacturer { get; set; }
        /// <summary>
        /// The manufacture date travels as plain text, not as a date type, so its format is
        /// whatever the sender writes.
        /// </summary>
        [ProtoMember(7)]
        public string date_of_manufacture_string { get; set; }
        [ProtoMember(8)]
        public string range { get; set; }
        [ProtoMember(9)]
        public string component_version { get; set; }
        [ProtoMember(10)]
        public string product_key { get; set; }
    }
}
