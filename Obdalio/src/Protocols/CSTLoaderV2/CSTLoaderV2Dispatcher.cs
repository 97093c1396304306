using Obdalio.Comm.Client;

namespace Obdalio.Protocols.CSTLoaderV2
{
    /// <summary>Sends a command to the loader and waits for the response with the same code.</summary>
    public class CSTLoaderV2Dispatcher
    {
        public ICommClient Client { get; private set; }

        public CSTLoaderV2Policy DefaultPolicy { get; set; } = new CSTLoaderV2Policy(500);

        public CSTLoaderV2Dispatcher(ICommClient client)
        {
            Client = client;
        }

        /// <summary>The response; when none came in time, one that is not OK.</summary>
        public CSTLoaderV2Response Execute(CSTLoaderV2Command command, CSTLoaderV2Policy policy = null)
        {
            policy ??= DefaultPolicy;
            lock (Client)
            {
                Client.DiscardInputBuffer();
                Client.Send(command.Telegram);
                int deadline = Environment.TickCount + policy.TimeoutMilliseconds;
                var buffer = new List<byte>();
                int index = 0, scanIndex = 0;
                bool b1 = false, b2 = false;
                while (Environment.TickCount - deadline < 0)
                {
                    if (Client.Available <= 0)
                    {
                        Thread.Sleep(1);
                        continue;
                    }
                    buffer.Add((byte)Client.ReceiveByte());
                    var response = DataParse(buffer, ref index, ref b1, ref b2, ref scanIndex);
                    if (response != null && response.Code == command.Code)
                        return response;
                }
            }
            return new CSTLoaderV2Response(new List<byte>());
        }

        /// <summary>
        /// Looks for a whole response frame in buffer as it grows, keeping its state between calls:
        /// scanIndex is the next byte to look at, b1/b2 whether the two header bytes were found,
        /// index where that header starts. Returns the frame once whole and its CRC matches (a bad
        /// one is skipped), else null.
        /// </summary>
        public static CSTLoaderV2Response DataParse(List<byte> buffer, ref int index, ref bool b1, ref bool b2, ref int scanIndex)
        {
            while (scanIndex < buffer.Count || (b2 && buffer.Count >= index + CSTLoaderV2Command.HeaderLength))
            {
                if (!b1)
                {
                    if (buffer[scanIndex] == CSTLoaderV2Command.Header1)
                    {
                        b1 = true;
                        index = scanIndex;
                    }
                    scanIndex++;
                    continue;
                }
                if (!b2)
                {
                    // A byte other than the second header byte may itself be a first one.
                    if (buffer[scanIndex] == CSTLoaderV2Command.Header2)
                    {
                        b2 = true;
                        scanIndex++;
                    }
                    else
                        b1 = false;
                    continue;
                }

                if (buffer.Count < index + CSTLoaderV2Command.HeaderLength) return null;
                int length = CSTLoaderV2Command.HeaderLength + (buffer[index + 5] << 8 | buffer[index + 6]) + 2;
                if (buffer.Count < index + length) return null;

                b1 = b2 = false;
                var response = new CSTLoaderV2Response(buffer.GetRange(index, length));
                if (response.IsValid)
                {
                    scanIndex = index + length;
                    return response;
                }
                scanIndex = index + 1;
            }
            return null;
        }
    }
}
