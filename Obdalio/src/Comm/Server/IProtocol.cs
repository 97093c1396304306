using Obdalio.Comm.Client;

namespace Obdalio.Comm.Server
{
    /// <summary>
    /// Framing of a server's byte stream: OnReceive cuts the requests out of a connection's
    /// buffer, and the server hands them to Dispatcher.
    /// </summary>
    public interface IProtocol
    {
        Action<IRequest[]> Dispatcher { get; }

        /// <summary>
        /// buffer holds the connection's bytes not yet consumed; the bytes from offset on are new.
        /// Removes the bytes it consumed and returns the complete requests (none: empty array).
        /// </summary>
        IRequest[] OnReceive(ICommClient commClient, List<byte> buffer, int offset);
    }
}
