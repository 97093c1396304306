using Obdalio.Comm.Client;

namespace Obdalio.Comm.Server
{
    /// <summary>
    /// A line of text; a reply is sent with the line's terminator (endChar) appended, whether it goes
    /// through Send or as text through Client, which is the connection seen through this request.
    /// </summary>
    public class AsciiRequest : IRequest, ICommClient
    {
        private readonly ICommClient _Connection;

        public ICommClient Client => _Connection == null ? null : this;

        public byte[] RcvBuffer { get; private set; }

        public string EndChar { get; private set; }

        public AsciiRequest(ICommClient client, byte[] frame, string endChar)
        {
            _Connection = client;
            RcvBuffer = frame;
            EndChar = endChar ?? string.Empty;
        }

        public void Send(string message)
        {
            _Connection.Send(message + EndChar);
        }

        bool ICommClient.IsOpen => _Connection.IsOpen;
        int ICommClient.Available => _Connection.Available;
        bool ICommClient.Connect() => _Connection.Connect();
        void ICommClient.Disconnect() => _Connection.Disconnect();
        void ICommClient.Send(byte[] buffer) => _Connection.Send(buffer);
        void ICommClient.Send(byte[] buffer, int offset, int count) => _Connection.Send(buffer, offset, count);
        int ICommClient.Receive(byte[] buffer, int offset, int count) => _Connection.Receive(buffer, offset, count);
        int ICommClient.ReceiveByte() => _Connection.ReceiveByte();
        void ICommClient.DiscardInputBuffer() => _Connection.DiscardInputBuffer();
    }
}
