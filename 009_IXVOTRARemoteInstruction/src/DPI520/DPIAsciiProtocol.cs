/*
 * Splits received bytes into text command frames. OnReceive scans the shared buffer for
 * terminators and wraps each complete frame, together with its terminator character, in an
 * AsciiRequest. It then removes the consumed bytes, so an unterminated tail stays in the buffer
 * for the next call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obdalio.Comm.Client;
using Obdalio.Comm.Server;

namespace IXVOTRA.Remote.Instruction.DPI520
{
    public class DPIAsciiProtocol : IProtocol
    {
        public Action<IRequest[]> Dispatcher { get; private set; }

        public DPIAsciiProtocol(Action<IRequest[]> dispatcher)
        {
            Dispatcher = dispatcher;
        }

        public IRequest[] OnReceive(ICommClient commClient, List<byte> buffer, int offset)
        {
            // Marks the start of the current frame. It begins at buffer position 0 whatever offset
            // is, then moves just past each terminator found.
            int offset2 = 0;
            List<AsciiRequest> arrRequest = new List<AsciiRequest>();

            int count = buffer.Count;
            int wait4CopyFrameLength;
            byte[] aryOfFrame;
            for (int i = offset; i < count; i++)
            {
                byte readByte = buffer[i];
                // LF, CR and backspace all end a frame, so "P5\r\n" yields a request for "P5" and
                // a second request with an empty frame.
                if (
                    readByte == 10 || readByte == 13 || readByte == 8
                    )
                {
                    #region Copy frame
                    wait4CopyFrameLength = i - offset2;
                    aryOfFrame = buffer.GetRange(offset2, wait4CopyFrameLength).ToArray();
                    // build new offset
                    offset2 = i + 1;
                    // Backspace is recorded as LF, so consumers see only LF or CR as the
                    // terminator.
                    if (readByte == 8)
                        readByte = 10;
                    var sb = new StringBuilder();
                    sb.Append((char)readByte);
                    arrRequest.Add(new AsciiRequest(commClient, aryOfFrame, sb.ToString()));
                    #endregion
                }
            }

            if (offset2 > 0)
            {
                // For "U2\rP1", the first three bytes are removed and "P1" waits for its
                // terminator.
                buffer.RemoveRange(0, offset2);
            }
            var result = arrRequest.ToArray();
            return result;
        }
    }
}
