using System.IO.Ports;
using System.Text;

namespace Obdalio.Comm.Client
{
    /// <summary>
    /// A serial port as an ICommClient. Client is the SerialPort itself, so callers change its
    /// settings (baud rate, timeouts, handshake, port name) between Disconnect and Connect.
    /// </summary>
    public class XSerialClient : ICommClient
    {
        public SerialPort Client { get; private set; }

        public XSerialClient(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            Client = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
        }

        public bool IsOpen => Client.IsOpen;

        public int Available => Client.IsOpen ? Client.BytesToRead : 0;

        /// <summary>Opens the port; false when it cannot be opened.</summary>
        public bool Connect()
        {
            try
            {
                if (!Client.IsOpen)
                    Client.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Disconnect()
        {
            if (Client.IsOpen)
                Client.Close();
        }

        public void Send(byte[] buffer) => Send(buffer, 0, buffer.Length);

        public void Send(byte[] buffer, int offset, int count) => Client.Write(buffer, offset, count);

        public void Send(string text) => Send(Encoding.UTF8.GetBytes(text));

        public int Receive(byte[] buffer, int offset, int count) => Client.Read(buffer, offset, count);

        public int ReceiveByte() => Client.ReadByte();

        public void DiscardInputBuffer() => Client.DiscardInBuffer();

        public void DiscardOutputBuffer() => Client.DiscardOutBuffer();
    }
}
