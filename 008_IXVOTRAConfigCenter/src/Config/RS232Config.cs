/*
 * Serial port settings with defaults of 9600 baud, 8 data bits, one stop bit and no parity, using
 * the System.IO.Ports enum types.
 */
namespace IXVOTRA.ConfigCenter.Config
{
    using System.IO.Ports;

    /// <summary>
    /// RS232的通讯配置保存
    /// </summary>
    public class RS232Config
    {
        public int BaudRate { get; set; } = 9600;

        public int DataBits { get; set; } = 8;

        public StopBits COMStopBits { get; set; } = StopBits.One;
        public Parity COMParity { get; set; } = Parity.None;

        public RS232Config()
        {
        }

        /// <summary>
        /// 通过已有的配置，快速生成一个新的配置
        /// </summary>
        /// <param name="config">通过已配置的对象</param>
        public RS232Config(RS232Config config) : this()
        {
            // Each field is copied by hand, so any field added to the class must also be copied
            // here.
            BaudRate = config.BaudRate;
            DataBits = config.DataBits;
            COMStopBits = config.COMStopBits;
            COMParity = config.COMParity;
        }

    }
}
