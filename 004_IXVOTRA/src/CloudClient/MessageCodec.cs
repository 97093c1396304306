/*
 * Serializes and parses any message class with a known descriptor, using reflection in place of
 * per-field code. WriteTo walks the fields in number order and writes each non-default value with
 * the tag for its type; MergeFrom reads tags back and sets or appends values through the same
 * accessors. CalculateSize, Clone and Equals are all built on these two. Only double, bool, int32,
 * enum and string are handled as scalars, and every other field type takes the message branch.
 */
using Google.Protobuf;
using Google.Protobuf.Reflection;
using System;
using System.Collections;
using System.IO;

namespace IXVOTRA.CloudClient
{
    /// <summary>
    /// The wire format of the Base and Lorrizo messages, read from their descriptors: each field's
    /// number and type, and its property through Google.Protobuf's accessor. Proto3: fields holding
    /// their default value are not written.
    /// </summary>
    internal static class MessageCodec
    {
        public static void WriteTo(IMessage message, CodedOutputStream output)
        {
            // Ascending field number gives one fixed byte order, which Equals relies on.
            foreach (FieldDescriptor field in message.Descriptor.Fields.InFieldNumberOrder())
            {
                object value = field.Accessor.GetValue(message);
                // A repeated field writes one tag per element; a singular value is wrapped in a
                // one-element array so that both go through the same loop.
                foreach (object item in field.IsRepeated ? (IList)value : new[] { value })
                {
                    // Skips null and any non-message value equal to its type's default: "" for
                    // strings, and for value types a new instance, that is 0, 0.0, false or the
                    // enum's zero. Messages are written even when empty.
                    if (item == null || !(item is IMessage) && item.Equals(item is string ? "" : Activator.CreateInstance(item.GetType())))
                        continue;
                    switch (field.FieldType)
                    {
                        case FieldType.Double:
                            // A double always takes eight bytes, hence Fixed64.
                            output.WriteTag(field.FieldNumber, WireFormat.WireType.Fixed64);
                            output.WriteDouble((double)item);
                            break;
                        case FieldType.Bool:
                        case FieldType.Int32:
                        case FieldType.Enum:
                            // Bool, int32 and enum share varint encoding; a negative value such as
                            // -1 is sign-extended and takes ten bytes.
                            output.WriteTag(field.FieldNumber, WireFormat.WireType.Varint);
                            output.WriteInt32(Convert.ToInt32(item));
                            break;
                        case FieldType.String:
                            output.WriteTag(field.FieldNumber, WireFormat.WireType.LengthDelimited);
                            output.WriteString((string)item);
                            break;
                        default:
                            // WriteMessage prefixes the length, which is what ReadBytes in
                            // MergeFrom's message branch expects.
                            output.WriteTag(field.FieldNumber, WireFormat.WireType.LengthDelimited);
                            output.WriteMessage((IMessage)item);
                            break;
                    }
                }
            }
        }

        public static void MergeFrom(IMessage message, CodedInputStream input)
        {
            uint tag;
            // ReadTag returns 0 at the end of the input, which ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                FieldDescriptor field = message.Descriptor.FindFieldByNumber(WireFormat.GetTagFieldNumber(tag));
                // An unknown field number is skipped, not rejected, so input with extra fields
                // still parses and those extras are dropped.
                if (field == null)
                {
                    input.SkipLastField();
                    continue;
                }
                object value;
                switch (field.FieldType)
                {
                    case FieldType.Double: value = input.ReadDouble(); break;
                    case FieldType.Bool: value = input.ReadBool(); break;
                    case FieldType.Int32: value = input.ReadInt32(); break;
                    // Enum.ToObject accepts any integer, so numbers without a named member are
                    // kept.
                    case FieldType.Enum: value = Enum.ToObject(field.EnumType.ClrType, input.ReadEnum()); break;
                    case FieldType.String: value = input.ReadString(); break;
                    // Reads the length-prefixed bytes and parses them with the parser of the
                    // field's own message type.
                    default: value = field.MessageType.Parser.ParseFrom(input.ReadBytes()); break;
                }
                // Repeated fields append to the existing list. Singular fields, nested messages
                // included, are overwritten, so when one number appears twice the last value wins.
                if (field.IsRepeated)
                    ((IList)field.Accessor.GetValue(message)).Add(value);
                else
                    field.Accessor.SetValue(message, value);
            }
        }

        public static int CalculateSize(IMessage message)
        {
            // Flush must come before Length is read, or bytes still buffered in the
            // CodedOutputStream would not be counted.
            var stream = new MemoryStream();
            var output = new CodedOutputStream(stream);
            WriteTo(message, output);
            output.Flush();
            return (int)stream.Length;
        }

        public static T Clone<T>(T message) where T : IMessage<T>, new()
        {
            // The new instance is filled by its typed MergeFrom, which copies the source through
            // its bytes.
            var copy = new T();
            copy.MergeFrom(message);
            return copy;
        }

        /// <summary>
        /// A null other gives false. Because a null message field is skipped but an empty one is
        /// written, those two differ, while a null string and "" do not.
        /// </summary>
        public static bool Equals(IMessage message, IMessage other) => other != null && message.ToByteString().Equals(other.ToByteString());
    }
}
