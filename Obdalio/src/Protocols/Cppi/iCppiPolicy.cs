namespace Obdalio.Protocols.Cppi
{
    /// <summary>How long a dispatcher waits for the reply to one telegram.</summary>
    public class iCppiPolicy
    {
        public int TimeoutMilliseconds { get; private set; }

        public iCppiPolicy(int timeoutMilliseconds)
        {
            TimeoutMilliseconds = timeoutMilliseconds;
        }
    }
}
