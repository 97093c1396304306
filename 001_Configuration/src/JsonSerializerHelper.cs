/*
 * Converts objects to and from JSON text with Newtonsoft.Json, and the byte-array overloads add
 * UTF-8 encoding and decoding. The typed Deserialize overloads return default(TEntity) for a null
 * input without calling the parser. The untyped one passes the string straight through and yields
 * whatever object Json.NET builds, such as a JObject for an object literal.
 */
using Newtonsoft.Json;
using System.Text;

namespace Configuration
{
    public class JsonSerializerHelper
    {
        public static byte[] Serialize(object item)
        {
            string jsonString = JsonConvert.SerializeObject(item);
            return Encoding.UTF8.GetBytes(jsonString);
        }

        public static string SerializeToString(object item)
        {
            return JsonConvert.SerializeObject(item);
        }

        public static TEntity Deserialize<TEntity>(byte[] value)
        {
            if (value == null)
            {
                return default(TEntity);
            }
            var jsonString = Encoding.UTF8.GetString(value);
            return JsonConvert.DeserializeObject<TEntity>(jsonString);
        }

        public static TEntity Deserialize<TEntity>(string jsonString)
        {
            if (jsonString == null)
            {
                return default(TEntity);
            }
            return JsonConvert.DeserializeObject<TEntity>(jsonString);
        }

        public static object Deserialize(string jsonString)
        {
            return JsonConvert.DeserializeObject(jsonString);
        }
    }
}
