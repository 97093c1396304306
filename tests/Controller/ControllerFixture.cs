using System.Diagnostics;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Gas;
using IXVOTRA.BLL.Controller.Liquid;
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
        private readonly BoardOnCom3 _Link;

        public BaseController Controller { get; }
        public BoardStandIn.ControlBoardStandIn Board => _Link.Board;
        public bool IsInitialized { get; }

        protected ControllerFixture(string kind)
        {
            _Link = new BoardOnCom3(kind);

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
            ControlBoard.CommClient.Disconnect();
            _Link.Dispose();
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
