namespace Obdalio.Protocols.Ascii
{
    /// <summary>How long a dispatcher waits for the module's reply.</summary>
    public class AsciiPolicy
    {
        public int TimeoutMilliseconds { get; private set; }

        public AsciiPolicy(int timeoutMilliseconds)
        {
            TimeoutMilliseconds = timeoutMilliseconds;
        }
    }
}
