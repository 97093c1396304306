/*
 * Runs a ControlBoardStandIn of the given kind on a pty pair whose program end is linked as COM3
 * in the working directory. A background thread serves the device end until Dispose cancels it.
 * Dispose stops the serving thread before closing the port and link process, then removes the COM3
 * link, which lies outside the temporary directory.
 */
using System.Diagnostics;
using System.IO.Ports;
using BoardStandIn;
using Obdalio.Comm.Client;
using Xunit;

namespace IXVOTRA.Tests.Controller
{
    /// <summary>
    /// The board stand-in (stubs/board) of the kind given on a pty that stubs/serial/ptypair.sh links as
    /// "COM3" in the working directory, where ControlBoard opens it. The test host runs with the pty shim.
    /// </summary>
    internal sealed class BoardOnCom3 : IDisposable
    {
        private readonly string _Directory = Path.Combine(Path.GetTempPath(), "board-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Lives in the working directory rather than the temporary folder, so Dispose deletes it
        /// separately.
        /// </summary>
        private readonly string _Com3 = Path.Combine(Environment.CurrentDirectory, "COM3");
        private readonly Process _Socat;
        private readonly XSerialClient _Device;
        private readonly CancellationTokenSource _Stop = new CancellationTokenSource();
        private readonly Thread _Serving;

        public ControlBoardStandIn Board { get; }

        public BoardOnCom3(string kind)
        {
            Directory.CreateDirectory(_Directory);
            string device = Path.Combine(_Directory, "BOARD");
            string script = Path.Combine(TestPaths.RepoRoot, "stubs", "serial", "ptypair.sh");
            _Socat = Process.Start(new ProcessStartInfo("sh", $"\"{script}\" \"{_Com3}\" \"{device}\"") { UseShellExecute = false });
            // Waits up to 100 × 50 ms for the link process to create both links.
            for (int i = 0; i < 100 && !(File.Exists(_Com3) && File.Exists(device)); i++) Thread.Sleep(50);
            _Device = new XSerialClient(device, 115200, Parity.None, 8, StopBits.One);
            Assert.True(_Device.Connect(), "pty not opened: is LD_PRELOAD set to the pty shim?");
            Board = ControlBoardStandIn.Create(kind);
            // IsBackground keeps a stuck serving thread from holding the test process open.
            _Serving = new Thread(() => Board.Serve(_Device, _Stop.Token)) { IsBackground = true };
            _Serving.Start();
        }

        public void Dispose()
        {
            _Stop.Cancel();
            // Join returns only once Serve observes the cancelled token, and it must come before
            // the port it reads is disconnected.
            _Serving.Join();
            _Device.Disconnect();
            _Socat.Kill();
            _Socat.WaitForExit();
            File.Delete(_Com3);
            Directory.Delete(_Directory, true);
        }
    }
}
