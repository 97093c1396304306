namespace Obdalio.Comm.Client
{
    /// <summary>
    /// A byte-stream connection (serial port, TCP connection, UDP peer) as every dispatcher and
    /// server request uses it.
    /// </summary>
    public interface ICommClient
    {
        bool IsOpen { get; }

        /// <summary>Bytes received and not yet read.</summary>
        int Available { get; }

        bool Connect();

        void Disconnect();

        void Send(byte[] buffer);

        void Send(byte[] buffer, int offset, int count);

        /// <summary>Sends the text as UTF-8 bytes, adding nothing.</summary>
        void Send(string text);

        /// <summary>Reads up to count bytes, at least one (waits for it); returns how many were read.</summary>
        int Receive(byte[] buffer, int offset, int count);

        /// <summary>Reads one byte (waits for it).</summary>
        int ReceiveByte();

        /// <summary>Drops the bytes received and not yet read.</summary>
        void DiscardInputBuffer();
    }
}
