using System.Text;
using Obdalio.Message.NNG.Serialization;

namespace Obdalio.Message.NNG.CommMsg
{
    /// <summary>
    /// A published message. Wire frame: topic (UTF-8) | 0x00 | u8 SerializeType | payload; the 0x00 ends the
    /// topic, so a subscription to "topic\0" (NNG matches prefixes) takes that topic only.
    /// </summary>
    public class NngPubSubCommMsg
    {
        internal NngPubSubCommMsg(string topic, SerializeType serializeType, byte[] data)
        {
            Topic = topic;
            SerializeType = serializeType;
            Data = data;
        }

        internal string Topic { get; }
        internal SerializeType SerializeType { get; }
        internal byte[] Data { get; }

        public T GetNngModel<T>() => NngSerializer.Deserialize<T>(Data);

        /// <summary>
        /// The topic must not contain a 0x00 of its own, because Decode splits at the first zero
        /// byte.
        /// </summary>
        internal static byte[] TopicPrefix(string topic) => Encoding.UTF8.GetBytes(topic + "\0");

        internal byte[] Encode()
        {
            byte[] prefix = TopicPrefix(Topic);
            // Topic bytes, the 0x00, one type byte, then the payload: topic "ab" with 3 payload
            // bytes makes 7 bytes.
            byte[] frame = new byte[prefix.Length + 1 + Data.Length];
            prefix.CopyTo(frame, 0);
            frame[prefix.Length] = (byte)SerializeType;
            Data.CopyTo(frame, prefix.Length + 1);
            return frame;
        }

        internal static NngPubSubCommMsg Decode(byte[] frame)
        {
            // The first zero byte ends the topic.
            int end = Array.IndexOf(frame, (byte)0);
            // A type byte has to follow the separator; an empty payload is allowed.
            if (end < 0 || end + 1 >= frame.Length)
                throw new InvalidDataException("Malformed NNG pub/sub frame");
            // Frame length minus the topic, the separator and the type byte: a 7-byte frame with
            // topic "ab" (end 2) leaves 3.
            byte[] data = new byte[frame.Length - end - 2];
            Array.Copy(frame, end + 2, data, 0, data.Length);
            return new NngPubSubCommMsg(Encoding.UTF8.GetString(frame, 0, end), (SerializeType)frame[end + 1], data);
        }
    }
}
