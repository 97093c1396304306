using Obdalio.Comm.Client;

namespace Obdalio.Protocols.Cppi
{
    /// <summary>
    /// Sends a telegram and waits for the board's reply to it (same address and code). The
    /// dispatchers sharing one client take turns: each exchange holds the client locked.
    /// </summary>
    public class iCppiDispatcher
    {
        public ICommClient Client { get; private set; }

        public iCppiPolicy DefaultPolicy { get; set; } = new iCppiPolicy(500);

        public iCppiDispatcher(ICommClient client)
        {
            Client = client;
        }

        /// <summary>The reply, or null when the port is closed, fails, or no reply came in time.</summary>
        public iCppiTelegram Execute(iCppiTelegram telegram, iCppiPolicy policy = null)
        {
            policy ??= DefaultPolicy;
            lock (Client)
            {
                if (!Client.IsOpen) return null;
                try
                {
                    Client.DiscardInputBuffer();
                    Client.Send(telegram.Telegram);
                    return WaitReply(telegram, Environment.TickCount + policy.TimeoutMilliseconds);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads one frame at a time, never past its end, so bytes the board sends after the reply
        /// stay in the client for the caller.
        /// </summary>
        private iCppiTelegram WaitReply(iCppiTelegram request, int deadline)
        {
            var frame = new byte[iCppiTelegram.FrameOverhead + iCppiTelegram.MaxBlockLength];
            int filled = 0;
            while (Environment.TickCount - deadline < 0)
            {
                int needed = filled < 6 ? 1 : iCppiTelegram.FrameOverhead + (frame[4] << 8 | frame[5]) - filled;
                if (Client.Available <= 0)
                {
                    Thread.Sleep(1);
                    continue;
                }
                filled += Client.Receive(frame, filled, Math.Min(needed, Client.Available));
                int length;
                // Not a frame: drop the first byte and look for the next HEAD.
                while ((length = iCppiTelegram.FrameLength(frame, 0, filled)) < 0)
                    Array.Copy(frame, 1, frame, 0, --filled);
                if (length == 0) continue;

                var reply = new iCppiTelegram(new ArraySegment<byte>(frame, 0, length), -1);
                filled = 0;
                if (reply.Address == request.Address && reply.Code == request.Code)
                    return reply;
            }
            return null;
        }
    }
}
