namespace Obdalio.Protocols.CSTLoaderV2
{
    /// <summary>How long a dispatcher waits for the loader's response.</summary>
    public class CSTLoaderV2Policy
    {
        public int TimeoutMilliseconds { get; private set; }

        public CSTLoaderV2Policy(int timeoutMilliseconds)
        {
            TimeoutMilliseconds = timeoutMilliseconds;
        }
    }
}
