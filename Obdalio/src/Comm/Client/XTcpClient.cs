/*
 * Wraps a TcpClient as an ICommClient. It either dials out to a fixed end point or takes a socket
 * that has already been accepted. Sends and reads go through the connection's network stream.
 * Connect replaces the socket whenever it is not connected, and DiscardInputBuffer empties the
 * input by reading only what has already arrived.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Obdalio.Comm.Client
{
    /// <summary>
    /// A TCP connection as an ICommClient: one the client opens to a server, or one XTcpServer
    /// accepted.
    /// </summary>
    public class XTcpClient : ICommClient
    {
        private readonly IPEndPoint _RemoteEndPoint;
        private TcpClient _Client;

        public XTcpClient(IPAddress address, int port)
        {
            _RemoteEndPoint = new IPEndPoint(address, port);
        }

        internal XTcpClient(TcpClient acceptedClient)
        {
            _Client = acceptedClient;
            // For an accepted connection the end point is taken from the socket, so a later
            // Connect after a drop dials that peer's address and port.
            _RemoteEndPoint = (IPEndPoint)acceptedClient.Client.RemoteEndPoint;
        }

        public bool IsOpen => _Client != null && _Client.Connected;

        public int Available => IsOpen ? _Client.Available : 0;

        /// <summary>Connects to the server; false when it cannot be reached.</summary>
        public bool Connect()
        {
            if (IsOpen) return true;
            try
            {
                // A closed TcpClient cannot connect again, so the old one is closed and a new one
                // is made for the end point's address family.
                _Client?.Close();
                _Client = new TcpClient(_RemoteEndPoint.AddressFamily);
                _Client.Connect(_RemoteEndPoint);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Disconnect()
        {
            _Client?.Close();
        }

        public void Send(byte[] buffer) => Send(buffer, 0, buffer.Length);

        public void Send(byte[] buffer, int offset, int count) => _Client.GetStream().Write(buffer, offset, count);

        public void Send(string text) => Send(Encoding.UTF8.GetBytes(text));

        /// <summary>
        /// Read returns 0 once the peer has closed the connection; XTcpServer's ReceiveLoop stops
        /// on that value.
        /// </summary>
        public int Receive(byte[] buffer, int offset, int count) => _Client.GetStream().Read(buffer, offset, count);

        public int ReceiveByte() => _Client.GetStream().ReadByte();

        public void DiscardInputBuffer()
        {
            var buffer = new byte[256];
            // Reads at most what Available reports, up to 256 bytes per round, so it never waits
            // on a read; bytes that arrive later stay unread.
            while (Available > 0)
                Receive(buffer, 0, Math.Min(buffer.Length, Available));
        }
    }
}
