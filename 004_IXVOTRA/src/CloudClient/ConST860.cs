/*
 * Represents the controller to the cloud client: it answers device info and live-data requests for
 * ClientWrapper and relays cloud text commands to a local TCP service. The constructor opens that
 * connection and reads the controller's current state and unit into a ConST860Parameters snapshot.
 * ComAction sends a command and waits briefly for a reply, reconnecting first if the link has
 * closed, and Dispose closes the link.
 */
using Base;
using Google.Protobuf;
using IXVOTRA.CloudClient.LinkToServer;
using IXVOTRA.Common.Enum;
using IXVOTRA.MqttR.Client;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;
using System.Threading;
using Obdalio.Comm;
using Obdalio.Comm.Client;

namespace IXVOTRA.CloudClient
{
    public class ConST860 : IDevice
    {
        /// <summary>
        /// Local TCP link shared by ComAction and Dispose, opened in the constructor.
        /// </summary>
        private XTcpClient _XTcpClient;

        /// <summary>
        /// 设备序列号
        /// </summary>
        public string SN
        {
            get;
            set;
        }
        /// <summary>
        /// 产品密钥
        /// </summary>
        public string ProductKey
        {
            get;
            set;
        }

        /// <summary>
        /// 校准中的状态
        /// </summary>
        public ConST860Parameters status
        {
            get; set;
        }

        public ConST860(string key, string sn)
        {
            ProductKey = key;
            SN = sn;
            status = new ConST860Parameters();
            // Connects at construction to a service on the same machine at port 8008. ComAction
            // reconnects later if the link is closed.
            _XTcpClient = new XTcpClient(IPAddress.Parse("127.0.0.1"), 8008);
            _XTcpClient.Connect();
            LiveData data = ControllerAPI.GetLiveData();
            // Controller statuses are mapped by name, and any status not listed becomes Unknown.
            status.ControlState = data.ControlStatus switch
            {
                ControllerRunningStatus.Measure => Lorrizo.ControlState.Measure,
                ControllerRunningStatus.Control => Lorrizo.ControlState.Control,
                ControllerRunningStatus.Vent => Lorrizo.ControlState.Vent,
                ControllerRunningStatus.CtrlModuleChanging => Lorrizo.ControlState.CtrlModuleChanging,
                ControllerRunningStatus.SwitchTest => Lorrizo.ControlState.SwitchTest,
                ControllerRunningStatus.SupplyPressureModuleCalibration => Lorrizo.ControlState.SupplyPressureModuleCalibration,
                ControllerRunningStatus.CtrlValveCalibration => Lorrizo.ControlState.CtrlValveCalibration,
                ControllerRunningStatus.Exhaust => Lorrizo.ControlState.Exhaust,
                ControllerRunningStatus.ManualControl => Lorrizo.ControlState.ManualControl,
                ControllerRunningStatus.ProcessTest => Lorrizo.ControlState.ProcessTest,
                ControllerRunningStatus.VirtualProcessTest => Lorrizo.ControlState.VirtualProcessTest,
                _ => Lorrizo.ControlState.Unknown,
            };
            status.UnitName = data.UnitName;
            status.UnitId = data.UnitID;
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <returns></returns>
        public DeviceInfo GetInfo()
        {
            NngProductInfo prodinfo = SystemAPI.GetProductInfo();
            DeviceInfo deviceInfo = new DeviceInfo();
            deviceInfo.Name = "Contoso 860";
            deviceInfo.Model = "Contoso 860";
            // Properties and ComponentsVersion are JSON built by string concatenation. Each value
            // goes through JsonConvert, so string values are quoted and escaped, while the keys
            // are fixed text.
            deviceInfo.Properties = "[{\"Key\":\"Pressure\",\"Range\":"+JsonConvert.SerializeObject(prodinfo.Host.ControlPressureRange)+"}]";
            deviceInfo.MainVersion = prodinfo.Host.FirmwareVersion;
            deviceInfo.ComponentsVersion = "{\"SystemVersion_Hardware\":" + JsonConvert.SerializeObject(prodinfo.Host.FirmwareVersion) + 
                ",\"ControlBoardVersion_Hardware\":" + JsonConvert.SerializeObject(prodinfo.Controller.HardWareVersion) + 
                ",\"ControlBoardVersion_Firmware\":" + JsonConvert.SerializeObject(prodinfo.Controller.FirmwareVersion) + "}";
            deviceInfo.ManufacturerName = "Contoso";
            deviceInfo.BleMac = "";
            deviceInfo.HaveGps = false;

            return deviceInfo;
        }

        /// <summary>
        /// 获取设备运行中的数据
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public byte[] GetLiveData(out object obj)
        {
            // Builds a fresh snapshot on every call, serializes it with protobuf-net, and returns
            // the bytes along with, through obj, the object they came from.
            ALinkLiveData linkData = ALinkHelper.GetUploadLivedata();
            byte[] bytes = new ProtobufSerializer().Serialize<ALinkLiveData>(linkData);
            obj = linkData;
            return bytes;
        }

        /// <summary>
        /// 设备指令动作
        /// </summary>
        /// <param name="cmd"></param>
        public string ComAction(string cmd)
        {
            string ret = string.Empty;
            if (!_XTcpClient.IsOpen)
            {
                _XTcpClient.Connect();
            }
            var sb = new StringBuilder($"{cmd}").Append("\r\n");
            _XTcpClient.Send(Encoding.ASCII.GetBytes(sb.ToString()));
            // After a 100 ms pause, this polls every 200 ms while nothing is available, so the
            // total wait is at most about 1.3 seconds. Counts 0 through 5 pass the check and
            // sleep, and the check at 6 breaks.
            Thread.Sleep(100);
            int timeountcount = 0;
            while (_XTcpClient.Available == 0)
            {
                if(timeountcount++ > 5)
                {
                    break;
                }
                Thread.Sleep(200);
            }

            // Reads only the bytes available at this moment. If none arrived, len is 0 and the
            // empty string is returned, which ClientWrapper treats as no reply.
            int available = _XTcpClient.Available;
            byte[] buffer = new byte[available + 1];
            var len = _XTcpClient.Receive(buffer, 0, available);
            if (len > 0)
                ret = Encoding.ASCII.GetString(buffer, 0, len);
            return ret;
        }
        /// <summary>
        /// Closes the TCP link only if it is open; ClientWrapper.OffOline calls this.
        /// </summary>
        public void Dispose()
        {
            if (_XTcpClient.IsOpen)
            {
                _XTcpClient.Disconnect();
            }
        }
    }
    /// <summary>
    /// Holds the device state snapshot; the constructor fills ControlState, UnitName and UnitId.
    /// </summary>
    public class ConST860Parameters
    {
        public Lorrizo.ControlState ControlState { get; set; }
        public double SetPoint { get; set; }
        public bool IsOpen24V { get; set; }
        public double Value { get; set; }
        public double Step { get; set; }
        public string UnitName { get; set; }
        public int UnitId { get; set; }
    }
}
