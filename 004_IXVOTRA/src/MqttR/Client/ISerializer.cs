/*
 * Turns single objects or argument arrays into bytes and back, arrays needing their element types.
 */
namespace IXVOTRA.MqttR.Client
{
    public interface ISerializer
    {
        byte[] Serialize(params object[] elements);
        byte[] Serialize<T>(T instance);
        T Deserialize<T>(byte[] bytes);
        object[] Deserialize(byte[] bytes, System.Type[] elementTypes);
    }
}
