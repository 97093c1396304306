/*
 * Receives system-level state pushed by a publisher and routes it into the application. A lazily
 * created singleton dials ConfigDefine.SystemSubTcpURI through ClientBase's retry loop, subscribes
 * its topics, then starts receiving. Each handler deserialises the payload into its model and then
 * does one of three things: stores it in NngSystemData, forwards it to SystemAPI, CommunicationAPI
 * or ModuleAPI, or stores it first and then notifies so listeners read the new value. Handlers
 * wrapped in try/catch log exceptions instead of letting them leave the receive callback.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.NngData;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Obdalio.Log;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Protocols;

namespace IXVOTRA.NngClient
{
    internal class SystemSubClient : ClientBase
    {
        #region Singleton

        private static readonly Lazy<SystemSubClient> _Entity = new(() => new SystemSubClient());
        private static Sub _Instance;

        internal static SystemSubClient Entity => _Entity.Value;

        private SystemSubClient()
        {
            _Instance = new Sub();
        }

        #endregion

        protected override bool Connect()
        {
            var result = _Instance.SubDial(ConfigDefine.SystemSubTcpURI);
            return result == 0;
        }

        protected override void Initialize()
        {
            RegisterMessageHandler();
            // Subscribing before StartReceive means receiving starts with every topic already
            // registered.
            _Instance.StartReceive();
        }

        private static void RegisterMessageHandler(Topic topic, Action<NngPubSubCommMsg> handler)
        {
            // The Topic enum name is the subscription key; a publisher must use the same string
            // for a handler to fire.
            _Instance.Subscribe(topic.ToString(), handler);
        }

        private static void RegisterMessageHandler()
        {
            // Twenty-one topics are subscribed here, each to its own handler.
            RegisterMessageHandler(Topic.Ethernet, EthernetReceived);

            RegisterMessageHandler(Topic.Wifi, WifiReceived);
            RegisterMessageHandler(Topic.UsbStorageInserted, UsbStorageInsertedReceived);
            RegisterMessageHandler(Topic.UsbStorageRemoved, UsbStorageRemovedReceived);

            RegisterMessageHandler(Topic.RS232, UpdateRS232);

            RegisterMessageHandler(Topic.SystemInfo, SystemInfoReceived);

            RegisterMessageHandler(Topic.LiveDiagnosis, LiveDiagnosisReceived);
            RegisterMessageHandler(Topic.UpdateLanguage, UpdateLanguage);

            RegisterMessageHandler(Topic.ProcessDiagnosticUIOpen, ProcessDiagnosticUIOpen);
            RegisterMessageHandler(Topic.ProcessDiagnosticUIClose, ProcessDiagnosticUIClose);
            RegisterMessageHandler(Topic.ProcessDiagnosticUIStartOrStop, ProcessDiagnosticUIStartOrStop);

            RegisterMessageHandler(Topic.SCPIProcessUIStart, SCPIProcessUIStart);
            RegisterMessageHandler(Topic.SCPIProcessUIStop, SCPIProcessUIStop);
            RegisterMessageHandler(Topic.UpdateProtocol, UpdateProtocol);

            RegisterMessageHandler(Topic.UpdateHomeScreen, UpdateHomeScreen);
            RegisterMessageHandler(Topic.UpdateLockScreen, UpdateLockScreen);

            RegisterMessageHandler(Topic.GPIB, UpdateGPIB);

            RegisterMessageHandler(Topic.Bluetooth, UpdateBluetooth);

            RegisterMessageHandler(Topic.PressureCustomUnitChanged, PressureCustomUnitChanged);

            RegisterMessageHandler(Topic.OpenCloudserviceVerifyWindow, OpenCloudserviceVerifyWindow);
            RegisterMessageHandler(Topic.ShutdownCloudserviceVerifyWindow, ShutdownCloudserviceVerifyWindow);
        }

        private static void UpdateBluetooth(NngPubSubCommMsg msg)
        {
            // The value is only stored and no API is notified, so consumers see the new Bluetooth
            // state the next time they read NngSystemData.Bluetooth.
            var bluetoothFlag = msg.GetNngModel<NngBluetooth>();
            NngSystemData.Bluetooth = bluetoothFlag; 
        }

        private static void UpdateHomeScreen(NngPubSubCommMsg obj)
        {
            var flag = obj.GetNngModel<NngBooleanModel>();
            // The boolean is copied into a new NngBooleanModel, so SystemAPI receives a fresh
            // instance instead of the deserialised one; UpdateLockScreen does the same.
            SystemAPI.UpdateHomeScreen(new NngBooleanModel(flag.BooleanValue));
        }

        private static void UpdateLockScreen(NngPubSubCommMsg obj)
        {
            var flag = obj.GetNngModel<NngBooleanModel>();
            SystemAPI.UpdateLockScreen(new NngBooleanModel(flag.BooleanValue));
        }

        private static void UpdateLanguage(NngPubSubCommMsg msg)
        {
            var language = msg.GetNngModel<NngLanguage>();
            string fileName = language.CurrentLanguage;
            SystemAPI.UpdateLanguage(language);
        }

        private static void LiveDiagnosisReceived(NngPubSubCommMsg msg)
        {
            var nngDiagnosisCollections = msg.GetNngModel<NngDiagnosisCollections>();
            // A null payload is replaced by an empty collection, so after this handler
            // NngSystemData.LiveDiagnosisCollections is not null. The refresh runs only after the
            // store.
            NngSystemData.LiveDiagnosisCollections = nngDiagnosisCollections ?? new NngDiagnosisCollections();
            SystemAPI.LiveDiagnosisCollectionsRefresh();
        }

        private static void SystemInfoReceived(NngPubSubCommMsg msg)
        {
            var sysInfoBean = msg.GetNngModel<NngSystemInfo>();

            NngDateTimeInfo newNngDateTimeInfo = sysInfoBean.DateTimeInfo;
            // When the time zone name changes, TimeZoneInfo's cached data is cleared so that later
            // local-time conversions in this process read the system's current zone. An unchanged
            // name keeps the cache.
            if (newNngDateTimeInfo.TimeZoneName != NngSystemData.NngDateTimeInfo.TimeZoneName)
            {
                TimeZoneInfo.ClearCachedData();
            }

            // The date-time info is stored before SystemTimeRefresh so the refresh reads the new
            // values. Volume info is stored afterwards with no notification.
            NngSystemData.NngDateTimeInfo = newNngDateTimeInfo;
            SystemAPI.SystemTimeRefresh();

            var newNngVolumeInfo = sysInfoBean.VolumeInfo;
            NngSystemData.NngVolumeInfo = newNngVolumeInfo;
        }

        private static void UpdateRS232(NngPubSubCommMsg msg)
        {
            var nngrs232 = msg.GetNngModel<NngRS232>();
            // A null payload is ignored and leaves the stored RS232 settings as they are.
            if (nngrs232 is not null)
            {
                // Stores and notifies only when baud rate, data bits, stop bits or parity differ.
                // With nothing stored yet, the left side of each comparison is null, so any
                // non-null field in the new settings counts as a change. For example, stored 9600
                // and incoming 115200 triggers an update, while an identical repeat does nothing.
                if (NngSystemData.RS232?.BaudRate != nngrs232?.BaudRate ||
                    NngSystemData.RS232?.DataBits != nngrs232?.DataBits ||
                    NngSystemData.RS232?.COMStopBits != nngrs232?.COMStopBits ||
                    NngSystemData.RS232?.COMParity != nngrs232?.COMParity)
                {
                    NngSystemData.RS232 = nngrs232;
                    CommunicationAPI.UpdateRS232(nngrs232);
                }
            }
        }

        private static void EthernetReceived(NngPubSubCommMsg msg)
        {
            var nngEthernets = msg.GetNngModel<NngEthernets>();
            // Stored before SetNngEthernetsReceived so that whatever the call triggers reads the
            // new list.
            NngSystemData.NngEthernets = nngEthernets;
            CommunicationAPI.SetNngEthernetsReceived();
        }

        private static void UsbStorageInsertedReceived(NngPubSubCommMsg msg)
        {
            var info = msg.GetNngModel<NngUDisksInserted>();
            // The inserted and removed models are passed straight to SystemAPI without being
            // stored.
            SystemAPI.UDiskInsertedHandle(info);
        }

        private static void UsbStorageRemovedReceived(NngPubSubCommMsg msg)
        {
            var info = msg.GetNngModel<NngUDisksDelete>();
            SystemAPI.UDiskDeletedHandle(info);
        }

        private static void WifiReceived(NngPubSubCommMsg msg)
        {
            try
            {
                // The new Wi-Fi model is stored before the change handler runs; any exception in
                // these steps is logged and dropped.
                var wifi = msg.GetNngModel<NngWifi>();
                bool isConnectStatus = NngSystemData.NngWifi.IsConnected;
                NngSystemData.NngWifi = wifi;
                CommunicationAPI.WifiReceivedChangedHandle(wifi);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static void ProcessDiagnosticUIOpen(NngPubSubCommMsg msg)
        {
            try
            {
                var uiType = msg.GetNngModel<NngByteModel>();
                // The single byte in the payload is passed as the UI type to open.
                SystemAPI.ProcessDiagnosticUIOpenHandler(uiType.ByteValue);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static void ProcessDiagnosticUIClose(NngPubSubCommMsg msg)
        {
            try
            {
                // Close and start-or-stop read no data from the message; only the topic's arrival
                // triggers the handler.
                SystemAPI.ProcessDiagnosticUICloseHandler();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static void ProcessDiagnosticUIStartOrStop(NngPubSubCommMsg msg)
        {
            try
            {
                SystemAPI.ProcessDiagnosticUIStartOrStopHandler();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static void SCPIProcessUIStart(NngPubSubCommMsg msg)
        {
            try
            {
                var uiType = msg.GetNngModel<NngSCPIProcessItem>();
                // Start and stop both read an NngSCPIProcessItem and pass its Item and Role
                // unchanged.
                SystemAPI.SCPIProcessUIStartHandler(uiType.Item, uiType.Role);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static void SCPIProcessUIStop(NngPubSubCommMsg msg)
        {
            try
            {
                var uiType = msg.GetNngModel<NngSCPIProcessItem>();
                SystemAPI.SCPIProcessUIStopHandler(uiType.Item, uiType.Role);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static void UpdateProtocol(NngPubSubCommMsg msg)
        {
            try
            {
                var protocol = msg.GetNngModel<NngCommunicationProtocolInfo>();
                // Only the protocol name and dllPath fields are forwarded.
                CommunicationAPI.UpdateProtocolHandler(protocol.Name, protocol.dllPath);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }


        private static void UpdateGPIB(NngPubSubCommMsg msg)
        {
            try
            {
                var gpib = msg.GetNngModel<NngGPIBInfo>();
                // GPIB info goes to CommunicationAPI without being stored here.
                CommunicationAPI.ReceiveGPIB(gpib);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static void PressureCustomUnitChanged(NngPubSubCommMsg msg)
        {
            try
            {
                var units = msg.GetNngModel<NngCustomPressureUnitList>();
                // The received custom pressure unit list is handed to ModuleAPI to register.
                ModuleAPI.RegisterPressureCustomUnits(units);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private static void ShutdownCloudserviceVerifyWindow(NngPubSubCommMsg msg)
        {
            // Shutdown ignores the payload, while the open handler below passes the payload's
            // string to SystemAPI. Neither handler catches exceptions.
            SystemAPI.ShutdownCloudServiceVirifyWindowHandler();
        }

        private static void OpenCloudserviceVerifyWindow(NngPubSubCommMsg msg)
        {
            var pin = msg.GetNngModel<NngStringModel>();
            SystemAPI.OpenCloudServiceVirifyWindowHandler(pin.StringValue);
        }
    }
}
