/*
 * Receives datagrams on one background thread and keeps a peer object per sender end point. Each
 * sender therefore keeps its own byte buffer across datagrams, so a request split over several
 * datagrams is still put together. The peer is the ICommClient its requests reply through: its
 * sends go back to that end point as datagrams, and its receive members do nothing because the
 * server loop does all reading. Stop closes the socket, which ends the loop, and forgets the
 * peers.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Obdalio.Comm.Client;

namespace Obdalio.Comm.Server
{
    /// <summary>
    /// Receives datagrams on a UDP port (all interfaces); each sender is a client with its own
    /// buffer, and replies go back to it as datagrams.
    /// </summary>
    public class XUdpServer
    {
        private readonly int _Port;
        private UdpClient _Socket;
        /// <summary>
        /// IPEndPoint compares by address and port, so later datagrams from the same sender find
        /// the same peer and buffer. Entries are only removed by Stop.
        /// </summary>
        private readonly Dictionary<IPEndPoint, UdpPeer> _Peers = new Dictionary<IPEndPoint, UdpPeer>();

        public IProtocol Protocol { get; set; }

        public XUdpServer(IProtocol protocol, int port)
        {
            Protocol = protocol;
            _Port = port;
        }

        public void Start()
        {
            if (_Socket != null) return;
            _Socket = new UdpClient(new IPEndPoint(IPAddress.Any, _Port));
            var socket = _Socket;
            // The loop keeps its own socket reference, so Stop setting the field to null does not
            // affect it; closing that socket is what ends it.
            new Thread(() => ReceiveLoop(socket)) { IsBackground = true, Name = $"XUdpServer:{_Port}" }.Start();
        }

        public void Stop()
        {
            _Socket?.Close();
            _Socket = null;
            _Peers.Clear();
        }

        private void ReceiveLoop(UdpClient socket)
        {
            try
            {
                while (true)
                {
                    // Receive overwrites remote with the sender's address and port.
                    var remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] data = socket.Receive(ref remote);
                    if (!_Peers.TryGetValue(remote, out var peer))
                        _Peers[remote] = peer = new UdpPeer(socket, remote);
                    ProtocolFeed.OnReceived(Protocol, peer, peer.Buffer, data, data.Length);
                }
            }
            catch (Exception)
            {
                // The socket was closed.
            }
        }

        /// <summary>A sender as the client its requests reply through.</summary>
        private class UdpPeer : ICommClient
        {
            private readonly UdpClient _Socket;
            private readonly IPEndPoint _Remote;
            internal readonly List<byte> Buffer = new List<byte>();

            internal UdpPeer(UdpClient socket, IPEndPoint remote)
            {
                _Socket = socket;
                _Remote = remote;
            }

            public bool IsOpen => _Socket.Client != null;
            public int Available => 0;
            public bool Connect() => IsOpen;
            public void Disconnect() { }
            public void Send(byte[] buffer) => Send(buffer, 0, buffer.Length);
            /// <summary>
            /// Copies the requested slice into a new array because this Send overload reads from
            /// the start of the array; the count bytes go out as one datagram.
            /// </summary>
            public void Send(byte[] buffer, int offset, int count) => _Socket.Send(buffer.Skip(offset).Take(count).ToArray(), count, _Remote);
            public void Send(string text) => Send(Encoding.UTF8.GetBytes(text));
            /// <summary>
            /// Nothing is ever read through the peer; datagrams reach its Buffer only through the
            /// server loop.
            /// </summary>
            public int Receive(byte[] buffer, int offset, int count) => 0;
            public int ReceiveByte() => -1;
            public void DiscardInputBuffer() { }
        }
    }
}
