/*
 * Describes the cloud request and reply messages and their nested records to Google.Protobuf at
 * run time, and gives each message a class whose wire work is handed to MessageCodec. The static
 * constructor of BaseReflection builds a FileDescriptorProto from compact "type Name" strings,
 * serializes it and turns it into a FileDescriptor together with the CLR types, parsers and
 * property names. Each message class looks its descriptor up by position in that file, so the
 * order of the MessageType.Add calls, the order of the Info entries and each MessageTypes[n] index
 * must all agree. Field numbers follow the order of the strings, so reordering or inserting a
 * field changes the wire format.
 */
using pb = global::Google.Protobuf;
using Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
using IXVOTRA.CloudClient;
using System;
using System.Linq;

namespace Base
{
    /// <summary>
    /// Reflection information of the cloud's Base messages: the schema below, field numbers in the
    /// order the fields are listed.
    /// </summary>
    public static class BaseReflection
    {
        /// <summary>
        /// Set once by the static constructor; every message class's Descriptor property indexes
        /// into its MessageTypes.
        /// </summary>
        public static pbr::FileDescriptor Descriptor { get; }

        /// <summary>
        /// Runs before Descriptor is first used. A message may name a type that is added after it,
        /// as MQRequest does with DeviceInfo, because names are resolved when the whole file
        /// descriptor is built, not as each message is added.
        /// </summary>
        static BaseReflection()
        {
            // The package name is what the ".Base." prefix in Message points into; the two must
            // stay the same.
            var file = new pbr::FileDescriptorProto { Name = "Base.proto", Package = "Base", Syntax = "proto3" };
            // Success = 0 is the enum's only value and also its default, so a Success code is
            // never written to the wire.
            file.EnumType.Add(new pbr::EnumDescriptorProto { Name = "MQResultCode", Value = { new pbr::EnumValueDescriptorProto { Name = "Success", Number = 0 } } });
            // Numbered by position: RequestId = 1, Content = 2, DeviceInfo = 3, BindVerifyInfo =
            // 4.
            file.MessageType.Add(Message("MQRequest", "string RequestId", "string Content", "DeviceInfo DeviceInfo", "BindVerifyInfo BindVerifyInfo"));
            // RequestId = 1, Code = 2, VerifyReplyInfo = 3, DeviceBindingInfo = 4; "MQResultCode"
            // is no scalar type name, so Code becomes a reference to .Base.MQResultCode.
            file.MessageType.Add(Message("MQResult", "string RequestId", "MQResultCode Code", "VerifyReplyInfo VerifyReplyInfo", "DeviceBindingInfo DeviceBindingInfo"));
            // The eight DeviceInfo fields are numbered 1 to 8 in this order, ending with HaveGps =
            // 8.
            file.MessageType.Add(Message("DeviceInfo", "string Name", "string Model", "string Properties", "string MainVersion", "string ComponentsVersion",
                "string ManufacturerName", "string BleMac", "bool HaveGps"));
            file.MessageType.Add(Message("VerifyReplyInfo", "bool IsAllowed", "string UserId"));
            file.MessageType.Add(Message("BindVerifyInfo", "string UserId"));
            file.MessageType.Add(Message("DeviceBindingInfo", "string OrgName", "string TenantName"));
            // No dependencies are passed because every referenced type is declared in this file.
            // The enum array and the message infos are positional: the n-th Info must describe the
            // n-th message added above.
            Descriptor = pbr::FileDescriptor.FromGeneratedCode(pb::MessageExtensions.ToByteArray(file), new pbr::FileDescriptor[] { },
                new pbr::GeneratedClrTypeInfo(new[] { typeof(MQResultCode) }, null, new pbr::GeneratedClrTypeInfo[] {
                    Info(typeof(MQRequest), MQRequest.Parser, file.MessageType[0]),
                    Info(typeof(MQResult), MQResult.Parser, file.MessageType[1]),
                    Info(typeof(DeviceInfo), DeviceInfo.Parser, file.MessageType[2]),
                    Info(typeof(VerifyReplyInfo), VerifyReplyInfo.Parser, file.MessageType[3]),
                    Info(typeof(BindVerifyInfo), BindVerifyInfo.Parser, file.MessageType[4]),
                    Info(typeof(DeviceBindingInfo), DeviceBindingInfo.Parser, file.MessageType[5]) }));
        }

        /// <summary>A message of "type Name" fields; a type that is no scalar names a message or enum of this file.</summary>
        private static pbr::DescriptorProto Message(string name, params string[] fields)
        {
            var message = new pbr::DescriptorProto { Name = name };
            // Numbers start at 1 and follow each string's position: for "string OrgName", "string
            // TenantName", OrgName gets 1 and TenantName gets 2.
            for (int i = 0; i < fields.Length; i++)
            {
                // Each string must be a type and a name separated by a single space; without a
                // space typeName[1] is out of range and throws.
                string[] typeName = fields[i].Split(' ');
                // The name is used as given for the proto field and, through Info, for the CLR
                // property, so it must match the property name exactly.
                var field = new pbr::FieldDescriptorProto { Name = typeName[1], Number = i + 1, Label = pbr::FieldDescriptorProto.Types.Label.Optional };
                // Case-insensitive parse against the descriptor's type enum: "string" maps to
                // String and "bool" to Bool, while "DeviceInfo" matches nothing and takes the else
                // branch. There Type stays unset, and the build decides between message and enum
                // when it looks up the name.
                if (Enum.TryParse(typeName[0], true, out pbr::FieldDescriptorProto.Types.Type type))
                    field.Type = type;
                else
                    field.TypeName = ".Base." + typeName[0];
                message.Field.Add(field);
            }
            return message;
        }

        /// <summary>
        /// The proto field names are passed as the CLR property names, and Google.Protobuf finds
        /// the property accessors by these names on the given type. No oneofs or nested types are
        /// declared, hence the null arguments.
        /// </summary>
        private static pbr::GeneratedClrTypeInfo Info(Type type, pb::MessageParser parser, pbr::DescriptorProto message)
            => new pbr::GeneratedClrTypeInfo(type, parser, message.Field.Select(o => o.Name).ToArray(), null, null, null, null);
    }

    /// <summary>
    /// MessageCodec reads enums through Enum.ToObject, so a code other than 0 still arrives, as an
    /// unnamed MQResultCode value.
    /// </summary>
    public enum MQResultCode
    {
        Success = 0,
    }

    public sealed partial class MQRequest : pb::IMessage<MQRequest>
    {
        /// <summary>
        /// Parsing creates an empty instance and fills it through MergeFrom.
        /// </summary>
        public static pb::MessageParser<MQRequest> Parser { get; } = new pb::MessageParser<MQRequest>(() => new MQRequest());
        /// <summary>
        /// Index 0 must match MQRequest's position both in BaseReflection's MessageType list and in
        /// its Info array.
        /// </summary>
        public static pbr::MessageDescriptor Descriptor => BaseReflection.Descriptor.MessageTypes[0];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        /// <summary>
        /// Strings start as "", the proto3 default that MessageCodec leaves off the wire; a null
        /// string is skipped as well.
        /// </summary>
        public string RequestId { get; set; } = "";
        public string Content { get; set; } = "";
        /// <summary>
        /// Nested messages are null until set, and null is not written; reading one replaces any
        /// existing object rather than merging into it.
        /// </summary>
        public DeviceInfo DeviceInfo { get; set; }
        public BindVerifyInfo BindVerifyInfo { get; set; }

        /// <summary>
        /// Reads tags until the input ends, and fields with unknown numbers are skipped.
        /// </summary>
        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        /// <summary>
        /// The merge goes through a byte round trip, so only fields of other that differ from their
        /// defaults overwrite this object's values.
        /// </summary>
        public void MergeFrom(MQRequest other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        /// <summary>
        /// The size is found by serializing into a buffer and measuring it, so it costs as much as
        /// a full write.
        /// </summary>
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        /// <summary>
        /// A deep copy made by parsing this message's serialized bytes into a new instance.
        /// </summary>
        public MQRequest Clone() => MessageCodec.Clone(this);
        /// <summary>
        /// Byte-wise comparison, so a null string and an empty string compare equal.
        /// </summary>
        public bool Equals(MQRequest other) => MessageCodec.Equals(this, other);
    }

    public sealed partial class MQResult : pb::IMessage<MQResult>
    {
        public static pb::MessageParser<MQResult> Parser { get; } = new pb::MessageParser<MQResult>(() => new MQResult());
        public static pbr::MessageDescriptor Descriptor => BaseReflection.Descriptor.MessageTypes[1];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        public string RequestId { get; set; } = "";
        /// <summary>
        /// Success is the default and is left out, so a reply with every field at its default
        /// serializes to zero bytes.
        /// </summary>
        public MQResultCode Code { get; set; }
        public VerifyReplyInfo VerifyReplyInfo { get; set; }
        public DeviceBindingInfo DeviceBindingInfo { get; set; }

        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        public void MergeFrom(MQResult other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        public MQResult Clone() => MessageCodec.Clone(this);
        public bool Equals(MQResult other) => MessageCodec.Equals(this, other);
    }

    public sealed partial class DeviceInfo : pb::IMessage<DeviceInfo>
    {
        public static pb::MessageParser<DeviceInfo> Parser { get; } = new pb::MessageParser<DeviceInfo>(() => new DeviceInfo());
        public static pbr::MessageDescriptor Descriptor => BaseReflection.Descriptor.MessageTypes[2];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        public string Name { get; set; } = "";
        public string Model { get; set; } = "";
        public string Properties { get; set; } = "";
        public string MainVersion { get; set; } = "";
        public string ComponentsVersion { get; set; } = "";
        public string ManufacturerName { get; set; } = "";
        public string BleMac { get; set; } = "";
        /// <summary>
        /// false is not written, so a reader cannot tell false from an absent field.
        /// </summary>
        public bool HaveGps { get; set; }

        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        public void MergeFrom(DeviceInfo other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        public DeviceInfo Clone() => MessageCodec.Clone(this);
        public bool Equals(DeviceInfo other) => MessageCodec.Equals(this, other);
    }

    public sealed partial class VerifyReplyInfo : pb::IMessage<VerifyReplyInfo>
    {
        public static pb::MessageParser<VerifyReplyInfo> Parser { get; } = new pb::MessageParser<VerifyReplyInfo>(() => new VerifyReplyInfo());
        public static pbr::MessageDescriptor Descriptor => BaseReflection.Descriptor.MessageTypes[3];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        /// <summary>
        /// Defaults to false, so a reply that omits the field reads as not allowed.
        /// </summary>
        public bool IsAllowed { get; set; }
        public string UserId { get; set; } = "";

        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        public void MergeFrom(VerifyReplyInfo other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        public VerifyReplyInfo Clone() => MessageCodec.Clone(this);
        public bool Equals(VerifyReplyInfo other) => MessageCodec.Equals(this, other);
    }

    public sealed partial class BindVerifyInfo : pb::IMessage<BindVerifyInfo>
    {
        public static pb::MessageParser<BindVerifyInfo> Parser { get; } = new pb::MessageParser<BindVerifyInfo>(() => new BindVerifyInfo());
        public static pbr::MessageDescriptor Descriptor => BaseReflection.Descriptor.MessageTypes[4];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        /// <summary>
        /// The message's only field. An empty UserId makes BindVerifyInfo serialize to zero bytes,
        /// but when set on an MQRequest it is still written there as an empty length-delimited
        /// entry.
        /// </summary>
        public string UserId { get; set; } = "";

        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        public void MergeFrom(BindVerifyInfo other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        public BindVerifyInfo Clone() => MessageCodec.Clone(this);
        public bool Equals(BindVerifyInfo other) => MessageCodec.Equals(this, other);
    }

    public sealed partial class DeviceBindingInfo : pb::IMessage<DeviceBindingInfo>
    {
        public static pb::MessageParser<DeviceBindingInfo> Parser { get; } = new pb::MessageParser<DeviceBindingInfo>(() => new DeviceBindingInfo());
        public static pbr::MessageDescriptor Descriptor => BaseReflection.Descriptor.MessageTypes[5];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        /// <summary>
        /// OrgName is field 1 and TenantName field 2, in the order BaseReflection lists them.
        /// </summary>
        public string OrgName { get; set; } = "";
        public string TenantName { get; set; } = "";

        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        public void MergeFrom(DeviceBindingInfo other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        public DeviceBindingInfo Clone() => MessageCodec.Clone(this);
        public bool Equals(DeviceBindingInfo other) => MessageCodec.Equals(this, other);
    }
}
