using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO.Ports;
using System.Net;
using BoardStandIn;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using Obdalio.Business;
using Obdalio.Comm.Client;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Protocols;
using Obdalio.Protocols.Cppi;
using Xunit;

namespace IXVOTRA.Tests.Transmission
{
    /// <summary>
    /// IXVOTRA.Tools.Transmission.exe run as it is started (a WinForms window, here under Xvfb; on Load it opens COM3
    /// and listens on TCP 8001). COM3 is a pty pair (stubs/serial, the test host runs with the pty shim) whose other end
    /// the liquid board stand-in (stubs/board) serves; a Rep on the tool's ConfigDefine.ReqTcpURI stands in for 025's RepService.
    /// </summary>
    public sealed class ForwardToolFixture : IDisposable
    {
        private readonly string _Directory = Path.Combine(Path.GetTempPath(), "forwardtool-" + Guid.NewGuid().ToString("N"));
        private readonly Process _Socat, _Tool;
        private readonly Rep _Rep = new Rep();
        private readonly XSerialClient _Board;
        private readonly CancellationTokenSource _Stop = new CancellationTokenSource();
        private readonly Thread _Serving;

        /// <summary>What SetBoardLivedata answered, one per call.</summary>
        public BlockingCollection<bool> LiveDataAnswers { get; } = new BlockingCollection<bool>();
        public XTcpClient Client { get; } = new XTcpClient(IPAddress.Loopback, 8001);

        public ForwardToolFixture()
        {
            // Registered as 025 RepMgr does: RegisterMessageHandler(MethodName.SetBoardLivedata, SetBoardLivedata).
            _Rep.RegisterMessageHandler(MethodName.SetBoardLivedata.ToString(), SetBoardLivedata);
            NngFunction.Check(_Rep.RepListen("tcp://127.0.0.1:6061"));
            _Rep.StartReceive();

            Directory.CreateDirectory(_Directory);
            string board = Path.Combine(_Directory, "board.tty"), script = Path.Combine(TestPaths.RepoRoot, "stubs", "serial", "ptypair.sh");
            _Socat = Process.Start(new ProcessStartInfo("sh", $"\"{script}\" COM3 \"{board}\"") { UseShellExecute = false, WorkingDirectory = _Directory });
            for (int i = 0; i < 100 && !File.Exists(board); i++) Thread.Sleep(50);
            _Board = new XSerialClient(board, 115200, Parity.None, 8, StopBits.One);
            Assert.True(_Board.Connect());
            _Serving = new Thread(() => ControlBoardStandIn.Create("liquid").Serve(_Board, _Stop.Token)) { IsBackground = true };
            _Serving.Start();

            // setsid: the tool is found in its own session in Dispose; when it ends, xvfb-run ends Xvfb.
            string exe = Path.Combine(TestPaths.BinDir, "IXVOTRA.Tools.Transmission.exe");
            _Tool = Process.Start(new ProcessStartInfo("setsid", $"xvfb-run -a mono \"{exe}\"") { UseShellExecute = false, WorkingDirectory = _Directory });
            for (var watch = Stopwatch.StartNew(); !Client.Connect(); Thread.Sleep(200))
                Assert.True(watch.ElapsedMilliseconds < 30000);
            // The tool forwards COM3's bytes once it serves the client: an answered request tells it does.
            for (var watch = Stopwatch.StartNew(); !CppiCommands.GetSerialNumber(new iCppiDispatcher(Client), ControlBoardStandIn.Address, out _);)
                Assert.True(watch.ElapsedMilliseconds < 10000);
        }

        // What 025's SetBoardLivedata does for a liquid board: hands the bytes to the board's SetInternalLiveData.
        private NngBooleanModel SetBoardLivedata(NngCommMsg msg)
        {
            var model = msg?.GetNngModel<NngByteArrayModel>();
            bool answer = model != null && LiquidControlBoard.Instance.SetInternalLiveData(model.ByteValue);
            LiveDataAnswers.Add(answer);
            return new NngBooleanModel(answer);
        }

        public void Dispose()
        {
            Client.Disconnect();
            Process.Start("pkill", $"-s {_Tool.Id} -f IXVOTRA.Tools.Transmission.exe").WaitForExit();
            _Tool.WaitForExit(10000);
            _Stop.Cancel();
            _Serving?.Join();
            _Board.Disconnect();
            _Socat.Kill();
            _Socat.WaitForExit();
            _Rep.Close();
            Directory.Delete(_Directory, true);
        }
    }

    /// <summary>SetBoardLivedata hands the frames to the one liquid board instance the controller tests run: they take turns.</summary>
    [Collection("COM3")]
    public class TransmissionTests : IClassFixture<ForwardToolFixture>
    {
        private readonly ForwardToolFixture _F;

        public TransmissionTests(ForwardToolFixture fixture) => _F = fixture;

        [Fact]
        public void OnlyTheBoardsLiveDataAskedOverTcpGoesToSetBoardLivedataWhichTakesIt()
        {
            var commands = new LiquidControlCommands(_F.Client, ControlBoardStandIn.Address);
            Assert.True(commands.GetSerialNumber(out _));
            Assert.False(_F.LiveDataAnswers.TryTake(out _, 500));

            Assert.True(commands.GetLiveData(LiquidBoardLiveDataType.Normal, 0, out _));
            Assert.True(_F.LiveDataAnswers.TryTake(out bool taken, 5000));
            Assert.True(taken);
        }
    }
}
