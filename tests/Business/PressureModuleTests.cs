/*
 * Runs a pressure module through initialisation, auto-ranging and zeroing against ProxyBoard, an
 * in-memory control board that decodes each proxy telegram the dispatcher sends, records its ASCII
 * command and answers from a fixed table of replies. The commands object is built from pm.Feature
 * and pm.PMCommParams, so SetCommParams has to come before SetCommands, and both come before
 * Initialize.
 */
using System.Collections.Generic;
using System.Text;
using Obdalio.Business.PressureModule;
using Obdalio.Business.PressureModule.Commands;
using Obdalio.Comm.Client;
using Obdalio.Core;
using Obdalio.Protocols.Ascii;
using Obdalio.Protocols.Cppi;
using Xunit;

namespace IXVOTRA.Tests.Business
{
    public class PressureModuleTests
    {
        [Fact]
        public void ModuleInitialisesThroughTheBoardProxyAndAutoRangesByTheReading()
        {
            // Each key is a command as ProxyBoard extracts it, the text after the first colon of
            // the request, and each value is the data of its reply. The asserts below read the two
            // range entries as ranges with URV 200 and 2000, so the union range's URV is 2000.
            var board = new ProxyBoard(new Dictionary<string, string>
            {
                ["R:OVER"] = "TPM V2.1.0",
                ["R:SN"] = "SN123",
                ["R:FEAT"] = "1:0",
                ["R:RNGN"] = "2",
                ["R:RNG:1"] = "-100:200:kPa:G:6:0.02",
                ["R:RNG:2"] = "-100:2000:kPa:G:6:0.02",
                ["W:ZERO:0"] = "",
            });
            var pm = new TelveriaPressureModule("IPMH", true);
            pm.SetCommParams(new PMCommParams(new AsciiWithCppiProxyDispatcher(board, 1, 0x64), 0x81, true));
            pm.SetCommands(new TelveriaPressureModuleCommands(pm.Feature, pm.PMCommParams));

            Assert.True(pm.Initialize());
            Assert.Equal("SN123", pm.SN);
            Assert.Equal("TPM", pm.ModuleCategory);
            Assert.True(pm.Feature.IsCalibrationDataReadSupport);
            Assert.True(pm.Channel.IsMultirange);
            Assert.Equal(2000, pm.Channel.UnionRange.URV);
            Assert.Equal(2000, pm.Channel.SelectedPressureFunctionalItem.InnerRange.URV);

            // With auto-range on, each reading picks the range. 150 and 195 kPa stay within the
            // 200 kPa range, while 500 kPa exceeds it and moves the selected item to the 2000 kPa
            // range.
            pm.Channel.SetIsAutoRangeEnabled(true);
            pm.Channel.SetProcessValues(PressureType.Gauge, PressureUnit.kPa, 150);
            Assert.Equal(200, pm.Channel.SelectedPressureFunctionalItem.InnerRange.URV);
            Assert.Equal(150, pm.Channel.VarMgr.Ref.PV.Value, 6);
            pm.Channel.SetProcessValues(PressureType.Gauge, PressureUnit.kPa, 195);
            Assert.Equal(200, pm.Channel.SelectedPressureFunctionalItem.InnerRange.URV);
            pm.Channel.SetProcessValues(PressureType.Gauge, PressureUnit.kPa, 500);
            Assert.Equal(2000, pm.Channel.SelectedPressureFunctionalItem.InnerRange.URV);

            // Zero succeeds because the table holds a reply for "W:ZERO:0". ResetZero is expected
            // to fail, because the board answers only the commands in its table and stays silent
            // for any other.
            Assert.True(pm.PMCommands.Zero(0));
            Assert.Contains("129:W:ZERO:0", board.Received);
            Assert.False(pm.PMCommands.ResetZero());
        }

        /// <summary>
        /// A control board that answers each proxy telegram with the module reply kept for its command.
        /// </summary>
        class ProxyBoard : ICommClient
        {
            readonly Dictionary<string, string> _Replies;
            readonly Queue<byte> _Output = new Queue<byte>();

            public ProxyBoard(Dictionary<string, string> replies) => _Replies = replies;

            public List<string> Received { get; } = new List<string>();
            public bool IsOpen => true;
            public int Available => _Output.Count;
            public bool Connect() => true;
            public void Disconnect() { }
            public void Send(string text) => Send(Encoding.UTF8.GetBytes(text));
            public void Send(byte[] buffer, int offset, int count) => Send(new List<byte>(buffer).GetRange(offset, count).ToArray());
            /// <summary>
            /// Throws InvalidOperationException when nothing is queued, as Queue.Dequeue does.
            /// </summary>
            public int ReceiveByte() => _Output.Dequeue();
            public void DiscardInputBuffer() => _Output.Clear();

            public int Receive(byte[] buffer, int offset, int count)
            {
                int n = 0;
                for (; n < count && _Output.Count > 0; n++) buffer[offset + n] = _Output.Dequeue();
                return n;
            }

            public void Send(byte[] buffer)
            {
                var request = new iCppiTelegram(buffer);
                // The block's first byte is left out of the text, and its decimal value is echoed
                // as the reply's leading field; trailing NULs are trimmed. For "129:W:ZERO:0" the
                // command is "W:ZERO:0", the name is "ZERO", and the reply block is that value
                // followed by ":F:ZERO". A ":" and the table data are appended only when the data
                // is not empty.
                string text = Encoding.ASCII.GetString(request.Block, 1, request.Block.Length - 1).TrimEnd('\0');
                Received.Add(text);
                string command = text.Substring(text.IndexOf(':') + 1);
                // A command missing from the table queues nothing, so Available stays 0 and the
                // caller sees no reply.
                if (!_Replies.TryGetValue(command, out var data)) return;
                string name = command.Split(':')[1];
                var reply = new iCppiTelegram(request.Address, request.Code,
                    Encoding.ASCII.GetBytes($"{request.Block[0]}:F:{name}" + (data.Length > 0 ? ":" + data : "")), iCppiTelegram.STATUS_OK).Telegram;
                foreach (var b in reply) _Output.Enqueue(b);
            }
        }
    }
}
