using Obdalio.Comm.Client;

namespace Obdalio.Comm.Server
{
    /// <summary>A line of text; a reply is sent with the line's terminator (endChar) appended.</summary>
    public class AsciiRequest : IRequest
    {
        public ICommClient Client { get; private set; }

        public byte[] RcvBuffer { get; private set; }

        public string EndChar { get; private set; }

        public AsciiRequest(ICommClient client, byte[] frame, string endChar)
        {
            Client = client;
            RcvBuffer = frame;
            EndChar = endChar ?? string.Empty;
        }

        public void Send(string message)
        {
            Client.Send(message + EndChar);
        }
    }
}
