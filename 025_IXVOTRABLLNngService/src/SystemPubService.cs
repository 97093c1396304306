/*
 * Publishes system status to subscribers over an NNG publish socket that listens on three URIs.
 * The first Initialize call scans for attached USB devices of two kinds, subscribes to USB watcher
 * events and starts two endless background loops. Every second, one loop publishes date, time and
 * volume settings. The other loop publishes diagnosis, GPIB, Ethernet, Wi-Fi, RS232 and Bluetooth
 * snapshots. The remaining static methods each publish one event under its own Topic, using the
 * static socket that the singleton constructor creates and the device lists and cached Wi-Fi
 * adapter held in ServiceManager.
 */
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Text.Json;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.NngComm;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Windows.Devices.Radios;
using Windows.Devices.WiFi;
using Windows.Networking.Connectivity;
using Obdalio.Diagnosis;
using Obdalio.DotNetEx.Ext;
using Obdalio.Log;
using Obdalio.Message.NNG.Protocols;
using Obdalio.Message.NNG.Serialization;
using Obdalio.OS.Network;
using Obdalio.OS.USB;
using Obdalio.Windows.Devices.Bluetooths;

namespace IXVOTRA.BLL.NngService
{
    /// <summary>
    /// Singleton service: the static publish methods use the socket that the constructor stores in
    /// _Instance, so Entity must be read before any of them sends.
    /// </summary>
    internal class SystemPubService : ServiceBase
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the factory once even when several threads read
        /// Entity together.
        /// </summary>
        private static readonly Lazy<SystemPubService> _Entity = new(() => new SystemPubService());
        internal static SystemPubService Entity => _Entity.Value;

        /// <summary>
        /// Guards Initialize so the background loops and the USB event subscriptions are set up
        /// only once; later calls return at once.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Static so that every static publish method can reach the socket through Send.
        /// </summary>
        private static Pub _Instance;

        private SystemPubService()
        {
            _Instance = new();
        }

        protected override void Listen()
        {
            // Binds the same socket on the in-process, IPC and TCP addresses, so each subscriber
            // gets the same messages whatever transport it uses.
            _Instance.PubListen(ConfigDefine.SystemPubInprocURI);
            _Instance.PubListen(ConfigDefine.SystemPubIpcURI);
            _Instance.PubListen(ConfigDefine.SystemPubTcpURI);
        }

        protected override void Initialize()
        {
            if (initialized)
            {
                return;
            }
            else
            {
                InitializeMsg();
                initialized = true;
            }
        }

        /// <summary>
        /// The Topic member's name (topic.ToString()) becomes the topic string, so subscribers must
        /// filter on that exact name. Every caller ignores the returned int.
        /// </summary>
        private static int Send<T>(Topic topic, T model, SerializeType serializeType = SerializeType.Default)
        {
            return _Instance.PubSend(topic.ToString(), model, serializeType);
        }

        private static void InitializeMsg()
        {
            // Runs the device scan before the loops start, so GPIBDeviceList already holds any
            // GPIB device present at startup when SystemPubGPIB first runs.
            InitSystemMonitor();
            StartAutoSendLiveData();
        }

        private static void StartAutoSendLiveData()
        {
            SendSystemInfoLiveData();
            SendEthernetLiveData();
        }

        private static void SendSystemInfoLiveData()
        {
            // Fire-and-forget task whose loop never exits. It publishes about once a second and
            // waits 2 s after a logged exception before trying again.
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    try
                    {
                        SystemPubSystemInfo();
                        Thread.Sleep(1000);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex);
                        Thread.Sleep(2000);
                    }
                }
            });
        }

        private static void SendEthernetLiveData()
        {
            // The six publishers run in sequence on one task. Most catch their own exceptions, but
            // an exception from SystemPubGPIB or SystemPubBluetooth skips the rest of that pass
            // and adds the 2 s wait.
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    try
                    {
                        SystemPubLiveDiagnosis();

                        SystemPubGPIB();

                        SystemPubEthernet(Topic.Ethernet);

                        SystemPubWifi(Topic.Wifi);

                        SystemPubRS232();

                        SystemPubBluetooth();
                        Thread.Sleep(1000);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex);
                        Thread.Sleep(2000);
                    }
                }
            });
        }

        /// <summary>
        /// When Bluetooth.Radio is null, a default NngBluetooth is still published, so subscribers
        /// always get a message on this topic.
        /// </summary>
        internal static void SystemPubBluetooth()
        {
            NngBluetooth para = new();
            if (Bluetooth.Radio != null)
            {
                para.IsOnline = Bluetooth.IsOnline;
                para.IsTurnON = false;
                if (Bluetooth.Radio != null)
                    para.IsTurnON = Bluetooth.Radio.State == RadioState.On;
                // Name and MAC come from the USB device and the broadcast address only when the
                // USB device is present. Otherwise both are sent as empty strings.
                if (Bluetooth.UsbBluetoothDevice != null)
                {
                    para.Name = Bluetooth.UsbBluetoothDevice.LocalName;
                    para.MAC = Bluetooth.BroadcastMACAddress;
                }
                else
                {
                    para.Name = string.Empty;
                    para.MAC = string.Empty;
                }

                // IsConnected stays false and ConnectedDevices stays empty unless a connection
                // watcher exists. Each watched device adds one address/name pair.
                para.IsConnected = false;
                if (Bluetooth.LEDeviceConnectionWatcher != null)
                {
                    var connectionWatcher = Bluetooth.LEDeviceConnectionWatcher;
                    para.IsConnected = connectionWatcher.HasConnected;
                    foreach (var info in connectionWatcher.DeviceInfoList)
                    {
                        para.ConnectedDevices.Add(new(info.Address, info.Name));
                    }
                }
            }
            Send(Topic.Bluetooth, para);
        }

        internal static void SystemPubGPIB()
        {
            // Holds ServiceManager.Lockobj while reading GPIBDeviceList. Only the first device in
            // the list is reported, and an empty list publishes a default NngGPIBInfo.
            lock (ServiceManager.Lockobj)
            {
                NngGPIBInfo info = new();
                if (ServiceManager.GPIBDeviceList
                    .IsNotNullOrEmpty())
                {
                    var gpibconfig = UserConfigManager.GetGPIBConfig();

                    info.PortName = ServiceManager.GPIBDeviceList[0].PortName;
                    info.DeviceID = ServiceManager.GPIBDeviceList[0].DeviceID;
                    info.Product = ServiceManager.GPIBDeviceList[0].Product;
                    // The address comes from the user's GPIB configuration, not from the detected
                    // device.
                    info.Address = gpibconfig.Address;
                }
                Send(Topic.GPIB, info);
            }
        }

        internal static void SystemPubRS232()
        {
            try
            {
                // Whatever RepMgr.GetRS232 returns is published unchanged. A failure is logged
                // here, so the live-data loop goes on to Bluetooth.
                Send(Topic.RS232, RepMgr.GetRS232());
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Only entries at ExceptionLogLevel.InformationLog are published. The dictionary holds the current
        /// set, so a cleared fault disappears from the next message. Null Params are sent as an
        /// empty list so that subscribers never get null.
        /// </summary>
        private static void SystemPubLiveDiagnosis()
        {
            // The warning-window strategy and close delay from the personalization config go out
            // with the list, so subscribers get the display settings in the same message.
            try
            {
                NngDiagnosisCollections item = new();
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
                item.WarningWindowStrategy = personalizationConfig.WarningWindowStrategy;
                item.DelayCloseWarningSecond = personalizationConfig.DelayCloseWarningSecond;

                // Entries with any other Loglevel are left out of the published list.
                var errors = LiveDiagnosis.ExceptionMgr.ExceptionDictionary
                            .Where(o => o.Value.Loglevel == ExceptionLogLevel.InformationLog);
                foreach (var errorItem in errors)
                {
                    item.DiagnosisList.Add(new()
                    {
                        ExceptionCode = errorItem.Value.ErrorCode,
                        ExceptionTriggerType = IXVOTRA.Common.Enum.TriggerType.Live,
                        Level = errorItem.Value.ExceptionLevel,
                        ExceptionParams = errorItem.Value.Params?.ToList() ?? new(),
                        ExceptionDateTime = errorItem.Value.ExceptionDateTime,
                        ExceptionSpecialFlag = errorItem.Value.SpecialFlag,
                    });
                }
                Send(Topic.LiveDiagnosis, item);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static void SystemPubEthernet(Topic topic)
        {
            try
            {
                NngEthernets item = new();
                // Each adapter name becomes an EthernetClass that ConvertNngEthernet flattens.
                // With no adapters, an empty collection is still published.
                List<string> adapterList = NetWorkUtil.GetEthernetAdapterList();
                foreach (string adapter in adapterList)
                {
                    var ethernet = new EthernetClass(adapter);
                    item.Enthernets.Add(ConvertNngEthernet(ethernet));
                }
                Send(topic, item);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static void SystemPubSystemInfo()
        {
            try
            {
                var item = new NngSystemInfo();
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
                // Uses local time. The date and time format strings are passed through
                // unformatted, so subscribers apply them.
                var dateNow = DateTime.Now;
                string dateFormat = personalizationConfig.DateFormat;
                string timeFormat = personalizationConfig.TimeFormat;
                item.DateTimeInfo = new()
                {
                    DateTimeNow = dateNow,
                    DateFormat = personalizationConfig.DateFormat,
                    TimeFormat = personalizationConfig.TimeFormat
                };
                NngVolumeInfo volume = new();
                // Volume and the four tone switches come from the personalization config, which is
                // read again here.
                var personalization = UserConfigManager.GetPersonalizationConfig();
                volume.Volume = personalization.VolumeValue;
                volume.TouchToneEnable = personalization.EnableTouchTone;
                volume.PromptToneEnable = personalization.EnablePromptTone;
                volume.OverrangeToneEnable = personalization.EnableAlarmTone;
                volume.PressureSwitchToneEnable = personalization.EnablePressureSwitchTone;
                item.VolumeInfo = volume;
                Send(Topic.SystemInfo, item);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// The platform compatibility analyzer checks callers of this method against the Windows
        /// version named in the attribute.
        /// </summary>
        [SupportedOSPlatform("Windows10.0.15086.0")]
        private static void SystemPubWifi(Topic topic)
        {
            try
            {
                NngWifi item = new();
                // Only 802.11 wireless interfaces are considered. With none, the else branch
                // clears the cached adapter and a default NngWifi is published.
                var netWorks = NetworkInterface.GetAllNetworkInterfaces()
                  .Where(i => i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                  .ToList();

                if (netWorks?.Count > 0)
                {
                    // The cached WiFiAdapter's id is formatted with "B" (braced GUID) and
                    // uppercased to match NetworkInterface.Id, for example "{0A1B...}". It is null
                    // when no adapter is cached.
                    var lastWifiNetWorkId = ServiceManager.Wifi?.NetworkAdapter?.NetworkAdapterId.ToString("B").ToUpper();
                    // Looks for the cached adapter among the current wireless interfaces. An empty
                    // cached id matches nothing.
                    var netWork = netWorks.FirstOrDefault(o => lastWifiNetWorkId.IsNotNullOrEmpty() && o.Id.ToUpper() == lastWifiNetWorkId);
                    //如果上次记录为空或与本次查询不一致，则重新初始化当前WiFi网络
                    if (string.IsNullOrEmpty(lastWifiNetWorkId) || lastWifiNetWorkId != netWork?.Id.ToUpper())
                    {
                        // Asks WinRT for the adapters, blocking the loop thread on .Result, and
                        // caches the first one. It then matches the interface again by that
                        // adapter's braced id.
                        GC.Collect();
                        ServiceManager.Wifi = WiFiAdapter.FindAllAdaptersAsync().AsTask().Result.FirstOrDefault();
                        netWork = netWorks.FirstOrDefault(i => i.Id.ToUpper() == ServiceManager.Wifi?.NetworkAdapter.NetworkAdapterId.ToString("B").ToUpper());
                    };

                    if (ServiceManager.Wifi != null && netWork != null)
                    {
                        //更新SystemMonitor中的WifiAdapter
                        var netWorkId = netWork.Id.ToUpper();
                        // lastWifiNetWorkId still holds the id read before any refresh above. So
                        // after a refresh this queries again, now choosing the adapter whose
                        // braced id equals netWork.Id.
                        if (string.IsNullOrEmpty(lastWifiNetWorkId) || lastWifiNetWorkId != netWorkId)
                        {
                            GC.Collect();
                            ServiceManager.Wifi = WiFiAdapter.FindAllAdaptersAsync().AsTask().Result.FirstOrDefault(wifi => wifi.NetworkAdapter.NetworkAdapterId.ToString("B").ToUpper() == netWork.Id);
                        }
                        // The uppercased interface id serves as both the published GUID and the
                        // EthernetClass key.
                        item.WlanInterfaceGuid = netWorkId;
                        var ethernet = new EthernetClass(netWorkId);
                        item.Ethernet = ConvertNngEthernet(ethernet);

                        // The radio is matched by interface name and WiFi kind. WlanIsTurnOn is
                        // false when no such radio is found.
                        var radio = Radio.GetRadiosAsync().AsTask().Result?.FirstOrDefault(o => o.Name == netWork?.Name && o.Kind == RadioKind.WiFi);
                        item.WlanIsTurnOn = radio != null && radio.State == RadioState.On;

                        // Without a connected profile, IsConnected, ConnectedSsid and
                        // SignalStrength keep their defaults.
                        var profile = ServiceManager.Wifi?.NetworkAdapter?.GetConnectedProfileAsync().AsTask().Result;
                        var ssid = profile?.WlanConnectionProfileDetails?.GetConnectedSsid() ?? string.Empty;
                        if (profile != null)
                        {
                            var network = ServiceManager.Wifi?.NetworkReport?.AvailableNetworks?.FirstOrDefault(p => p.Ssid == ssid);
                            // SignalBars comes from the adapter's NetworkReport entry with the
                            // connected SSID, or 0 when that SSID is not in the report.
                            item.SignalStrength = (uint)(network?.SignalBars ?? 0);
                            item.IsConnected = true;
                            item.ConnectedSsid = ssid;
                        }
                    }
                }
                else
                {
                    //设备拔掉Wifi模块后更新SystemMonitor中的WifiAdapter
                    ServiceManager.Wifi = null;
                }
                Send(topic, item);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static NngEthernet ConvertNngEthernet(EthernetClass ethernet)
        {
            NngEthernet item = new();
            item.AdapterName = ethernet.AdapterName;
            item.AdapterEnabled = ethernet.AdapterEnabled;
            item.IPEnabled = ethernet.IPEnabled;
            item.DhcpEnabled = ethernet.DhcpEnabled;
            item.DhcpIpAddress = ethernet.IPEnabled ? ethernet.DhcpIpAddress : "0.0.0.0";
            item.DhcpSubnetMask = ethernet.IPEnabled ? ethernet.DhcpSubnetMask : "0.0.0.0";
            item.DhcpGateway = ethernet.IPEnabled ? ethernet.DhcpGateway : "0.0.0.0";
            item.IpAddress = ethernet.IpAddress;
            item.SubnetMask = ethernet.SubnetMask;
            item.Gateway = ethernet.Gateway;
            item.PhysicalAddress = ethernet.PhysicalAddress;
            return item;
        }

        /// <summary>
        /// The single byte given by the caller is the whole payload. The Close and StartOrStop
        /// messages below send a default NngByteModel.
        /// </summary>
        internal static void ProcessDiagnosticUIOpen(byte processDiagnosticType)
        {
            try
            {
                NngByteModel item = new(processDiagnosticType);
                Send(Topic.ProcessDiagnosticUIOpen, item);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        internal static void ProcessDiagnosticUIClose()
        {
            try
            {
                NngByteModel item = new();
                Send(Topic.ProcessDiagnosticUIClose, item);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        internal static void ProcessDiagnosticUIStartOrStop()
        {
            try
            {
                NngByteModel item = new();
                Send(Topic.ProcessDiagnosticUIStartOrStop, item);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// The item is forwarded unchanged. Failures are logged, not thrown to the caller.
        /// </summary>
        internal static void SCPIProcessUIStart(NngSCPIProcessItem item)
        {
            try
            {
                Send(Topic.SCPIProcessUIStart, item);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        internal static void SCPIProcessUIStop(NngSCPIProcessItem item)
        {
            try
            {
                Send(Topic.SCPIProcessUIStop, item);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Protocol, lock-screen, home-screen, pressure-unit and language updates each forward the
        /// caller's model under their own topic and log any failure.
        /// </summary>
        internal static void UpdateProtocol(NngCommunicationProtocolInfo para)
        {
            try
            {
                Send(Topic.UpdateProtocol, para);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        internal static void UpdateLockScreen(NngBooleanModel state)
        {
            try
            {
                Send(Topic.UpdateLockScreen, state);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        internal static void UpdateHomeScreen(NngBooleanModel state)
        {
            try
            {
                Send(Topic.UpdateHomeScreen, state);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        internal static void PressureCustomUnitChanged(NngCustomPressureUnitList nngCustomPressureUnitList)
        {
            try
            {
                Send(Topic.PressureCustomUnitChanged, nngCustomPressureUnitList);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Unlike most publishers here, this one and the next have no try/catch, so send failures
        /// reach the caller.
        /// </summary>
        internal static void PubCloudServiceOpenVerifyWindow(string info)
        {
            var para = new NngStringModel(info);
            Send(Topic.OpenCloudserviceVerifyWindow, para);
        }

        internal static void PubCloudServiceShutdownVerifyWindow()
        {
            // The payload is the plain int 0, serialized through the same generic Send.
            Send(Topic.ShutdownCloudserviceVerifyWindow, 0);
        }
        #region 系统监控

        /// <summary>
        /// Adds at most one GPIB device found at startup. Devices matching "FT230X Basic UART" are
        /// handed to ElectricalManager with their id and port.
        /// </summary>
        private static void InitSystemMonitor()
        {
            var device = UsbGPIBDevice.GetAttachedGPIBDevice("GPIB");
            if (device != null)
            {
                ServiceManager.GPIBDeviceList.Add(device);
            }
            var rsrialDevices = UsbGPIBDevice.GetAttachedGPIBDevices("FT230X Basic UART");
            if (rsrialDevices != null && rsrialDevices.Count > 0)
            {
                foreach (var item in rsrialDevices)
                {
                    if (item != null)
                    {
                        ServiceManager.ElectricalManager.OnUsbDeviceInserted(item.DeviceID, item.PortName);
                    }
                }
            }

            // Subscribed after the startup scan. Because Initialize runs once, each handler is
            // attached once.
            UsbDeviceWatcher.Instance.OnUsbStorageInserted += UsbStorageInsertedHandler;
            UsbDeviceWatcher.Instance.OnUsbStorageRemoved += UsbStorageRemovedHandler;
            UsbDeviceWatcher.Instance.OnUsbDeviceInserted += Instance_OnUsbDeviceInserted;
            UsbDeviceWatcher.Instance.OnUsbDeviceRemoved += Instance_OnUsbDeviceRemoved;
        }

        private static void Instance_OnUsbDeviceRemoved(object? sender, UsbDeviceWatcher.UsbDeviceStatusChangedEventArgs e)
        {
            // Devices are matched by DeviceID with ordinal string comparison. A removed device
            // that is not in the GPIB list goes to ElectricalManager, which decides whether it
            // concerns that manager.
            var indexGPIB = ServiceManager.GPIBDeviceList.FindIndex(device =>
            {
                if (string.Equals(device.DeviceID, e.DeviceID))
                    return true;
                return false;
            });

            if (indexGPIB != -1)
            {
                ServiceManager.GPIBDeviceList.RemoveAt(indexGPIB);
            }
            else ServiceManager.ElectricalManager.OnUsbDeviceRemoved(e.DeviceID);
        }

        private static void Instance_OnUsbDeviceInserted(object? sender, UsbDeviceWatcher.UsbDeviceStatusChangedEventArgs e)
        {
            // The GPIB lookup runs first. Only when it finds nothing is the "FT230X Basic UART"
            // lookup tried, and a device matching neither is ignored.
            var device = UsbGPIBDevice.GetAttachedGPIBDevice(e.DeviceID, "GPIB");
            if (device != null)
            {
                ServiceManager.GPIBDeviceList.Add(device);
            }
            else
            {
                var rsrialDevice = UsbGPIBDevice.GetAttachedGPIBDevice(e.DeviceID, "FT230X Basic UART");
                if (rsrialDevice != null)
                {
                    ServiceManager.ElectricalManager.OnUsbDeviceInserted(rsrialDevice.DeviceID, rsrialDevice.PortName);
                }
            }
        }

        private static void UsbStorageInsertedHandler(object? sender, UsbDeviceWatcher.UsbStorageCreatEventArgs e)
        {
            try
            {
                // Republishes the watcher's storage insertion details (root, drive type, PNP id)
                // and logs any send failure.
                var item = new NngUDisksInserted()
                {
                    DiskRoot = e.DiskRoot,
                    DriveType = e.DriveType,
                    PNPDeviceID = e.PNPDeviceID
                };

                Send(Topic.UsbStorageInserted, item);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static void UsbStorageRemovedHandler(object? sender, UsbDeviceWatcher.UsbStorageDeleteEventArgs e)
        {
            try
            {
                // Removal carries only the PNP device id, so subscribers must match it against the
                // id from the earlier insertion message.
                var item = new NngUDisksDelete()
                {
                    PNPDeviceID = e.PNPDeviceID
                };
                Send(Topic.UsbStorageRemoved, item);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }
        internal static void SetLanguage(NngLanguage language)
        {
            try
            {
                Send(Topic.UpdateLanguage, language);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        #endregion
    }
}
