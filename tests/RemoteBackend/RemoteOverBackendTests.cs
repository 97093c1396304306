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

        // The board reports auto-tune as CtrlValveCalibration: the state answers its progress, and the stop ends it.
        [Fact]
        public void AutoTuneStateFollowsTheBoardUntilStopped()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:AUTOT:STAR 123456;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("DIAG:AUTOT:STAT?")?.EndsWith(",100") == true));
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:AUTOT:STOP 123456;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("DIAG:AUTOT:STAT?")?.EndsWith(",0") == true));
        }

        // 323 is a gas diagnosis: its name comes from the gas names, not the liquid ones.
        [Fact]
        public void FactoryDiagnosticDataNamesARaisedGasDiagnosis()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:MODE VENT;PRES:TARG 300;PRES:MODE CONTROL;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("DIAG:FACT:DATA?")?.Split('&').Contains("323: Low pressure module is overpressure alarm.") == true, 40));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:MODE VENT;SYST:ERR?"));
        }

        // A board running its live data (RunningWithStarted) is connected.
        [Fact]
        public void TheRunningBoardAnswersConnected() => Assert.Equal("1", _F.Ask("DIAG:CONT:CONN?"));

        // ControllingModule, IPMH, IPML, ExternalModules[0], OuterBPM, InnerBPM, PositiveSupplyPM, VaccumSupplyPM
        [Fact]
        public void TheControllerPMsListTheGasModulesWithTheAbsentExternalOneOffLine() => Assert.Equal(
            new[] { true, true, true, false, true, false, true, true }, _F.Call(() => SystemAPI.GetControllerPMs().PMs.Select(p => p.IsOnline).ToArray()));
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

        [Fact]
        public void TheRunningBoardAnswersConnected() => Assert.Equal("1", _F.Ask("DIAG:CONT:CONN?"));

        // ControllingModule, IPMH, IPML, ExternalModules[0], ATMRefModule
        [Fact]
        public void TheControllerPMsListTheLiquidModulesWithTheAbsentExternalOneOffLine() => Assert.Equal(
            new[] { true, true, true, false, true }, _F.Call(() => SystemAPI.GetControllerPMs().PMs.Select(p => p.IsOnline).ToArray()));
    }
}
