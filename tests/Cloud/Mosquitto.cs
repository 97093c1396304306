/*
 * Runs a mosquitto broker for the tests on a free loopback port with anonymous access, from a
 * temporary config file. The constructor returns once a TCP connect succeeds. After about 5 s of
 * failed attempts it throws with the broker's stderr.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace IXVOTRA.Tests.Cloud
{
    /// <summary>A Debian mosquitto broker of the test's own on a free port of 127.0.0.1; stopped on Dispose.</summary>
    public sealed class Mosquitto : IDisposable
    {
        private readonly Process _Process;
        private readonly string _Config = Path.GetTempFileName();

        /// <summary>
        /// An auto-property initializer runs before the constructor body, so the port is already
        /// chosen when the config is written.
        /// </summary>
        public int Port { get; } = FreePort();

        public Mosquitto()
        {
            File.WriteAllText(_Config, $"listener {Port} 127.0.0.1\nallow_anonymous true\n");
            _Process = Process.Start(new ProcessStartInfo("mosquitto", "-c " + _Config) { UseShellExecute = false, RedirectStandardError = true });
            // Tries 100 connects 50 ms apart, which is about 5 s.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
            throw new InvalidOperationException("mosquitto did not start: " + _Process.StandardError.ReadToEnd());
        }

        public static int FreePort()
        {
            // Binding to port 0 makes the OS pick a free port. It is read and released for the
            // caller.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            _Process.Kill();
            _Process.WaitForExit();
            File.Delete(_Config);
        }
    }
}
