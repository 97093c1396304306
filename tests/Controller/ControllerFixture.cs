using System.Diagnostics;
using System.IO.Ports;
using BoardStandIn;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Gas;
using IXVOTRA.BLL.Controller.Liquid;
using Obdalio.Comm.Client;
using Xunit;

namespace IXVOTRA.Tests.Controller
{
    /// <summary>
    /// A controller built as ControllerManager.GetController builds it, against the board stand-in
    /// (stubs/board) of the kind given: ControlBoard opens "COM3" in the working directory, which
    /// stubs/serial/ptypair.sh links to the pty where the stand-in answers. The test host runs with
    /// the pty shim preloaded.
    /// </summary>
    public abstract class ControllerFixture : IDisposable
    {
        private readonly string _Directory = Path.Combine(Path.GetTempPath(), "board-" + Guid.NewGuid().ToString("N"));
        private readonly string _Com3 = Path.Combine(Environment.CurrentDirectory, ControlBoard.COMPortName);
        private readonly Process _Socat;
        private readonly XSerialClient _Device;
        private readonly CancellationTokenSource _Stop = new CancellationTokenSource();
        private readonly Thread _Serving;

        public BaseController Controller { get; }
        public bool IsInitialized { get; }

        protected ControllerFixture(string kind)
        {
            Directory.CreateDirectory(_Directory);
            string device = Path.Combine(_Directory, "BOARD");
            string script = Path.Combine(TestPaths.RepoRoot, "stubs", "serial", "ptypair.sh");
            _Socat = Process.Start(new ProcessStartInfo("sh", $"\"{script}\" \"{_Com3}\" \"{device}\"") { UseShellExecute = false });
            for (int i = 0; i < 100 && !(File.Exists(_Com3) && File.Exists(device)); i++) Thread.Sleep(50);
            _Device = new XSerialClient(device, 115200, Parity.None, 8, StopBits.One);
            Assert.True(_Device.Connect(), "pty not opened: is LD_PRELOAD set to the pty shim?");
            var board = ControlBoardStandIn.Create(kind);
            _Serving = new Thread(() => board.Serve(_Device, _Stop.Token)) { IsBackground = true };
            _Serving.Start();

            Assert.True(ControlBoard.GetVersions(out var firmware, out var hardware, out _, out _));
            if (firmware.Category.Contains("IXVOTRA-HPL") || firmware.Category.Contains("APC-HPL"))
                Controller = new LiquidController(firmware, hardware);
            else
                Controller = new GasController(firmware, hardware);
            IsInitialized = Controller.Initialize(null);
        }

        public double Pressure_kPa => Controller.Board.BoardLiveData.Pressure_kPa;

        /// <summary>true once condition holds, false after seconds</summary>
        public static bool WaitFor(Func<bool> condition, double seconds = 10)
        {
            for (var watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < seconds; Thread.Sleep(50))
                if (condition()) return true;
            return condition();
        }

        public void Dispose()
        {
            Controller.UnInitialize();
            _Stop.Cancel();
            _Serving.Join();
            ControlBoard.CommClient.Disconnect();
            _Device.Disconnect();
            _Socat.Kill();
            _Socat.WaitForExit();
            File.Delete(_Com3);
            Directory.Delete(_Directory, true);
        }
    }

    public sealed class GasControllerFixture : ControllerFixture
    {
        public GasControllerFixture() : base("gas") { }
    }

    public sealed class LiquidControllerFixture : ControllerFixture
    {
        public LiquidControllerFixture() : base("liquid") { }
    }

    /// <summary>Both kinds use the one static board link (COM3): their tests take turns.</summary>
    [CollectionDefinition("COM3")]
    public class Com3Collection
    {
    }
}
