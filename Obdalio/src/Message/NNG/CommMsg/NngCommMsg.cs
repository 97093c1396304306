using System.Text;
using Obdalio.Message.NNG.Serialization;

namespace Obdalio.Message.NNG.CommMsg
{
    /// <summary>
    /// A request or reply: method name, serializer tag, status (IsOK, Msg) and the serialized model.
    /// Wire frame: u8 SerializeType | bool IsOK | string method | string Msg | payload (strings length-prefixed UTF-8).
    /// </summary>
    public class NngCommMsg
    {
        public NngCommMsg(SerializeType serializeType, string methodName, byte[] data)
        {
            SerializeType = serializeType;
            MethodName = methodName ?? string.Empty;
            Data = data ?? Array.Empty<byte>();
        }

        internal SerializeType SerializeType { get; }
        internal string MethodName { get; }
        internal byte[] Data { get; }

        public bool IsOK { get; set; } = true;
        public string Msg { get; set; } = string.Empty;

        /// <summary>
        /// Decodes the payload as T (default for an empty payload); may be called again with another T.
        /// </summary>
        public T GetNngModel<T>() => NngSerializer.Deserialize<T>(Data);

        internal byte[] Encode()
        {
            using var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write((byte)SerializeType);
                writer.Write(IsOK);
                writer.Write(MethodName);
                writer.Write(Msg ?? string.Empty);
                writer.Write(Data);
            }
            return stream.ToArray();
        }

        internal static NngCommMsg Decode(byte[] frame)
        {
            using var reader = new BinaryReader(new MemoryStream(frame), Encoding.UTF8);
            var serializeType = (SerializeType)reader.ReadByte();
            bool isOK = reader.ReadBoolean();
            string methodName = reader.ReadString();
            string msg = reader.ReadString();
            byte[] data = reader.ReadBytes(frame.Length - (int)reader.BaseStream.Position);
            return new NngCommMsg(serializeType, methodName, data) { IsOK = isOK, Msg = msg };
        }
    }
}
