using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Protocols;
using Xunit;

namespace IXVOTRA.Tests.Transmission
{
    /// <summary>
    /// IXVOTRA.Tools.Transmission.exe run as it is started (a WinForms window, here under Xvfb; on Load it opens COM3
    /// and listens on TCP 8001). COM3 is a pty pair (stubs/serial, the test host runs with the pty shim) whose other end
    /// the test plays as the board; a Rep on the tool's ConfigDefine.ReqTcpURI stands in for 025's RepService.
    /// </summary>
    public sealed class ForwardToolFixture : IDisposable
    {
        private readonly string _Directory = Path.Combine(Path.GetTempPath(), "forwardtool-" + Guid.NewGuid().ToString("N"));
        private readonly Process _Socat, _Tool;
        private readonly Rep _Rep = new Rep();

        public BlockingCollection<byte[]> LiveData { get; } = new BlockingCollection<byte[]>();
        public SerialPort Board { get; }
        public TcpClient Client { get; }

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
            Board = new SerialPort(board, 115200, Parity.None, 8, StopBits.One) { ReadTimeout = 5000 };
            Board.Open();

            // setsid: the tool is found in its own session in Dispose; when it ends, xvfb-run ends Xvfb.
            string exe = Path.Combine(TestPaths.BinDir, "IXVOTRA.Tools.Transmission.exe");
            _Tool = Process.Start(new ProcessStartInfo("setsid", $"xvfb-run -a mono \"{exe}\"") { UseShellExecute = false, WorkingDirectory = _Directory });
            for (var watch = Stopwatch.StartNew(); Client == null; Thread.Sleep(200))
            {
                try { Client = new TcpClient("127.0.0.1", 8001) { ReceiveTimeout = 5000 }; }
                catch (SocketException) when (watch.ElapsedMilliseconds < 30000) { }
            }
            // The tool forwards COM3's bytes once it serves the client: one byte through tells it does.
            Client.GetStream().WriteByte(0x55);
            Assert.Equal(new byte[] { 0x55 }, Read(Board.Read, 1));
        }

        // What 025's SetBoardLivedata does with the request, short of handing the bytes to the liquid board.
        private NngBooleanModel SetBoardLivedata(NngCommMsg msg)
        {
            var model = msg?.GetNngModel<NngByteArrayModel>();
            if (model != null) LiveData.Add(model.ByteValue);
            return new NngBooleanModel(model != null);
        }

        public static byte[] Read(Func<byte[], int, int, int> read, int count)
        {
            var data = new byte[count];
            for (int filled = 0, n; filled < count; filled += n) Assert.NotEqual(0, n = read(data, filled, count - filled));
            return data;
        }

        public void Dispose()
        {
            Client?.Close();
            Process.Start("pkill", $"-s {_Tool.Id} -f IXVOTRA.Tools.Transmission.exe").WaitForExit();
            _Tool.WaitForExit(10000);
            Board.Close();
            _Socat.Kill();
            _Socat.WaitForExit();
            _Rep.Close();
            Directory.Delete(_Directory, true);
        }
    }

    public class TransmissionTests : IClassFixture<ForwardToolFixture>
    {
        private readonly ForwardToolFixture _F;

        public TransmissionTests(ForwardToolFixture fixture) => _F = fixture;

        [Fact]
        public void BytesFromTheTcpClientReachCom3AndTheBoardsAnswerComesBack()
        {
            var stream = _F.Client.GetStream();
            byte[] request = Encoding.ASCII.GetBytes("*IDN?\n"), answer = Encoding.ASCII.GetBytes("board\n");
            stream.Write(request, 0, request.Length);
            Assert.Equal(request, ForwardToolFixture.Read(_F.Board.Read, request.Length));

            _F.Board.Write(answer, 0, answer.Length);
            Assert.Equal(answer, ForwardToolFixture.Read(stream.Read, answer.Length));
        }

        [Fact]
        public void OnlyALiveDataFrameFromTheBoardIsSentToSetBoardLivedata()
        {
            byte[] Frame(byte code) => new byte[] { 0xAA, 0xBB, 0xCC, 0xDD, 0x00, 0x0E, 0x02, code, 0x12, 0x34, 0xDD, 0xCC, 0xBB, 0xAA };
            foreach (var frame in new[] { Frame(0x04), Frame(0x05) })
            {
                _F.Board.Write(frame, 0, frame.Length);
                Assert.Equal(frame, ForwardToolFixture.Read(_F.Client.GetStream().Read, frame.Length));
            }

            Assert.True(_F.LiveData.TryTake(out var sent, 5000));
            Assert.Equal(Frame(0x05), sent);
            Assert.False(_F.LiveData.TryTake(out _, 500));
        }
    }
}
