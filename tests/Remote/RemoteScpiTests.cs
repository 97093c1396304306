using System.Collections.Concurrent;
using System.Text;
using IXVOTRA.Remote;
using Obdalio.Comm.Client;
using Obdalio.Comm.Server;
using Xunit;

namespace IXVOTRA.Tests.Remote
{
    /// <summary>
    /// The native SCPI instruction set as a listener serves it: lines go through its protocol into
    /// its engine, replies come back on the connection. Handlers that answer from the backend (021)
    /// are left to tests with a backend.
    /// </summary>
    public class RemoteScpiTests : IDisposable
    {
        private readonly LocalSCPIInstruction _Instruction = new LocalSCPIInstruction();
        private readonly IProtocol _Protocol;
        private readonly RecordingConnection _Connection = new RecordingConnection();

        public RemoteScpiTests()
        {
            _Instruction.Initialize("SCPI");
            _Protocol = _Instruction.CreateProtocol();
        }

        public void Dispose() => _Instruction.Uninitialize();

        private void Send(string line)
        {
            var buffer = new List<byte>(Encoding.UTF8.GetBytes(line + "\n"));
            _Protocol.Dispatcher(_Protocol.OnReceive(_Connection, buffer, 0));
        }

        private string Ask(string line)
        {
            Send(line);
            return _Connection.Sent.TryTake(out var reply, 5000) ? reply.TrimEnd('\n') : null;
        }

        // One command of each group whose handler refuses its parameters before asking the backend:
        // the error it queues shows the group is registered (an unregistered header queues -113).
        [Theory]
        [InlineData("CAL:AUTO:STAR 1,2", "-224")]           // Calibrations
        [InlineData("SYST:RS232:INFO 9600", "-100")]        // Communication
        [InlineData("PRES:MOD:MEAS?", "-109")]              // PressureMeasure
        [InlineData("PRES:CONT:TARE 5", "-320")]            // PressureOutput
        [InlineData("PRES:MOD:UNIT?", "-109")]              // PressureCommon
        [InlineData("SYST:VOLU x", "-200")]                 // System
        [InlineData("DIAGNOSTICS:LINK:BROK:SERV", "-101")]  // Diagnose
        [InlineData("TEST:BOAR:FAN 5", "-220")]             // Test
        [InlineData("UPDA:EXTR:STAR", "-220")]              // Updates
        public void CommandGroupIsRegistered(string command, string expectedCode)
        {
            Assert.StartsWith(expectedCode + ",", Ask(command + ";SYST:ERR?"));
        }

        // Remote runs two sets (ports 8000 and 8008); each answers from its own error queue.
        [Fact]
        public void ErrorQueueOfItsOwnSetAnswersLatestFirstAndClearStatusEmptiesIt()
        {
            var longTerm = new LocalSCPIInstruction();
            longTerm.Initialize("SCPI");
            try
            {
                Send("NOPE:CMD");
                Send("PRES:MOD:MEAS?");
                Assert.StartsWith("-109,", Ask("SYST:ERR?"));
                Assert.StartsWith("-113,", Ask("SYST:ERR?"));
                Assert.StartsWith("0,", Ask("SYST:ERR?"));
                Send("NOPE:CMD");
                Send("*CLS");
                Assert.StartsWith("0,", Ask("SYST:ERR?"));
            }
            finally
            {
                longTerm.Uninitialize();
            }
        }

        [Fact]
        public void BackTrackIsEchoedBeforeTheCommandTableEndedLikeItsLine()
        {
            Send("BackTrack:a:b");
            Assert.True(_Connection.Sent.TryTake(out var reply, 5000));
            Assert.Equal("a:b\n", reply);
        }
    }
}
