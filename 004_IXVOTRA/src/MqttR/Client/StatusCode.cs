namespace IXVOTRA.MqttR.Client
{
    /// <summary>The status number a topic carries at its fourth level.</summary>
    public enum StatusCode
    {
        None = 0
    }
}
