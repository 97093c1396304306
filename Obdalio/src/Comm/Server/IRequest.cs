using Obdalio.Comm.Client;

namespace Obdalio.Comm.Server
{
    /// <summary>One request a protocol cut from the bytes a server received.</summary>
    public interface IRequest
    {
        /// <summary>The connection the request came in on; replies go back through it.</summary>
        ICommClient Client { get; }

        /// <summary>The request's bytes, without its terminator.</summary>
        byte[] RcvBuffer { get; }

        /// <summary>Sends a reply to the requester.</summary>
        void Send(string message);
    }
}
