/*
 * Exercises the serial protocols over a pty pair. A background task plays the board, reading one
 * whole request from the Device end and sending back handcrafted frames, while the dispatcher
 * under test runs on the Program end. The iCppi tests cover OK and CError replies, skipping a
 * reply with another code, and leaving forwarded bytes unread. The loader test feeds the
 * CSTLoaderV2 parser byte by byte, carrying its state between calls.
 */
using System.Text;
using Obdalio.Comm.Client;
using Obdalio.Protocols.Cppi;
using Obdalio.Protocols.CppiV3;
using Obdalio.Protocols.CSTLoaderV2;
using Xunit;

namespace IXVOTRA.Tests.Comm
{
    public class BoardProtocolTests : IClassFixture<PtyPair>
    {
        private readonly PtyPair _Cable;

        public BoardProtocolTests(PtyPair cable)
        {
            _Cable = cable;
            // The pty pair is shared by every test in the class, so bytes left from a previous
            // test are discarded before this one reads a request.
            cable.Device.DiscardInputBuffer();
        }

        // The board's side of iCppi, from the frame layout documented at iCppiTelegram.
        private static byte[] CppiReply(byte address, ushort code, byte status, short error, byte[] block)
        {
            // Builds the layout: four marker bytes, then big-endian block length, code, address,
            // status and error, then the block. The 28-byte ident reply gives length bytes 0x00,
            // 0x1C.
            var frame = new List<byte> { 0xAA, 0xBB, 0xCC, 0xDD, (byte)(block.Length >> 8), (byte)block.Length, (byte)(code >> 8), (byte)code, address, status, (byte)(error >> 8), (byte)error };
            frame.AddRange(block);
            // The CRC covers everything after the leading markers up to the end of the block. It
            // is appended big-endian, followed by the markers in reverse order.
            ushort crc = PtyPair.Crc(frame.Skip(4));
            frame.Add((byte)(crc >> 8));
            frame.Add((byte)crc);
            frame.AddRange(new byte[] { 0xDD, 0xCC, 0xBB, 0xAA });
            return frame.ToArray();
        }

        // Answers one request: reads it whole and sends what answer makes of it.
        private Task<iCppiTelegram> Board(Func<iCppiTelegram, byte[]> answer)
        {
            // LongRunning puts the blocking reads on their own thread, so they don't hold a pool
            // thread while the dispatcher waits.
            return Task.Factory.StartNew(() =>
            {
                var header = PtyPair.Read(_Cable.Device, 6);
                // Reads the first six bytes to learn the block length, then the rest of the frame,
                // which is that length plus the fixed overhead minus the six bytes already read.
                var rest = PtyPair.Read(_Cable.Device, (header[4] << 8 | header[5]) + iCppiTelegram.FrameOverhead - 6);
                var request = iCppiTelegram.Parse(header.Concat(rest).ToArray(), 0, header.Length + rest.Length, out _).Single();
                _Cable.Device.Send(answer(request));
                return request;
            }, TaskCreationOptions.LongRunning);
        }

        [Fact]
        public async Task CppiRequestReachesTheBoardAndItsReplyComesBack()
        {
            var board = Board(request => CppiReply(request.Address, request.Code, iCppiTelegram.STATUS_OK, 0, Encoding.ASCII.GetBytes("IXVOTRA-HP V1.0.0.0 CRC=ABCD")));

            var reply = new iCppiDispatcher(_Cable.Program).Execute(new iCppiTelegram(1, 6, new byte[] { 7 }));

            var request = await board;
            Assert.Equal(((byte)1, (ushort)6), (request.Address, request.Code));
            Assert.Equal(new byte[] { 7 }, request.Block);
            Assert.True(iCppiTelegram.IsStatusOk(reply));
            Assert.Equal("IXVOTRA-HP V1.0.0.0 CRC=ABCD", Encoding.ASCII.GetString(reply.Block, 0, reply.Length));
        }

        [Fact]
        public void CErrorReplyCarriesItsCodeAndIsNotOk()
        {
            // Not awaited: Execute returns only once the board has replied, and the reply carries
            // no block.
            Board(request => CppiReply(request.Address, request.Code, iCppiTelegram.STATUS_CERROR, (short)CPPIC_ERR.F_NOARCHIVEDATE, new byte[0]));

            var reply = new iCppiDispatcher(_Cable.Program).Execute(new iCppiTelegram(1, 0x22D, new byte[] { 1 }), new iCppiPolicy(1000));

            Assert.False(iCppiTelegram.IsStatusOk(reply));
            Assert.True(iCppiTelegram.IsStatusCError(reply));
            Assert.Equal((short)CPPIC_ERR.F_NOARCHIVEDATE, reply.ErrorCode);
        }

        // The updater's forwarding mode: after the OK, the board's forwarded telegrams stay in the port for the caller to parse.
        [Fact]
        public void BytesAfterTheReplyStayForTheCallerAndAnotherCodeIsNoReply()
        {
            var forwarded = CppiReply(1, 0x68, iCppiTelegram.STATUS_OK, 0, new byte[] { 0xA5, 0x5A });
            // The board first answers with code 0x12C, which doesn't match the request. The
            // matching OK follows, then one extra telegram. The test expects the dispatcher to
            // skip the mismatch and return the OK without consuming the extra bytes.
            Board(request => CppiReply(1, 0x12C, iCppiTelegram.STATUS_OK, 0, new byte[0])
                .Concat(CppiReply(1, request.Code, iCppiTelegram.STATUS_OK, 0, new byte[0])).Concat(forwarded).ToArray());
            var dispatcher = new iCppiDispatcher(_Cable.Program);

            Assert.True(iCppiTelegram.IsStatusOk(dispatcher.Execute(new iCppiTelegram(1, 0x67, new byte[] { 9 }))));

            var rest = PtyPair.Read(_Cable.Program, forwarded.Length);
            var telegrams = iCppiTelegram.Parse(rest, 0, rest.Length, out int next);
            Assert.Equal((ushort)0x68, telegrams.Single().Code);
            // next equal to the length shows the forwarded bytes form exactly one whole telegram.
            Assert.Equal(rest.Length, next);

            Board(request => CppiReply(1, 0x12C, iCppiTelegram.STATUS_OK, 0, new byte[0]));
            // Only a mismatched code arrives this time, so Execute is expected to give up with
            // null under the shorter policy.
            Assert.Null(dispatcher.Execute(new iCppiTelegram(1, 0x66), new iCppiPolicy(300)));
        }

        [Fact]
        public async Task CppiV3RequestIsAnsweredByTheModule()
        {
            // The electrical module's side: reply from target to source, same function and serial number, result 0 then the data.
            var module = Task.Factory.StartNew(() =>
            {
                var header = PtyPair.Read(_Cable.Device, CppiV3Telegram.HeaderLength);
                // The CppiV3 length is little-endian in header bytes 2 and 3, and two more bytes
                // follow the data.
                var request = new CppiV3Telegram(header.Concat(PtyPair.Read(_Cable.Device, (header[2] | header[3] << 8) + 2)).ToArray());
                // Source and target are swapped so the reply returns to the sender, with the same
                // function code and serial number.
                var reply = new CppiV3Telegram(request.Version, request.SourceAddress, request.TargetAddress, request.FunctionCode, request.SerialNumber,
                    new byte[] { 0 }.Concat(request.Data).Concat(Encoding.ASCII.GetBytes("SN1")).ToArray());
                _Cable.Device.Send(reply.Telegram);
                return request;
            }, TaskCreationOptions.LongRunning);

            var response = new CppiV3Dispatcher(_Cable.Program).Execute(
                new CppiV3Telegram(CppiV3TelegramVersion.GS, 0x012000, 0x012100, 0x0104, 0, new byte[] { 2 }), new CppiV3Policy(3000));

            Assert.True((await module).IsOK());
            Assert.True(response.IsOK() && response.IsResponseSuccess());
            // ResponseData drops the leading result byte, leaving the request data {2} followed by
            // "SN1".
            Assert.Equal(new byte[] { 2 }.Concat(Encoding.ASCII.GetBytes("SN1")), response.ResponseData);
        }
    }

    public class LoaderProtocolTests
    {
        // HandShake_HardReset feeds the parser one byte at a time, with noise before the frame.
        [Fact]
        public void LoaderResponseIsParsedOnlyOnceWholeAndWithItsCrc()
        {
            var frame = new CSTLoaderV2Command(0xC0, 0x01, GlobalConstCommandCodeV2.HandShake, new byte[] { 0, 0x42 }).Telegram;
            var corrupt = frame.ToArray();
            // Flipping byte 8 breaks the first copy's check. Only the intact copy after it should
            // parse.
            corrupt[8] ^= 0xFF;
            var buffer = new List<byte>();
            int index = 0, scanIndex = 0;
            bool b1 = false, b2 = false;
            var parsed = new List<CSTLoaderV2Response>();
            foreach (byte b in new byte[] { 0xA5, 0x00 }.Concat(corrupt).Concat(frame))
            {
                buffer.Add(b);
                // index, b1, b2 and scanIndex are the parser's state and must persist between
                // calls, just as buffer keeps every byte received so far.
                var response = CSTLoaderV2Dispatcher.DataParse(buffer, ref index, ref b1, ref b2, ref scanIndex);
                if (response != null) parsed.Add(response);
            }

            // scanIndex reaching the buffer's end shows the noise and the corrupt frame were both
            // scanned past.
            Assert.Equal(buffer.Count, scanIndex);
            Assert.True(parsed.Single().IsOK());
            // Of the data {0, 0x42}, the test expects the 0 to be read as status and only 0x42 as
            // the block.
            Assert.Equal(new byte[] { 0x42 }, parsed.Single().Block);
        }
    }
}
