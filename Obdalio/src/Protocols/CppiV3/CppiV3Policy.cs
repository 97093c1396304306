namespace Obdalio.Protocols.CppiV3
{
    /// <summary>How long a dispatcher waits for the reply to one telegram.</summary>
    public class CppiV3Policy
    {
        public int TimeoutMilliseconds { get; private set; }

        public CppiV3Policy(int timeoutMilliseconds)
        {
            TimeoutMilliseconds = timeoutMilliseconds;
        }
    }
}
