using System.Text;
using Newtonsoft.Json;

namespace Obdalio.Message.NNG.Serialization
{
    /// <summary>
    /// JSON by member name; a model whose runtime type differs from the declared one carries its type name,
    /// so subclasses (e.g. RemoteConfigBase's) arrive as what they are. Null travels as an empty payload.
    /// </summary>
    internal static class NngSerializer
    {
        private static readonly JsonSerializerSettings Settings = new() { TypeNameHandling = TypeNameHandling.Auto };
        private static readonly JsonSerializerSettings ByName = new() { MetadataPropertyHandling = MetadataPropertyHandling.Ignore };

        internal static byte[] Serialize(object model, Type declaredType)
        {
            if (model == null)
                return Array.Empty<byte>();
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(model, declaredType, Settings));
        }

        internal static T Deserialize<T>(byte[] data)
        {
            if (data == null || data.Length == 0)
                return default;
            string json = Encoding.UTF8.GetString(data);
            try
            {
                return JsonConvert.DeserializeObject<T>(json, Settings);
            }
            catch (JsonSerializationException)
            {
                // A carried type name that is not a T (or not loaded here) is dropped; members still match by name.
                return JsonConvert.DeserializeObject<T>(json, ByName);
            }
        }
    }
}
