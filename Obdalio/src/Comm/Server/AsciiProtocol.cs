using Obdalio.Comm.Client;

namespace Obdalio.Comm.Server
{
    /// <summary>
    /// Text lines: cuts the received bytes at CR, LF or CR LF; empty lines are dropped. Replies end
    /// with endChar when one is given (not null or empty), else with the terminator the request came with.
    /// </summary>
    public class AsciiProtocol : IProtocol
    {
        public Action<IRequest[]> Dispatcher { get; private set; }

        public string EndChar { get; private set; }

        public AsciiProtocol(Action<IRequest[]> dispatcher, string endChar = null)
        {
            Dispatcher = dispatcher;
            EndChar = endChar;
        }

        public IRequest[] OnReceive(ICommClient commClient, List<byte> buffer, int offset)
        {
            var requests = new List<IRequest>();
            int frameStart = 0;
            for (int i = Math.Max(offset, 0); i < buffer.Count; i++)
            {
                byte b = buffer[i];
                if (b != '\r' && b != '\n') continue;

                int frameLength = i - frameStart;
                string terminator = ((char)b).ToString();
                // A CR directly followed by LF ends one line, not two.
                if (b == '\r' && i + 1 < buffer.Count && buffer[i + 1] == '\n')
                {
                    terminator = "\r\n";
                    i++;
                }
                if (frameLength > 0)
                    requests.Add(new AsciiRequest(commClient, buffer.GetRange(frameStart, frameLength).ToArray(), string.IsNullOrEmpty(EndChar) ? terminator : EndChar));
                frameStart = i + 1;
            }
            if (frameStart > 0)
                buffer.RemoveRange(0, frameStart);
            return requests.ToArray();
        }
    }
}
