/*
 * Plain pair of a key string and a value string, both settable.
 */
namespace IXVOTRA.NngClient.Model;

public class KeyValue
{
    public KeyValue(string key, string value)
    {
        Key = key;
        Value = value;
    }

    public string Key { get; set; }
    public string Value { get; set; }
}
