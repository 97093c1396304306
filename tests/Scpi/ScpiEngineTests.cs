/*
 * Drives the SCPI engine end to end through its request queue. Each test gets a fresh engine with
 * five header patterns whose handlers echo what the engine parsed. A line goes in as a
 * LineRequest, the engine matches its header and calls the handler, and the handler's text comes
 * back through Send into the shared reply queue. Lines that produce no reply leave that queue
 * empty, so their only trace is what a later SYSTem:ERRor? query pops from the error stack.
 */
using System.Collections.Concurrent;
using System.Text;
using Obdalio.Comm.Client;
using Obdalio.Comm.Server;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;
using Xunit;

namespace IXVOTRA.Tests.Scpi
{
    public class ScpiEngineTests : IDisposable
    {
        // One received line, as a server hands it to the engine; Send collects the reply.
        private class LineRequest : IRequest
        {
            private readonly BlockingCollection<string> _Replies;
            public LineRequest(string line, BlockingCollection<string> replies) { RcvBuffer = Encoding.UTF8.GetBytes(line); _Replies = replies; }
            public byte[] RcvBuffer { get; }
            public ICommClient Client => null;
            public void Send(string text) => _Replies.Add(text);
        }

        private readonly SCPI _Scpi = new SCPI();
        private readonly BlockingCollection<string> _Replies = new BlockingCollection<string>();

        public ScpiEngineTests()
        {
            // Registered the way the instruction sets do it.
            _Scpi.Commands.AddCommands(
                new SCPICommand("*IDN?", req => new CommandResponse("IXVOTRA,TEST")),
                new SCPICommand("SYSTem:ERRor[:NEXT]?", req => new CommandResponse(_Scpi.ErrorMgr.PopErrorStack())),
                new SCPICommand("CALibration[:PRESsure[1-5]]:VALue[1-5]?", req => new CommandResponse($"{req.HeaderInfo["PRESsure"]},{req.HeaderInfo["VAL"]}")),
                new SCPICommand("PRESsure:MODule:MEASure? <ModuleID>", req => new CommandResponse("Q:" + string.Join("|", req.ParameterInfo.Params))),
                new SCPICommand("PRESsure:MODule:MEASure <ModuleID>", req => new CommandResponse(ExecutionError.SettingsConflict)));
            _Scpi.Initialize();
        }

        public void Dispose() => _Scpi.Unitialize();

        private string Ask(string line)
        {
            _Scpi.WriteToRequestQueue(new IRequest[] { new LineRequest(line, _Replies) });
            // Waits at most five seconds; a line that gets no reply returns null, so the assertion
            // fails instead of the test hanging.
            return _Replies.TryTake(out var reply, 5000) ? reply : null;
        }

        [Fact]
        public void HeaderMatchesShortLongOptionalNodesAndSuffixes()
        {
            Assert.Equal("IXVOTRA,TEST", Ask("*idn?"));
            Assert.Equal("0,\"No error\"", Ask("SYST:ERR?"));
            Assert.Equal("0,\"No error\"", Ask(":system:error:next?"));
            // Omitted suffixes reach the handler as 1; below, PRES3 and VAL2 arrive as 3 and 2.
            Assert.Equal("1,1", Ask("CAL:VAL?"));
            Assert.Equal("3,2", Ask("CAL:PRES3:VAL2?"));
            Assert.Equal("5,1", Ask("calibration:pressure5:value?"));
            // "SYSTE" is neither the short nor the long form: no command matches and no reply comes.
            _Scpi.WriteToRequestQueue(new IRequest[] { new LineRequest("SYSTE:ERR?", _Replies) });
            // The rejected line was recorded as -113 with its own text, which this query pops.
            Assert.Equal("-113,\"Undefined header;SYSTE:ERR?\"", Ask("SYST:ERR?"));
        }

        [Fact]
        public void QueryWithParametersReachesItsHandlerAndRepliesJoin()
        {
            // Parameters are split at the comma, and the quoted 'x y' arrives without its quotes.
            Assert.Equal("Q:3|x y", Ask("PRES:MOD:MEAS? 3, 'x y'"));
            // Two commands joined by a semicolon give one reply, with their answers joined by a
            // semicolon in order.
            Assert.Equal("IXVOTRA,TEST;Q:2", Ask("*IDN?;PRESsure:MODule:MEASure? 2"));
        }

        [Fact]
        public void UnknownHeaderAndFailedCommandGoToTheErrorQueue()
        {
            // None of these lines replies: two have no matching header, since PRES6 is outside the
            // 1-5 suffix range, and the third's handler returns SettingsConflict.
            _Scpi.WriteToRequestQueue(new IRequest[]
            {
                new LineRequest("FOO:BAR? 1", _Replies),
                new LineRequest("CAL:PRES6:VAL?", _Replies),
                new LineRequest("PRES:MOD:MEAS 4", _Replies),
            });
            // The error stack answers the latest error first.
            Assert.Equal("-221,\"Settings conflict;PRES:MOD:MEAS 4\"", Ask("SYSTem:ERRor?"));
            Assert.Equal("-113,\"Undefined header;CAL:PRES6:VAL?\"", Ask("SYST:ERR?"));
            Assert.Equal("-113,\"Undefined header;FOO:BAR? 1\"", Ask("SYST:ERR?"));
            Assert.Equal("0,\"No error\"", Ask("SYST:ERR?"));
        }
    }
}
