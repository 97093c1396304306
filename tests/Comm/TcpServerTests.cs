/*
 * Starts an XTcpServer with an AsciiProtocol that records each request line and replies in upper
 * case. It then sends two requests whose second line is split across two writes, and checks that
 * the lines are cut at their terminators and that each reply ends the way its request did.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Obdalio.Comm.Server;
using Xunit;

namespace IXVOTRA.Tests.Comm
{
    public class TcpServerTests
    {
        [Fact]
        public void LinesAreCutAtCrLfAndEachReplyEndsWithItsRequestsTerminator()
        {
            // Binds port 0 to find a free port and releases it for the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var lines = new List<string>();
            // As the remote's instructions dispatch: each request answered through its own Send.
            var server = new XTcpServer(null, port)
            {
                Protocol = new AsciiProtocol(requests =>
                {
                    foreach (var request in requests)
                    {
                        string line = Encoding.UTF8.GetString(request.RcvBuffer);
                        lock (lines) lines.Add(line);
                        request.Send(line.ToUpperInvariant());
                    }
                })
            };
            server.Start();
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                var stream = client.GetStream();
                stream.ReadTimeout = 3000;
                // The 100 ms gap makes "meas:pres?" arrive without its terminator, so the server
                // must hold the partial line until "\n" arrives.
                foreach (var part in new[] { "*idn?\r\nmeas:pres?", "\n\r\n" })
                {
                    var bytes = Encoding.ASCII.GetBytes(part);
                    stream.Write(bytes, 0, bytes.Length);
                    Thread.Sleep(100);
                }
                var reader = new StreamReader(stream, Encoding.ASCII);
                // 18 characters are "*IDN?\r\n" (7) plus "MEAS:PRES?\n" (11). The trailing "\r\n"
                // is an empty line, and the test expects it to produce no request.
                var reply = new char[18];
                for (int read = 0; read < reply.Length;) read += reader.Read(reply, read, reply.Length - read);

                Assert.Equal("*IDN?\r\nMEAS:PRES?\n", new string(reply));
                Assert.Equal(new[] { "*idn?", "meas:pres?" }, lines);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
