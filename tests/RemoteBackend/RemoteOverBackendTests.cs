using System.Net.Sockets;
using System.Text;
using IXVOTRA.DataCenter.Data.DB;
using IXVOTRA.NngClient.API;
using IXVOTRA.Tests.Backend;
using Xunit;

namespace IXVOTRA.Tests.RemoteBackend
{
    /// <summary>
    /// The backend fixture with IXVOTRA.Remote.exe started beside it as the README runs it: the log tables
    /// that the UI's DataBase.Initialize creates (in a domain whose base is the programs' folder, so it
    /// finds their Data), then Remote in the programs' folder.
    /// </summary>
    public class RemoteFixture : BackendFixture
    {
        public RemoteFixture() : this("gas")
        {
        }

        protected RemoteFixture(string boardKind) : base(boardKind)
        {
            try
            {
                var domain = AppDomain.CreateDomain("DataBase", null, Bin, string.Empty, false);
                domain.DoCallBack(DataBase.Initialize);
                AppDomain.Unload(domain);
                StartProgram(Path.Combine(Bin, "IXVOTRA.Remote.exe"), Bin);
                Assert.True(WaitFor(() => Ask("*IDN?") != null, 60));
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>One message to native SCPI on TCP 8008 (or to the chosen instruction set on 8000); its reply line, or null when none comes.</summary>
        public string Ask(string message, int port = 8008)
        {
            try
            {
                using (var client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 })
                using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                {
                    byte[] line = Encoding.UTF8.GetBytes(message + "\n");
                    client.GetStream().Write(line, 0, line.Length);
                    // Mono restarts a blocked read's ReceiveTimeout on every collection: wait on the task instead.
                    var reply = reader.ReadLineAsync();
                    return reply.Wait(5000) ? reply.Result : null;
                }
            }
            catch (IOException)
            {
                return null;
            }
            catch (SocketException)
            {
                return null;
            }
        }
    }

    [Collection("Backend")]
    public class RemoteOverBackendTests : IClassFixture<RemoteFixture>
    {
        private readonly RemoteFixture _F;

        public RemoteOverBackendTests(RemoteFixture fixture) => _F = fixture;

        [Fact]
        public void ATargetSetOverTcpIsControlledToByTheBackend()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:TARG 200;PRES:MODE CONTROL;SYST:ERR?"));
            Assert.Equal("200,kPa", _F.Ask("PRES:TARG?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES?") == "200,kPa"));
            Assert.True(Math.Abs(_F.Pressure_kPa - 200) < 1);

            Assert.Equal("0,\"No error\"", _F.Ask("PRES:MODE VENT;SYST:ERR?"));
        }

        [Fact]
        public void AnInstructionSetOfTheShippedListChosenThroughTheBackendAnswersOn8000()
        {
            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("6270A")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("*IDN?", 8000) == "FLUKE,6270A,12345678,1.00"));
        }

        // CPC answers a set with an empty line and keeps its errors for Error?: the rate units the backend names 1/s and 1/min, mode, pressure type and high speed.
        [Fact]
        public void CpcSettersAnswerNoErrorAndReadBack()
        {
            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("CPC6000")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("Ptype?", 8000) == "Gauge" && _F.Ask("Error?", 8000) == "0,\"No error\""));
            foreach (var (set, query, answer) in new[] { ("Runits min", "Runits?", "min"), ("Runits sec", "Runits?", "sec"), ("Ptype Gauge", "Ptype?", "Gauge"),
                ("Highspeed ON", "Highspeed?", "YES"), ("Highspeed OFF", "Highspeed?", "NO"), ("Mode CONTROL", "Mode?", "Control"), ("Mode VENT", "Mode?", "Vent") })
            {
                Assert.Equal("", _F.Ask(set, 8000));
                Assert.Equal(set + ": 0,\"No error\"", set + ": " + _F.Ask("Error?", 8000));
                Assert.True(BackendFixture.WaitFor(() => _F.Ask(query, 8000) == answer), set);
            }
        }

        // 7250's slew is the change rate the backend publishes among its statistics.
        [Fact]
        public void The7250SlewIsTheChangeRateWhileControlling()
        {
            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("7250")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("*IDN?", 8000) == "FLUKE,7250,12345678,1.00"));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:TARG 300;PRES:MODE CONTROL;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => double.TryParse(_F.Ask("MEAS:SLEW?", 8000), out double slew) && slew > 0));
            Assert.Equal("0,\"No error\"", _F.Ask("SYST:ERR?", 8000));
            _F.Ask("PRES:MODE VENT");
        }

        // The board reports auto-tune as CtrlValveCalibration: the state answers its progress, and the stop ends it.
        [Fact]
        public void AutoTuneStateFollowsTheBoardUntilStopped()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:AUTOT:STAR 123456;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("DIAG:AUTOT:STAT?")?.EndsWith(",100") == true));
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:AUTOT:STOP 123456;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("DIAG:AUTOT:STAT?")?.EndsWith(",0") == true));
        }
    }

    /// <summary>Remote beside the backend on the liquid board stand-in.</summary>
    public sealed class LiquidRemoteFixture : RemoteFixture
    {
        public LiquidRemoteFixture() : base("liquid")
        {
        }
    }

    [Collection("Backend")]
    public class LiquidRemoteOverBackendTests : IClassFixture<LiquidRemoteFixture>
    {
        private readonly LiquidRemoteFixture _F;

        public LiquidRemoteOverBackendTests(LiquidRemoteFixture fixture) => _F = fixture;
    }
}
