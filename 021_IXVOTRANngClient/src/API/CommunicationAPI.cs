/*
 * Static client-side API for communication settings that runs over a request/reply channel. Each
 * Set or Get method wraps its argument in an Nng model and sends it through
 * ReqClient.SendAndReceive under a MethodName. The reply then becomes either a bool through
 * AnalyzeBooleanMsg or a model through GetNngModel. The read-only properties and GetGPIBInfo
 * return cached state from NngSystemData without sending anything. The internal methods are entry
 * points for pushed data: they read or update NngSystemData and raise the matching public events.
 * Several Ethernet and Wi-Fi calls change ReqClient's static receive timeout before sending and
 * set it again afterwards, so that state lasts beyond a single call.
 */
using System;
using System.Linq;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter.Config.Communication.Remote;
using IXVOTRA.NngClient.NngData;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Obdalio.DotNetEx;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.NngClient.API
{
    /// <summary>
    /// 通讯类型相关API
    /// </summary>
    public static class CommunicationAPI
    {
        #region Bluetooth

        /// <summary>
        /// 设置蓝牙连接
        /// </summary>
        /// <param name="switched"></param>
        /// <returns></returns>
        public static bool SetBluetoothSwitch(bool switched)
        {
            NngBooleanModel para = new NngBooleanModel(switched);
            NngCommMsg sendMsg = ReqClient.SendAndReceive(MethodName.SetBluetoothSwitch, para);
            // The reply carries the resulting switch state, not just an acknowledgement. A null
            // reply, or one without a model (a receive timeout), yields false.
            if (sendMsg == null)
                return false;
            return ReqClient.AnalyzeBooleanMsg(sendMsg);
        }

        #endregion

        #region Ethernet

        /// <summary>
        /// 以太网相关信息改变事件。req：以太网相关信息
        /// </summary>
        public static event Action<NngEthernets> NngEthernetsReceived;

        /// <summary>
        /// Subscribers get whatever NngSystemData.NngEthernets holds when this runs, so the store
        /// must be updated before this is called for them to see new data.
        /// </summary>
        internal static void SetNngEthernetsReceived()
        {
            NngEthernetsReceived?.Invoke(NngSystemData.NngEthernets);
        }

        /// <summary>
        /// 以太网相关信息
        /// </summary>
        public static NngEthernets NngEthernets => NngSystemData.NngEthernets;

        /// <summary>
        /// 以太网串口
        /// </summary>
        public static NngRS232 NngRS232 => NngSystemData.RS232;

        /// <summary>
        /// 蓝牙信息
        /// </summary>
        public static NngBluetooth NngBluetooth => NngSystemData.Bluetooth;

        /// <summary>
        /// 以太网或者WIFI是否已连接
        /// </summary>
        public static bool IsEthernetOrWifiConnect
        {
            get
            {
                bool isEthernetConnect = false;
                bool isWifiConnected = false;
                // Only the first adapter in Enthernets is considered, and the Count check keeps
                // FirstOrDefault from being used on an empty list.
                if (NngSystemData.NngEthernets != null && NngSystemData.NngEthernets.Enthernets.Count > 0)
                {
                    NngEthernet nngEthernet = NngSystemData.NngEthernets.Enthernets.FirstOrDefault();
                    isEthernetConnect = nngEthernet.IPEnabled;
                }

                if (NngSystemData.NngWifi != null)
                {
                    NngWifi wifi = NngSystemData.NngWifi;
                    isWifiConnected = wifi.IsConnected;
                }

                // Either link is enough: with no Ethernet data and a connected Wi-Fi the result is
                // false || true = true, and with both stores null it stays false.
                return isEthernetConnect || isWifiConnected;
            }
        }

        /// <summary>
        /// 以太网设置
        /// </summary>
        public static bool SetEthernet(NngSetEthernet paras)
        {
            // 修改以太网配置超过默认时间，延长连接时间
            ReqClient.SetRecvOutTime(10000);
            // The 10000 timeout has to be set before the send so this request uses it, and
            // ResetRecvOutTime afterwards keeps the longer wait from carrying over to later calls.
            NngCommMsg sendMsg = ReqClient.SendAndReceive(MethodName.SetEthernet, paras);
            ReqClient.ResetRecvOutTime();
            return ReqClient.AnalyzeBooleanMsg(sendMsg);
        }

        /// <summary>
        /// Raised through UpdateProtocolHandler with a protocol name and a DLL path.
        /// </summary>
        public static event Func<string, string, bool> UpdateProtocolEvent;

        /// <summary>
        /// 接收到客戶端更新协议,请求
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dllPath"></param>
        internal static void UpdateProtocolHandler(string name, string dllPath)
        {
            // Whatever bool the handler returns is discarded.
            UpdateProtocolEvent?.Invoke(name, dllPath);
        }
        #endregion
        /// <summary>
        /// 获取通讯协议名称列表和当前通讯协议名称
        /// </summary>
        /// <returns></returns>
        public static NngCommunicationProtocolList GetCommunicationProtocolList()
        {
            // No payload is sent, and both the protocol names and the current name come back in
            // one NngCommunicationProtocolList model.
            var msg = ReqClient.SendAndReceive(MethodName.GetCommunicationProtocolList);
            NngCommunicationProtocolList protocols = msg.GetNngModel<NngCommunicationProtocolList>();
            return protocols;
        }

        /// <summary>
        /// 设置通讯协议
        /// </summary>
        /// <returns></returns>
        public static bool SetCommunicationProtocol(string protocolName)
        {
            NngStringModel nngModel = new NngStringModel(protocolName);
            NngCommMsg msg = ReqClient.SendAndReceive(MethodName.SetCommunicationProtocol, nngModel);
            return ReqClient.AnalyzeBooleanMsg(msg);
        }

        /// <summary>
        ///  获取通讯协议
        /// </summary>
        /// <returns></returns>
        public static NngCommunicationProtocolInfo GetNngCommunicationProtocolSelectedInfo()
        {
            var msg = ReqClient.SendAndReceive(MethodName.GetCommunicationProtocolInfo);           
            // A null reply yields null through the null-conditional operator instead of throwing.
            var p = msg?.GetNngModel<NngCommunicationProtocolInfo>();
            return p;
        }

        /// <summary>
        /// 设置驱动协议
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool SetRemoteProtocolConfig(RemoteConfigBase config)
        {
            // The config object is passed directly as the payload, without wrapping it in an Nng
            // model.
            NngCommMsg msg = ReqClient.SendAndReceive(MethodName.SetRemoteProtocolConfig, config);
            return ReqClient.AnalyzeBooleanMsg(msg);
        }

        /// <summary>
        /// 获取驱动协议
        /// </summary>
        /// <param name="name">设备名称</param>
        public static RemoteConfigBase GetRemoteProtocolConfig(string name)
        {
            string prefix = "RemoteProtocol_";
            RemoteConfigBase config = null;
            // The device name is turned into an enum member name by adding the prefix and
            // replacing each '/' with '_', so "X/Y" becomes "RemoteProtocol_X_Y". Enum.Parse
            // throws ArgumentException if no member matches, and a null name throws before any
            // request is made.
            var remotlItem = Enum.Parse<RemoteProtocolEnum>(prefix + name.Replace('/', '_'));
            // The enum member's name is what gets sent, not the raw device name.
            NngStringModel nng = new NngStringModel(remotlItem.ToString());
            NngCommMsg msg = ReqClient.SendAndReceive(MethodName.GetRemoteProtocolConfig, nng);
            // A null reply leaves config null; otherwise the factory builds the concrete config
            // type selected by remotlItem from the reply.
            if (msg != null)
                config = RemoteConfigFactory.GetInstanceFromNngMsg(remotlItem, msg);
            return config;
        }

        #region 串口设置相关

        /// <summary>
        /// 串口参数改变事件
        /// </summary>
        public static event Action<int, int, System.IO.Ports.StopBits, System.IO.Ports.Parity, bool> UpdateRS232Event;

        internal static void UpdateRS232(NngRS232 paras)
        {
            // The COM-typed stop-bits and parity properties are forwarded, and the last argument
            // is always true here.
            UpdateRS232Event?.Invoke(paras.BaudRate, paras.DataBits, paras.COMStopBits, paras.COMParity, true);
        }

        /// <summary>
        /// 获取串口配置
        /// </summary>
        public static NngRS232 GetRS232()
        {
            var msg = ReqClient.SendAndReceive(MethodName.GetRS232);
            // A null reply returns null rather than throwing.
            var p = msg?.GetNngModel<NngRS232>();
            return p;
        }

        /// <summary>
        /// 设置串口配置
        /// </summary>
        /// <returns></returns>
        public static bool SetRS232(NngRS232 paras)
        {
            NngCommMsg msg = ReqClient.SendAndReceive(MethodName.SetRS232, paras);
            return ReqClient.AnalyzeBooleanMsg(msg);
        }
        #endregion

        #region 云服务

        /// <summary>
        /// 获取云Service
        /// </summary>
        public static NngCloudService GetCloudService()
        {
            var msg = ReqClient.SendAndReceive(MethodName.GetCloudService);
            // A null reply returns null rather than throwing.
            var p = msg?.GetNngModel<NngCloudService>();
            return p;
        }

        /// <summary>
        /// 设置云Service
        /// </summary>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static bool SetCloudService(NngCloudService paras)
        {
            NngCommMsg msg = ReqClient.SendAndReceive(MethodName.SetCloudService, paras);
            return ReqClient.AnalyzeBooleanMsg(msg);
        }

        /// <summary>
        /// enthernet; thread
        /// </summary>
        private static System.Threading.Thread _EthernetThread = null;

        /// <summary>
        /// ethernet;thread AutoReset
        /// </summary>
        private static readonly System.Threading.AutoResetEvent _EthernetAutoResetEvent = new System.Threading.AutoResetEvent(false);
        #endregion

        #region GPIB

        /// <summary>
        /// 插入
        /// </summary>
        public static event Action<NngGPIBInfo> GPIBInserted;
        /// <summary>
        /// 删除
        /// </summary>
        public static event Action GPIBRemoved;
        /// <summary>
        /// 改变
        /// </summary>
        public static event Action<GPIBChangedType, NngGPIBInfo> GPIBChanged;
        /// <summary>
        /// 获取GPIB
        /// </summary>
        /// <returns></returns>
        public static NngGPIBInfo GetGPIBInfo()
        {
            // Returns the cache kept up to date by ReceiveGPIB, and no request is sent.
            return NngSystemData.GPIBInfo;
        }

        /// <summary> 
        /// 设置GPIB配置
        /// </summary>
        /// <param name="address">配置</param>
        /// <returns>是否成功修改</returns>
        public static bool SetGPIBInfo(int address)
        {
            // Only Address is filled in, and the other fields keep their defaults.
            NngGPIBInfo para = new NngGPIBInfo();
            para.Address = address;
            NngCommMsg msg = ReqClient.SendAndReceive(MethodName.SetGPIBInfo, para);
            return ReqClient.AnalyzeBooleanMsg(msg);
        }

        /// <summary>
        /// 接收GPIB参数
        /// </summary>
        /// <param name="para">GPIB</param>
        /// <returns></returns>
        internal static bool ReceiveGPIB(NngGPIBInfo para)
        {
            // A null model or an empty DeviceID means no device is present. The cache is cleared
            // and GPIBRemoved is raised only if something was cached, so repeated empty pushes
            // raise nothing.
            if (string.IsNullOrEmpty(para?.DeviceID))
            {
                if (NngSystemData.GPIBInfo!=null)
                {
                    NngSystemData.GPIBInfo = null;
                    GPIBRemoved?.Invoke();
                }
                return true;
            }

            // The first device seen after none is cached and announced through GPIBInserted.
            if (NngSystemData.GPIBInfo==null)
            {
                NngSystemData.GPIBInfo = para;
                GPIBInserted?.Invoke(para);
            }
            else
            {
                // Same DeviceID, Product and PortName but a different Address replaces the cache
                // and reports an address change. Afterwards the cache holds para itself, so the
                // next check is false and only one GPIBChanged fires.
                if (NngSystemData.GPIBInfo.DeviceID == para.DeviceID && NngSystemData.GPIBInfo.Product == para.Product && NngSystemData.GPIBInfo.PortName == para.PortName
                    && NngSystemData.GPIBInfo.Address != para.Address)
                {
                    NngSystemData.GPIBInfo = para;
                    GPIBChanged?.Invoke(GPIBChangedType.Address, para);
                }

                // Any differing identity field is reported as NewGPIB. An identical push matches
                // neither check and raises no event, and every path returns true.
                if (NngSystemData.GPIBInfo.DeviceID != para.DeviceID || NngSystemData.GPIBInfo.Product != para.Product || NngSystemData.GPIBInfo.PortName != para.PortName 
                    || NngSystemData.GPIBInfo.Address != para.Address)
                {
                    NngSystemData.GPIBInfo= para;
                    GPIBChanged?.Invoke(GPIBChangedType.NewGPIB, para);
                }
            }
            
            return true;
        }
        #endregion

        #region WIFI

        /// <summary>
        /// 修改wifi事件
        /// </summary>
        public static event Action<NngWifi> WifiReceivedChanged;

        internal static void WifiReceivedChangedHandle(NngWifi wifi)
        {
            // The pushed model goes straight to subscribers, and unlike the Ethernet event nothing
            // is read from NngSystemData.
            WifiReceivedChanged?.Invoke(wifi);
        }

        /// <summary>
        /// 获取wifi信息
        /// </summary>
        public static NngWifi Wifi => NngSystemData.NngWifi;

        /// <summary>
        /// 设置Wlan网口
        /// </summary>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static bool SetWlanEthernet(NngSetEthernet paras)
        {
            // 修改以太网配置超过默认时间，延长连接时间
            ReqClient.SetRecvOutTime(10000);
            NngCommMsg sendMsg = ReqClient.SendAndReceive(MethodName.SetWlanEthernet, paras);
            // Unlike SetEthernet, the timeout is set afterwards with -1 rather than with
            // ResetRecvOutTime.
            ReqClient.SetRecvOutTime(-1);
            return ReqClient.AnalyzeBooleanMsg(sendMsg);
        }

        /// <summary>
        /// 设置wlan的打开close
        /// </summary>
        /// <param name="adapterGuid">适配器名</param>
        /// <param name="enable">是否打开</param>
        /// <returns>是否成功</returns>
        public static bool SetWlanTurnOnOff(string adapterGuid, bool enable)
        {
            // The timeout is raised before the request and set to -1 after the reply, and the same
            // pattern is repeated in the Wi-Fi calls below.
            ReqClient.SetRecvOutTime(10000);
            NngSetWLANTurnOnOff para = new NngSetWLANTurnOnOff()
            {
                AdapterGuid = adapterGuid,
                Enable = enable
            };
            NngCommMsg sendMsg = ReqClient.SendAndReceive(MethodName.SetWlanTurnOnOff, para);
            ReqClient.SetRecvOutTime(-1);
            return ReqClient.AnalyzeBooleanMsg(sendMsg);
        }

        /// <summary>
        /// 获取附近的WIFI
        /// </summary>
        /// <returns></returns>
        public static NngWlanPoints GetWlanPoints()
        {
            ReqClient.SetRecvOutTime(10000);
            NngCommMsg sendMsg = ReqClient.SendAndReceive(MethodName.GetWlanPoints);
            ReqClient.SetRecvOutTime(-1);
            // Returns the model read from the reply without checking it.
            return sendMsg.GetNngModel<NngWlanPoints>();
        }

        /// <summary>
        /// wifi扫描
        /// </summary>
        /// <returns></returns>
        public static NngWlanPoints WlanScan()
        {
            ReqClient.SetRecvOutTime(10000);
            NngCommMsg sendMsg = ReqClient.SendAndReceive(MethodName.WlanScan);
            ReqClient.SetRecvOutTime(-1);
            // Returns the same NngWlanPoints model type as GetWlanPoints, but under a different
            // method name.
            return sendMsg.GetNngModel<NngWlanPoints>();
        }

        /// <summary>
        /// 无线网络断开连接
        /// </summary>
        /// <param name="wifiName">wifi名称</param>
        /// <returns></returns>
        public static bool WlanDisconnect(string wifiName)
        {
            ReqClient.SetRecvOutTime(10000);
            // The network name is sent in StringValue, and WlanDeleteProfile uses the same payload
            // under another method name.
            NngStringModel para = new NngStringModel()
            {
                StringValue = wifiName
            };
            NngCommMsg sendMsg = ReqClient.SendAndReceive(MethodName.WlanDisconnect, para);
            ReqClient.SetRecvOutTime(-1);
            return ReqClient.AnalyzeBooleanMsg(sendMsg);
        }

        /// <summary>
        /// 删除wifi记录
        /// </summary>
        /// <param name="wifiName"></param>
        /// <returns></returns>
        public static bool WlanDeleteProfile(string wifiName)
        {
            ReqClient.SetRecvOutTime(10000);
            NngStringModel para = new NngStringModel()
            {
                StringValue = wifiName
            };
            NngCommMsg sendMsg = ReqClient.SendAndReceive(MethodName.WlanDeleteProfile, para);
            ReqClient.SetRecvOutTime(-1);
            return ReqClient.AnalyzeBooleanMsg(sendMsg);
        }

        /// <summary>
        /// 连接wifi
        /// </summary>
        /// <param name="wifiName">wifi名称</param>
        /// <param name="password">wifi密码</param>
        /// <returns></returns>
        public static bool WlanConnect(string wifiName, string password)
        {
            // This call waits the longest of the timed calls here, 15000 compared with 10000 for
            // the others.
            ReqClient.SetRecvOutTime(15000);
            // The name and password are sent together in one NngWifiConnect model.
            NngWifiConnect para = new NngWifiConnect()
            {
                Name = wifiName,
                Password = password
            };
            NngCommMsg sendMsg = ReqClient.SendAndReceive(MethodName.WlanConnect, para);
            ReqClient.SetRecvOutTime(-1);
            return ReqClient.AnalyzeBooleanMsg(sendMsg);
        }

        #endregion
    }
}
