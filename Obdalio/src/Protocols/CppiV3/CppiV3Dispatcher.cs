using Obdalio.Comm.Client;

namespace Obdalio.Protocols.CppiV3
{
    /// <summary>
    /// Sends a telegram and waits for its reply: a frame from the request's target to its source
    /// with the same function code and serial number.
    /// </summary>
    public class CppiV3Dispatcher
    {
        public ICommClient Client { get; private set; }

        public CppiV3Policy DefaultPolicy { get; set; } = new CppiV3Policy(200);

        public CppiV3Dispatcher(ICommClient client)
        {
            Client = client;
        }

        /// <summary>The reply, or null when none came in time.</summary>
        public CppiV3Telegram Execute(CppiV3Telegram telegram, CppiV3Policy policy = null)
        {
            policy ??= DefaultPolicy;
            lock (Client)
            {
                Client.DiscardInputBuffer();
                Client.Send(telegram.Telegram);
                int deadline = Environment.TickCount + policy.TimeoutMilliseconds;
                var frame = new byte[CppiV3Telegram.HeaderLength + CppiV3Telegram.MaxDataLength + 2];
                int filled = 0;
                while (Environment.TickCount - deadline < 0)
                {
                    int length;
                    // Not a frame: drop the first byte and look for the next SOF.
                    while ((length = CppiV3Telegram.FrameLength(frame, filled)) < 0)
                        Array.Copy(frame, 1, frame, 0, --filled);
                    if (length > 0)
                    {
                        var reply = new CppiV3Telegram(frame.Take(length).ToArray());
                        Array.Copy(frame, length, frame, 0, filled -= length);
                        if (reply.TargetAddress == telegram.SourceAddress && reply.SourceAddress == telegram.TargetAddress &&
                            reply.FunctionCode == telegram.FunctionCode && reply.SerialNumber == telegram.SerialNumber)
                            return reply;
                        continue;
                    }
                    if (Client.Available <= 0)
                    {
                        Thread.Sleep(1);
                        continue;
                    }
                    filled += Client.Receive(frame, filled, Math.Min(frame.Length - filled, Client.Available));
                }
            }
            return null;
        }
    }
}
