/*
 * Holds serial port settings. An unset StopBits is StopBits.None, which SerialPort rejects.
 */
using System.IO.Ports;

namespace IXVOTRA.NngComm.BusinessModel.SysData
{
    public class NngRS232
    {
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public StopBits COMStopBits { get; set; }
        public Parity COMParity { get; set; }
    }
}
