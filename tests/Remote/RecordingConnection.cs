/*
 * Stands in for a client connection: every Send overload adds the text it was given, bytes decoded
 * as UTF-8, to a blocking collection, while reads return nothing and the connection always reports
 * itself open.
 */
using System.Collections.Concurrent;
using System.Text;
using Obdalio.Comm.Client;

namespace IXVOTRA.Tests.Remote
{
    /// <summary>A client connection that keeps what the instruction set sends back to it.</summary>
    internal class RecordingConnection : ICommClient
    {
        /// <summary>
        /// Tests call TryTake with a timeout on this, so a reply that never arrives gives false
        /// instead of a hang.
        /// </summary>
        public readonly BlockingCollection<string> Sent = new BlockingCollection<string>();
        public bool IsOpen => true;
        public int Available => 0;
        public bool Connect() => true;
        public void Disconnect() { }
        public void Send(byte[] buffer) => Send(buffer, 0, buffer.Length);
        public void Send(byte[] buffer, int offset, int count) => Sent.Add(Encoding.UTF8.GetString(buffer, offset, count));
        public void Send(string text) => Sent.Add(text);
        public int Receive(byte[] buffer, int offset, int count) => 0;
        public int ReceiveByte() => -1;
        public void DiscardInputBuffer() { }
    }
}
