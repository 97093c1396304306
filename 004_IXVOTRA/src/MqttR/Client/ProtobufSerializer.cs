/*
 * Converts objects to and from protobuf-net bytes in two forms: a single message, or a sequence of
 * length-prefixed messages whose field numbers record their position.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;
using ProtoBuf;

namespace IXVOTRA.MqttR.Client
{
    public class ProtobufSerializer : ISerializer
    {
        public byte[] Serialize(params object[] elements)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                for (int i = 0; i < elements.Length; i++)
                {
                    // Each element is tagged with its 1-based position, so three elements get
                    // field numbers 1, 2 and 3, each preceded by a varint length.
                    Serializer.NonGeneric.SerializeWithLengthPrefix(ms, elements[i], PrefixStyle.Base128, i + 1);
                }
                byte[] arr = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, arr.Length);
                return arr;
            }
        }

        public byte[] Serialize<T>(T instance)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize<T>(ms, instance);
                byte[] arr = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, arr.Length);
                return arr;
            }
        }

        public T Deserialize<T>(byte[] bytes)
        {
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                T t = ProtoBuf.Serializer.Deserialize<T>(ms);
                return t;
            }
        }

        public object[] Deserialize(byte[] bytes, System.Type[] elementTypes)
        {
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                var len = elementTypes.Length;
                var objs = new object[len];
                for (var i = 0; i < len; i++)
                {
                    // The resolver maps a field number back to a type by position, for example
                    // field 2 to elementTypes[1], so types must be given in the order Serialize
                    // used. If the stream ends early, the remaining slots stay null.
                    Serializer.NonGeneric.TryDeserializeWithLengthPrefix(ms, PrefixStyle.Base128,
                        field => elementTypes[field - 1], out objs[i]);
                }

                return objs;
            }
        }
    }
}
