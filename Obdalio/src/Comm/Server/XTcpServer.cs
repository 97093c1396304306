/*
 * Accepts TCP connections on one background thread and gives each connection its own reader thread
 * and byte buffer; what a connection reads goes through ProtocolFeed to Protocol. _Clients holds
 * the live connections under its own lock, so Stop can close them all. Each reader removes its own
 * client when its connection ends. Stop also stops the listener, which makes the blocked
 * AcceptTcpClient throw and ends the accept thread.
 */
using System.Net;
using System.Net.Sockets;
using Obdalio.Comm.Client;

namespace Obdalio.Comm.Server
{
    /// <summary>
    /// Listens on a TCP port (all interfaces); every connection gets its own buffer and reader
    /// thread, and what it receives goes through Protocol.
    /// </summary>
    public class XTcpServer
    {
        private readonly int _Port;
        private TcpListener _Listener;
        private readonly List<XTcpClient> _Clients = new List<XTcpClient>();

        public IProtocol Protocol { get; set; }

        public XTcpServer(IProtocol protocol, int port)
        {
            Protocol = protocol;
            _Port = port;
        }

        public void Start()
        {
            // A second Start while already listening does nothing.
            if (_Listener != null) return;
            _Listener = new TcpListener(IPAddress.Any, _Port);
            _Listener.Start();
            // The accept thread keeps its own reference, so Stop setting the field to null, or a
            // later Start, does not change the listener it loops on.
            var listener = _Listener;
            new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = $"XTcpServer:{_Port}" }.Start();
        }

        public void Stop()
        {
            _Listener?.Stop();
            _Listener = null;
            lock (_Clients)
            {
                foreach (var client in _Clients)
                    client.Disconnect();
                _Clients.Clear();
            }
        }

        private void AcceptLoop(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    var client = new XTcpClient(listener.AcceptTcpClient());
                    lock (_Clients) _Clients.Add(client);
                    new Thread(() => ReceiveLoop(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void ReceiveLoop(XTcpClient client)
        {
            var buffer = new List<byte>();
            var data = new byte[4096];
            try
            {
                int count;
                // A count of 0 means the peer closed the connection, and a Disconnect from Stop
                // makes Read throw. Either way the loop ends and the cleanup below runs.
                while ((count = client.Receive(data, 0, data.Length)) > 0)
                    ProtocolFeed.OnReceived(Protocol, client, buffer, data, count);
            }
            catch (Exception)
            {
                // The connection was closed.
            }
            // Runs on both normal and failed endings, so a connection never stays in _Clients
            // after its reader quits.
            client.Disconnect();
            lock (_Clients) _Clients.Remove(client);
        }
    }
}
