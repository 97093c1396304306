using Obdalio.Comm.Client;

namespace Obdalio.Comm.Server
{
    /// <summary>What every server does with the bytes a connection received.</summary>
    internal static class ProtocolFeed
    {
        /// <summary>
        /// Appends the bytes to the connection's buffer, lets the protocol cut the requests out and
        /// hands them to its dispatcher. Without a protocol the bytes are dropped.
        /// </summary>
        internal static void OnReceived(IProtocol protocol, ICommClient client, List<byte> buffer, byte[] data, int count)
        {
            if (protocol == null)
            {
                buffer.Clear();
                return;
            }
            int offset = buffer.Count;
            buffer.AddRange(data.Take(count));
            var requests = protocol.OnReceive(client, buffer, offset);
            if (requests != null && requests.Length > 0)
                protocol.Dispatcher?.Invoke(requests);
        }
    }
}
