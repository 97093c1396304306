using System.IO.Ports;
using Obdalio.Comm.Client;

namespace Obdalio.Comm.Server
{
    /// <summary>
    /// Serves requests arriving on a serial port. A reader thread hands the received bytes to
    /// Protocol while the data handler is attached (from Start, or AddOnDataReceived); with it
    /// detached (RemoveOnDataReceived) the bytes stay in the port for whoever reads
    /// SerialClient.Client directly.
    /// </summary>
    public class XSerialServer
    {
        private Thread _ReaderThread;
        private volatile bool _IsRunning;
        private volatile bool _IsHandlerAttached;

        public IProtocol Protocol { get; set; }

        public XSerialClient SerialClient { get; private set; }

        public XSerialServer(IProtocol protocol, string portName, int baudRate, int dataBits, StopBits stopBits, Parity parity)
        {
            Protocol = protocol;
            SerialClient = new XSerialClient(portName, baudRate, parity, dataBits, stopBits);
        }

        /// <summary>Opens the port and starts serving; false when the port cannot be opened.</summary>
        public bool Start()
        {
            if (!SerialClient.Connect()) return false;
            _IsHandlerAttached = true;
            if (_ReaderThread == null)
            {
                _IsRunning = true;
                _ReaderThread = new Thread(ReadLoop) { IsBackground = true, Name = "XSerialServer" };
                _ReaderThread.Start();
            }
            return true;
        }

        public void Stop()
        {
            _IsRunning = false;
            _ReaderThread?.Join(1000);
            _ReaderThread = null;
            SerialClient.Disconnect();
        }

        public void AddOnDataReceived() => _IsHandlerAttached = true;

        public void RemoveOnDataReceived() => _IsHandlerAttached = false;

        private void ReadLoop()
        {
            var buffer = new List<byte>();
            var data = new byte[4096];
            while (_IsRunning)
            {
                try
                {
                    int available = SerialClient.Available;
                    if (_IsHandlerAttached && available > 0)
                    {
                        int count = SerialClient.Receive(data, 0, Math.Min(available, data.Length));
                        ProtocolFeed.OnReceived(Protocol, SerialClient, buffer, data, count);
                    }
                    else
                        Thread.Sleep(10);
                }
                catch (Exception)
                {
                    // The port was closed under the reader; Stop ends the loop.
                    Thread.Sleep(10);
                }
            }
        }
    }
}
