/*
 * Links two pty endpoints through stubs/serial/ptypair.sh and opens an XSerialClient on each.
 * Program is the end under test and Device plays the board. Read and Crc are shared helpers for
 * the tests that build and read frames by hand. Dispose closes both clients before killing the
 * link process and deleting its temporary directory.
 */
using System.Diagnostics;
using System.IO.Ports;
using Obdalio.Check.CRC;
using Obdalio.Comm.Client;
using Xunit;

namespace IXVOTRA.Tests.Comm
{
    /// <summary>
    /// A serial cable made of stubs/serial/ptypair.sh: "COM3" is the program's end, "BOARD" the
    /// stand-in device's. Mono opens a pty only with the shim preloaded (LD_PRELOAD=libptyshim.so).
    /// </summary>
    public sealed class PtyPair : IDisposable
    {
        private readonly Process _Socat;
        private readonly string _Directory = Path.Combine(Path.GetTempPath(), "ptypair-" + Guid.NewGuid().ToString("N"));

        public XSerialClient Program { get; }
        public XSerialClient Device { get; }

        public PtyPair()
        {
            Directory.CreateDirectory(_Directory);
            string com3 = Path.Combine(_Directory, "COM3"), board = Path.Combine(_Directory, "BOARD");
            string script = Path.Combine(TestPaths.RepoRoot, "stubs", "serial", "ptypair.sh");
            // Both paths are quoted so a temporary directory containing spaces still reaches the
            // script as two arguments.
            _Socat = Process.Start(new ProcessStartInfo("sh", $"\"{script}\" \"{com3}\" \"{board}\"") { UseShellExecute = false });
            // The links appear only once the link process is running, so this polls up to 100
            // times at 50 ms intervals.
            for (int i = 0; i < 100 && !(File.Exists(com3) && File.Exists(board)); i++) Thread.Sleep(50);
            Program = new XSerialClient(com3, 115200, Parity.None, 8, StopBits.One);
            Device = new XSerialClient(board, 115200, Parity.None, 8, StopBits.One);
            if (Program.Connect() && Device.Connect()) return;
            // Disposes before failing, because a fixture whose constructor throws is never
            // disposed by anyone.
            Dispose();
            Assert.Fail("pty not opened: is LD_PRELOAD set to the pty shim?");
        }

        /// <summary>Reads exactly count bytes the other end sent (or fails after 2 s).</summary>
        public static byte[] Read(ICommClient client, int count)
        {
            var data = new byte[count];
            int filled = 0;
            for (var watch = Stopwatch.StartNew(); filled < count && watch.ElapsedMilliseconds < 2000;)
            {
                // Takes no more than is available and no more than still needed, so bytes past
                // count stay in the port for the next read.
                if (client.Available > 0) filled += client.Receive(data, filled, Math.Min(count - filled, client.Available));
                else Thread.Sleep(1);
            }
            // A timeout leaves filled short, so the assertion fails rather than returning a partly
            // zero buffer.
            Assert.Equal(count, filled);
            return data;
        }

        /// <summary>
        /// CRC-16/CCITT-FALSE over the given bytes, as the board frames use.
        /// </summary>
        public static ushort Crc(IEnumerable<byte> bytes) => CRC16.CCITT_FALSE.CheckSum(bytes.ToArray());

        public void Dispose()
        {
            Program.Disconnect();
            Device.Disconnect();
            _Socat.Kill();
            _Socat.WaitForExit();
            Directory.Delete(_Directory, true);
        }
    }
}
