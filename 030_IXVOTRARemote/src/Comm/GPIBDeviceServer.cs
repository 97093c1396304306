/*
 * Configures a serial-attached GPIB adapter and serves its port through an XSerialServer.
 * Initialize creates or re-targets that server, then Config stops it, opens a separate temporary
 * SerialPort with copied settings, exchanges "++" commands, closes the temporary port and restarts
 * the server; SetAddress follows the same stop, open, close, restart pattern. Queries wait up to 2
 * s after the last received data for a CRLF-ended reply, while setting commands wait a fixed 100
 * ms and fail only on an "Unrecognized command" reply. Start, Stop, Uninitialize and Protocol do
 * nothing, or return null, while no server exists.
 */
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using Obdalio.Comm.Server;

namespace IXVOTRA.Remote.Comm
{
    /// <summary>
    /// Holds at most one XSerialServer at a time; Config and SetAddress talk to the adapter on a
    /// short-lived SerialPort rather than on the server's own port.
    /// </summary>
    class GPIBDeviceServer
    {
        /// <summary>
        /// Config accepts GPIB primary addresses 0 through 30 inclusive and skips the ++addr
        /// command for anything outside, so 31 or -1 leave the adapter's address as it was.
        /// </summary>
        public const int ADDRESS_MIN = 0;
        public const int ADDRESS_MAX = 30;
        /// <summary>
        /// Appended to every command; SendQueryCommands also treats a reply as complete once the
        /// received text ends with this pair.
        /// </summary>
        public const string COMMAND_TERMINATOR = "\r\n";

        /// <summary>
        /// Null before Initialize and after Uninitialize; the members that use it check for null
        /// first.
        /// </summary>
        private XSerialServer? SerialServer { get; set; }

        /// <summary>
        /// Returns false with no change when comPort is not among the names SerialPort.GetPortNames
        /// reports. The first call builds the server at 115200 baud, 8 data bits, one stop bit, no
        /// parity, with RTS handshake and DTR on; a later call keeps all of that and only changes
        /// the port name. Returns true once Config has run, whether or not the adapter answered.
        /// </summary>
        public bool Initialize(string comPort, int address)
        {
            if (!SerialPort.GetPortNames().Contains(comPort)) return false;
            SerialPort sport;
            if (SerialServer == null)
            {
                SerialServer = new XSerialServer(null, comPort, 115200, 8, StopBits.One, Parity.None);
                sport = SerialServer.SerialClient.Client;
                sport.Handshake = Handshake.RequestToSend;
                sport.DtrEnable = true;
                // Mono's SerialPort does not implement these two settings and throws on setting them.
                if (Type.GetType("Mono.Runtime") == null)
                {
                    sport.DiscardNull = false;
                    sport.ParityReplace = 0;
                }
            }
            else
            {
                sport = SerialServer.SerialClient.Client;
                // Only the name changes on reuse, so the baud rate and framing stay as they were
                // when the server was first built.
                sport.PortName = comPort;
            }

            // Config restarts the server in its finally block, so the server is running when
            // Initialize returns even if Start is never called.
            Config(address);

            return true;
        }

        public void Start()
        {
            if (SerialServer != null)
                SerialServer.Start();
        }

        public void Stop()
        {
            if (SerialServer != null)
                SerialServer.Stop();
        }

        /// <summary>
        /// Stops and discards the server; a later Initialize builds a new one from scratch.
        /// </summary>
        public void Uninitialize()
        {
            if (SerialServer != null)
            {
                SerialServer.Stop();
                SerialServer = null;
            }
        }

        /// <summary>
        /// Copies the port name, baud rate, data bits, stop bits, parity and RTS state from the
        /// server's port onto sp, and applies the same handshake and DTR setting Initialize uses,
        /// so the temporary port talks to the adapter with identical framing. Does nothing when
        /// either argument is null, leaving sp at SerialPort defaults.
        /// </summary>
        private void SetSerialPortSettings(SerialPort sp, XSerialServer? serialServer)
        {
            if (serialServer != null && sp != null)
            {
                var instSP = SerialServer.SerialClient.Client;
                sp.PortName = instSP.PortName;
                sp.BaudRate = instSP.BaudRate;
                sp.DataBits = instSP.DataBits;
                sp.StopBits = instSP.StopBits;
                sp.Parity = instSP.Parity;
                sp.RtsEnable = instSP.RtsEnable;
                sp.Handshake = Handshake.RequestToSend;
                sp.DtrEnable = true;
                if (Type.GetType("Mono.Runtime") == null)
                {
                    sp.DiscardNull = false;
                    sp.ParityReplace = 0;
                }
            }
        }
        /// <summary>
        /// 获取配置参数
        /// </summary>
        public void Config(int address)
        {
            // The server is stopped before the temporary port opens, so the COM port is free when
            // this port claims it.
            SerialPort sp = new SerialPort();
            if (SerialServer != null)
            {
                if (SerialServer.SerialClient.IsOpen)
                    SerialServer.Stop();
            }
            SetSerialPortSettings(sp, SerialServer);
            try
            {
                sp.Open();

                // Each setting is read first and written only when it differs from the wanted
                // value; if the read fails, that setting is left untouched. Auto-save is handled
                // first, then mode 0, EOT output on with LF as the EOT character, EOI on, EOS on,
                // and finally the address.
                if (Cmd_GetAutoSaveCfgEnable(sp, out bool autoSaveEn))
                {
                    if (!autoSaveEn) { Cmd_SetAutoSaveCfgEnable(sp, true); }
                }
                if (Cmd_GetMode(sp, out int mode))
                {
                    if (mode != 0) { Cmd_SetMode(sp, 0); }
                }
                if (Cmd_GetEOTEnable(sp, out bool en))
                {
                    if (!en) { Cmd_SetEOTEnable(sp, true); }
                }
                // The wanted EOT character is '\n', sent as "++eot_char 10".
                if (Cmd_GetEOTChar(sp, out char eot) && eot != '\n')
                {
                    if (eot != '\n')
                        Cmd_SetEOTChar(sp, '\n');
                }
                if (Cmd_GetEOIEnable(sp, out en))
                {
                    if (!en)
                        Cmd_SetEOIEnable(sp, true);
                }
                if (Cmd_GetEOSEnable(sp, out en))
                {
                    if (!en)
                        Cmd_SetEOSEnable(sp, true);
                }
                // Sent whenever the address is in range, without reading the current address
                // first.
                if (address >= ADDRESS_MIN && address <= ADDRESS_MAX)
                {
                    Cmd_SetAddress(sp, address);
                }
            }
            catch
            {
            }

            finally
            {
                // Runs whether the exchange succeeded or threw: the temporary port is closed and
                // the server restarted; exceptions are discarded, so Config gives the caller no
                // indication of failure.
                sp?.Close();
                SerialServer?.Start();
            }
        }

        /// <summary>
        /// Returns false only when the adapter rejects "++addr". If the address query fails, the
        /// address already matches (current 5, requested 5, so nothing is sent) or an exception
        /// occurs, the result stays true.
        /// </summary>
        public bool SetAddress(int address)
        {
            SerialPort sp = new SerialPort();
            if (SerialServer != null)
            {
                if (SerialServer.SerialClient.IsOpen)
                    SerialServer.Stop();
            }
            SetSerialPortSettings(sp, SerialServer);
            bool result = true;
            try
            {
                sp.Open();

                if (Cmd_GetAddress(sp, out int currentAddress))
                {
                    if (address != currentAddress)
                    {
                        result = Cmd_SetAddress(sp, address);
                    }
                }
            }
            catch
            {

            }
            finally
            {
                sp?.Close();
                SerialServer?.Start();
            }
            return result;
        }
        /// <summary>
        /// ++addr 获取地址
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool Cmd_GetAddress(SerialPort sp, out int address)
        {
            // Stays -1 only when the query itself fails; if the reply is not an integer,
            // int.TryParse leaves 0 and the method returns false.
            address = -1;
            if (SendQueryCommands(sp, "++addr", COMMAND_TERMINATOR, out string resp))
            {
                return int.TryParse(resp, out address);
            }
            return false;
        }
        /// <summary>
        /// ++addr {Primary address} 设置地址
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool Cmd_SetAddress(SerialPort sp, int address)
        {
            // Address 12 writes "++addr 12\r\n"; success means no reply starting with
            // "Unrecognized command" arrived within 100 ms.
            if (SendSettingCommands(sp, $"++addr {address}", COMMAND_TERMINATOR))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// ++mode {0|1} 获取模式
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public bool Cmd_GetMode(SerialPort sp, out int mode)
        {
            // Same rule as Cmd_GetAddress: -1 when no reply arrives, 0 with false when the reply
            // is not an integer.
            mode = -1;
            if (SendQueryCommands(sp, "++mode", COMMAND_TERMINATOR, out string resp))
            {
                return int.TryParse(resp, out mode);
            }
            return false;
        }
        /// <summary>
        /// ++mode {0|1} 设置模式
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public bool Cmd_SetMode(SerialPort sp, int mode)
        {
            // Config always requests mode 0.
            if (SendSettingCommands(sp, $"++mode {mode}", COMMAND_TERMINATOR))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// ++savecfg {0|1} 获取 保存 参数使能
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="autoSaveEnable"></param>
        /// <returns></returns>
        public bool Cmd_GetAutoSaveCfgEnable(SerialPort sp, out bool autoSaveEnable)
        {
            // A reply of exactly 1 means enabled; any other integer, such as 0 or 2, reports false
            // while the method still returns true.
            autoSaveEnable = false;
            if (SendQueryCommands(sp, "++savecfg", COMMAND_TERMINATOR, out string resp))
            {
                if (int.TryParse(resp, out int result))
                {
                    autoSaveEnable = result == 1;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ++savecfg {0|1} 设置 保存 参数使能
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="autoSaveEnable"></param>
        /// <returns></returns>
        public bool Cmd_SetAutoSaveCfgEnable(SerialPort sp, bool autoSaveEnable)
        {
            // The flag is sent as 1 or 0, so true writes "++savecfg 1".
            if (SendSettingCommands(sp, $"++savecfg {(autoSaveEnable ? 1 : 0)}", COMMAND_TERMINATOR))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// ++eot_enable {0|1} 获取 终止符输出 使能
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="enable"></param>
        /// <returns></returns>
        public bool Cmd_GetEOTEnable(SerialPort sp, out bool enable)
        {
            // Parsed like the auto-save flag: only 1 counts as enabled.
            enable = false;
            if (SendQueryCommands(sp, "++eot_enable", COMMAND_TERMINATOR, out string resp))
            {
                if (int.TryParse(resp, out int result))
                {
                    enable = result == 1;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ++eot_enable {0|1} 设置 终止符输出 使能
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="enable"></param>
        /// <returns></returns>
        public bool Cmd_SetEOTEnable(SerialPort sp, bool enable)
        {
            if (SendSettingCommands(sp, $"++eot_enable {(enable ? 1 : 0)}", COMMAND_TERMINATOR))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// eot_char {byte value of EOT Character} 获取 终止符（10/13）
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="eotChar"></param>
        /// <returns></returns>
        public bool Cmd_GetEOTChar(SerialPort sp, out char eotChar)
        {
            // The reply is the character's decimal byte value, so "10" gives '\n' and "13" gives
            // '\r'; text outside 0–255 fails the parse and the method returns false with eotChar
            // left as NUL.
            eotChar = (char)0x0;
            if (SendQueryCommands(sp, "++eot_char", COMMAND_TERMINATOR, out string resp))
            {
                if (byte.TryParse(resp, out byte data))
                {
                    eotChar = (char)data;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// eot_char {byte value of EOT Character} 设置 终止符（10/13）
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="eotChar"></param>
        /// <returns></returns>
        public bool Cmd_SetEOTChar(SerialPort sp, char eotChar)
        {
            // The char is cast to byte and sent as a decimal number, so '\n' becomes "++eot_char
            // 10".
            if (SendSettingCommands(sp, $"++eot_char {(byte)eotChar}", COMMAND_TERMINATOR))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// ++eoi {0|1} 获取 EOI assertion 使能
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="enable"></param>
        /// <returns></returns>
        public bool Cmd_GetEOIEnable(SerialPort sp, out bool enable)
        {
            // Same parsing rule: only a reply of 1 counts as enabled.
            enable = false;
            if (SendQueryCommands(sp, "++eoi", COMMAND_TERMINATOR, out string resp))
            {
                if (int.TryParse(resp, out int result))
                {
                    enable = result == 1;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ++eoi {0|1} 设置 EOI assertion 使能
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="enable"></param>
        /// <returns></returns>
        public bool Cmd_SetEOIEnable(SerialPort sp, bool enable)
        {
            if (SendSettingCommands(sp, $"++eoi {(enable ? 1 : 0)}", COMMAND_TERMINATOR))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// ++eos {0|1} 获取 替换CR|LF Enable
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="enable"></param>
        /// <returns></returns>
        public bool Cmd_GetEOSEnable(SerialPort sp, out bool enable)
        {
            enable = false;
            if (SendQueryCommands(sp, "++eos", COMMAND_TERMINATOR, out string resp))
            {
                if (int.TryParse(resp, out int result))
                {
                    enable = result == 1;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ++eos {0|1} 设置 替换CR|LF Enable
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="enable"></param>
        /// <returns></returns>
        public bool Cmd_SetEOSEnable(SerialPort sp, bool enable)
        {
            if (SendSettingCommands(sp, $"++eos {(enable ? 1 : 0)}", COMMAND_TERMINATOR))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 一问一答
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="terminator"></param>
        /// <param name="resp"></param>
        /// <returns></returns>
        public static bool SendQueryCommands(SerialPort sp, string cmd, string terminator, out string resp)
        {
            // Writes cmd plus terminator, then polls every 5 ms and appends whatever bytes have
            // arrived. The reply is complete when the accumulated text ends with
            // COMMAND_TERMINATOR, whatever terminator was passed; all trailing CR and LF
            // characters are then trimmed, so "12\r\n" yields "12". Returns false with an empty
            // resp when the port is closed or the 2 s limit passes.
            resp = string.Empty;
            if (sp == null || !sp.IsOpen) return false;
            sp.Write(cmd + terminator);
            // Time of the last received data; it is reset on each chunk, so the 2 s limit counts
            // from the latest data rather than from the write, and a reply that keeps trickling in
            // keeps the loop alive.
            DateTime dTODO = DateTime.Now;
            TimeSpan delta = default;
            TimeSpan TIME_DELAY = new TimeSpan(0, 0, 2);
            bool ok = false;
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                Thread.Sleep(5);
                // Mono's ReadExisting waits for data when none is there, so it is read only when some is.
                string r = sp.BytesToRead > 0 ? sp.ReadExisting() : string.Empty;
                if (r.Length > 0)
                {
                    sb.Append(r);
                    if (sb.ToString().EndsWith(COMMAND_TERMINATOR))
                    {
                        resp = sb.ToString().TrimEnd('\r', '\n');
                        ok = true;
                        break;
                    }
                    dTODO = DateTime.Now;
                }

                delta = DateTime.Now - dTODO;
                // CompareTo below zero means the elapsed time exceeds the limit, so 2.003 s after
                // the last data ends the loop.
                if (TIME_DELAY.CompareTo(delta) < 0)
                {
                    break;
                }
            }

            return ok;
        }
        /// <summary>
        /// 设置指令
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="terminator"></param>
        /// <returns></returns>
        public static bool SendSettingCommands(SerialPort sp, string cmd, string terminator)
        {
            // No reply is required: because the start time is never reset, the loop always runs
            // about 100 ms and discards any received text unless a chunk begins with "Unrecognized
            // command", which makes the result false at once. A null or closed port also gives
            // false.
            if (sp == null || !sp.IsOpen) return false;
            sp.Write(cmd + terminator);
            DateTime dTODO = DateTime.Now;
            TimeSpan delta = default;
            TimeSpan TIME_DELAY = new TimeSpan(0, 0, 0, 0, 100);
            bool ok = true;
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                Thread.Sleep(5);
                string r = sp.BytesToRead > 0 ? sp.ReadExisting() : string.Empty;
                if (r.Length > 0 && (r.StartsWith("Unrecognized command")))
                {
                    ok = false;
                    break;
                }

                delta = DateTime.Now - dTODO;
                if (TIME_DELAY.CompareTo(delta) < 0)
                {
                    break;
                }
            }

            return ok;
        }

        /// <summary>
        /// Passes through to the server's protocol; a value set while no server exists is dropped,
        /// and the getter then returns null.
        /// </summary>
        public IProtocol? Protocol
        {
            get
            {
                if (SerialServer != null)
                    return SerialServer.Protocol;
                return null;
            }
            set
            {
                if (SerialServer != null)
                    SerialServer.Protocol = value;
            }
        }
    }

}
