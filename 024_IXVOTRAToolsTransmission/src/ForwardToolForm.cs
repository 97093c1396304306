/*
 * Bridges a serial port and TCP clients, and pulls framed live-data packets out of the serial
 * stream to forward them over an NNG request socket. Start opens COM3 and a TCP listener. A
 * listener thread accepts clients, and a thread for each client copies TCP bytes to the serial
 * port. Serial bytes go back to the current TCP stream and also, as hex text, into a buffer where
 * ForwardToNng looks for frames between AA-BB-CC-DD and DD-CC-BB-AA. Matching frames go to a
 * single background sender that posts the latest frame through SendAndReceive. The fields
 * tcpClient and stream are shared by the UI, listener, client and serial threads.
 */
using System;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using System.Data.SqlTypes;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;
using Obdalio.Message.NNG.Protocols;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.Common.Model;

namespace IXVOTRA.Tools.Transmission
{
    public partial class ForwardToolForm : Form
    {
        #region 字段
        private SerialPort Controller = null;//串口
        private TcpClient tcpClient = null;//TCP客户端
        private TcpListener tcpService = null;//TCP服务端
        private Thread ThTcpListen = null;//TCP服务端监听线程
        private bool ExitTcpListenThreadFlag = false;//退出TCP监听线程标志
        NetworkStream stream = null;//网络流

        private Req reqInstance = null;//通信请求客户端
        private bool reqConnected = false;//请求连接状态
        private byte[] _livedata = null;//活检数据
        #endregion

        public ForwardToolForm()
        {
            InitializeComponent();
            InitIpList();
            // InitNngReqClient returns at once and the connection completes on a background task;
            // until then SendAndReceive returns null.
            InitNngReqClient();
        }
        private void InitNngReqClient()
        {
            reqInstance = new Req();
            Task.Run(() =>
            {
                // Retries the dial with no pause between attempts until one succeeds; reqConnected
                // is only ever set to true in this form, never reset.
                while (!reqConnected)
                {
                    if (ReqConnect())
                    {
                        reqConnected = true;
                        return;
                    }
                }
            });
        }

       private bool ReqConnect()
        {
            if (reqInstance == null)
            {
                return false;
            }
            // A return of 0 from ReqDial counts as success; the socket options are set only after
            // a successful dial, with each send and each receive limited to 1000 ms.
            if (reqInstance.ReqDial(ConfigDefine.ReqTcpURI) == 0)
            {
                reqInstance.SocketSetMS("req:resend-time", -1);
                reqInstance.SocketSetMS("send-timeout", 1000);
                reqInstance.SocketSetMS("recv-timeout", 1000);
                return true;
            }
            return false;
        }

        private Thread _liveDataThread = null;
        private AutoResetEvent _LiveDataAutoResetEvent = new AutoResetEvent(false);
        /// <summary>
        ///  设置活检数据
        /// </summary>
        private void SetLiveData(byte[] livedata)
        {
            if (livedata != null)
            {
                // Only the latest frame is kept; the sender reads the field when it wakes, so a
                // frame replaced before the send runs is never sent.
                _livedata = livedata;
                ForwardLiveData();
            }
        }
        /// <summary>
        /// 转发活检数据给ClientService api,api进行数据解析
        /// </summary>
        private void ForwardLiveData()
        {
            // The sender thread is created on the first frame and then reused. The AutoResetEvent
            // merges several Set calls made during one send into a single wake-up, so bursts
            // collapse and there is at most one send per 50 ms pause plus round trip.
            if (_liveDataThread == null)
            {
                _liveDataThread = new Thread(() =>
                {
                    while (true)
                    {
                        // Exceptions are swallowed so the thread goes back to waiting for the next
                        // frame.
                        try
                        {
                            _LiveDataAutoResetEvent.WaitOne();
                            SendAndReceive(MethodName.SetBoardLivedata, new NngByteArrayModel(_livedata));
                            Thread.Sleep(50);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                })
                {
                    IsBackground = true
                };
                _liveDataThread.Start();
            }
            _LiveDataAutoResetEvent.Set();
        }
        /// <summary>
        /// 串口接收数据 转发到 nng通信消息
        /// </summary>
        private void ForwardToNng(byte[] data)
        {
            if (data != null)
            {
                // Bytes are kept as hex text, so {0xAA,0xBB} becomes "AA-BB-". Each byte takes
                // three characters, and the 11-character markers can be found with LastIndexOf.
                recData.Append(BitConverter.ToString(data)).Append("-");
                string s = recData.ToString();
                // Past 1024 characters the buffer is cut back to its last start marker. If there
                // is none, it keeps its final 11 characters, so a marker split across reads can
                // still complete.
                if (s.Length > 1024)
                {
                    int begin = s.LastIndexOf("AA-BB-CC-DD");
                    if (begin > -1)
                    {
                        recData.Remove(0, begin);
                    }
                    else
                    {
                        recData.Remove(0, s.Length - 11);
                    }
                    s = recData.ToString();
                }
                int index1 = s.LastIndexOf("AA-BB-CC-DD");
                int index2 = s.LastIndexOf("DD-CC-BB-AA");
                if (index1 > -1 && index2 > -1)
                {
                    // An end marker before the last start marker belongs to an older frame;
                    // everything through it is dropped, and the newer partial frame waits for more
                    // data.
                    if (index2 < index1)
                    {
                        recData.Remove(0, index2 + 11);
                    }
                    else
                    {
                        // For the buffer "AA-BB-CC-DD-01-00-02-05-10-DD-CC-BB-AA-", index1 is 0
                        // and index2 is 27, so the substring has 38 characters and parses to 13
                        // bytes. Byte 6 is 0x02 and byte 7 is 0x05, so the frame is forwarded.
                        // Only the last markers are used, so earlier complete frames in the buffer
                        // are removed without being sent.
                        var result = s.Substring(index1, index2 - index1 + 11);
                        recData.Remove(0, index2 + 11);
                        var arr = result.Split('-', StringSplitOptions.RemoveEmptyEntries);
                        byte[] livedata = new byte[arr.Length];
                        for (int i = 0; i < arr.Length; i++)
                        {
                            livedata[i] = Convert.ToByte(arr[i], 16);
                        }
                        if (livedata.Length > 8)
                        {
                            if (livedata[6] == 0x02 && livedata[7] == 0x05)
                            {
                                SetLiveData(livedata);
                            }
                        }
                    }
                }
            }
        }
        private object nngLockObj = new object();
        /// <summary>
        /// 接收通讯数据
        /// </summary>
        private NngCommMsg? SendAndReceive<T>(MethodName methodName, T model, SerializeType serializeType = SerializeType.BinarySerializer)
        {
            NngCommMsg? result = null;
            // Returns null while the request socket is unconnected. Otherwise the lock keeps one
            // request paired with its reply at a time across threads.
            if (reqConnected)
            {
                lock (nngLockObj)
                {
                    try
                    {
                        NngFunction.Check(reqInstance.ReqSend(methodName.ToString(), model, serializeType));
                        NngFunction.Check(reqInstance.RepRecv(ref result));
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the send or the receive comes back as a message with IsOK
                        // false and the exception text in Msg, instead of being thrown.
                        result = new NngCommMsg(default(SerializeType), string.Empty, new byte[] { });
                        result.IsOK = false;
                        result.Msg = ex.Message;
                    }
                }
            }
            return result;
        }

        private void ForwardToolForm_Load(object sender, EventArgs e)
        {
            // Starts forwarding as soon as the form loads, with no click needed.
            btnStar_Click(null, null);
        }

        private void InitIpList()
        {
            string iplist = string.Empty;
            IPHostEntry localhost = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in localhost.AddressList)
            {
                // Only the local host's IPv4 addresses are listed, one per line, for display.
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    iplist += ip.ToString();
                    iplist += "\r\n";
                }
            }
            tbxIPList.Text = iplist;
        }

        private void btnStar_Click(object sender, EventArgs e)
        {
            try
            {
                // The port name and settings are fixed: COM3, 115200 baud, no parity, 8 data bits,
                // one stop bit.
                Controller = new SerialPort("COM3", 115200, Parity.None, 8, StopBits.One);
                Controller.DataReceived += Controller_DataReceived;
                Controller.Open();
                // Mono's SerialPort never raises DataReceived: there, a reader thread raises it for the open port.
                var serialPort = Controller;
                // The reader polls every millisecond and stops once the captured port closes or
                // throws; null event args are fine because the handler never reads them.
                if (Type.GetType("Mono.Runtime") != null)
                {
                    new Thread(() =>
                    {
                        try
                        {
                            while (serialPort.IsOpen)
                            {
                                if (serialPort.BytesToRead > 0) Controller_DataReceived(serialPort, null); else Thread.Sleep(1);
                            }
                        }
                        catch { }
                    }) { IsBackground = true }.Start();
                }

                btnStart.Enabled = false;
                btnStop.Enabled = true;

                string port = txtTcpPort.Text;
                // Non-numeric port text or a port already in use throws here. The message box
                // reports it, but the serial port is already open and Start already disabled, so
                // Stop has to run before another try.
                tcpService = new TcpListener(IPAddress.Any, int.Parse(port));
                tcpService.Start();

                // The null check on ThTcpListen stops a second listener thread from starting; Stop
                // resets it so a later Start can create a new one.
                if (tcpService != null && ThTcpListen == null)
                {
                    ExitTcpListenThreadFlag = false;
                    ThTcpListen = new Thread(TcpListen);
                    ThTcpListen.IsBackground = true;
                    ThTcpListen.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// 监听TCP连接线程方法
        /// </summary>
        private void TcpListen()
        {
            // Stopping the listener makes the blocked AcceptTcpClient throw, which ends the loop
            // through the catch.
            try
            {
                while (!ExitTcpListenThreadFlag)
                {
                    // Each accepted client replaces tcpClient, and the new thread reads that field
                    // when it starts, so serial output goes to the most recently connected client.
                    tcpClient = tcpService.AcceptTcpClient();
                    if (tcpClient == null)
                    {
                        continue;
                    }
                    Thread ThTcpGo = new Thread(TcoClientGo);
                    ThTcpGo.IsBackground = true;
                    ThTcpGo.Start();
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void TcoClientGo()
        {
            int i;
            byte[] bytes = new byte[4096];
            try
            {
                stream = tcpClient.GetStream();
                // Read returns 0 when the client closes the connection, which ends the copy; each
                // chunk of up to 4096 bytes goes to the serial port unchanged.
                while ((i = stream.Read(bytes, 0, bytes.Length)) != 0)
                {
                    byte[] buff = new byte[i];
                    Array.Copy(bytes, buff, i);
                    Controller.Write(buff, 0, i);
                }
            }
            catch
            {
            }
            finally
            {
                stream?.Close();
                stream = null;
            }
        }
        StringBuilder recData = new StringBuilder();

        private void Controller_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                var count = Controller.BytesToRead;
                var data = new byte[count];
                Controller.Read(data, 0, count);

                // Serial bytes read while no TCP stream is set are discarded and never reach the
                // frame parser.
                if (tcpClient != null && stream != null)
                {
                    stream.Write(data, 0, count);
                    ForwardToNng(data);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {

            try
            {
                if (Controller != null)
                {
                    Controller.DataReceived -= Controller_DataReceived;
                    Controller.Close();
                    Controller.Dispose();
                }
                if (tcpService != null)
                {
                    // The flag alone cannot wake the listener thread blocked in AcceptTcpClient;
                    // stopping the listener does that.
                    ExitTcpListenThreadFlag = true;
                    tcpService.Stop();
                    tcpService = null;
                    ThTcpListen = null;
                }
                if (tcpClient != null)
                {
                    stream?.Close();
                    stream = null;
                    tcpClient.Close();
                    tcpClient = null;
                }
                btnStart.Enabled = true;
                btnStop.Enabled = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Runs the same shutdown as the Stop button before the form closes.
            this.btnStop_Click(null, null);
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void label2_Click(object sender, EventArgs e)
        {
            // The "_" label in the top panel serves as the minimize button of this borderless
            // window.
            this.WindowState = FormWindowState.Minimized;
        }
    }
}
