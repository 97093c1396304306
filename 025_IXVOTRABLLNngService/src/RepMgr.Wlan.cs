/*
 * Handles wireless-network and protocol-selection requests that arrive as NNG messages; each
 * handler decodes its parameter model from the message and answers with a boolean or list model.
 * The wireless handlers work through the shared ServiceManager.Wifi adapter. They match it to a
 * System.Net NetworkInterface by its braced upper-case GUID, then to the WiFi radio of the same
 * name. Listing, connecting, disconnecting and profile deletion read the adapter's last network
 * report and the system connection profiles, and profiles are deleted through a netsh command. The
 * protocol handlers read the manufacturer instruction list and the user protocol config, and write
 * the chosen name back to the user config.
 */
using IXVOTRA.Common;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Newtonsoft.Json.Linq;
using Obdalio.Business.PressureModule;
using Obdalio.Core;
using Obdalio.Log;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Platform.Elsaro;
using Obdalio.Platform.Elsaro.ElsaroRelay;
using IXVOTRA.DataCenter;
using Windows.Foundation;
using Windows.Devices.WiFi;
using Windows.Security.Credentials;
using Windows.Networking.Connectivity;
using Windows.Networking;
using System.Net.NetworkInformation;
using Windows.Devices.Radios;
using System.Security.Principal;

namespace IXVOTRA.BLL.NngService
{
    partial class RepMgr
    {
        /// <summary>
        /// 设置无线网打开或关闭
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("Windows10.0.15086.0")]
        private static NngBooleanModel SetWlanTurnOnOff(NngCommMsg msg)
        {
            // ret stays false unless a branch below confirms the radio is in the requested state;
            // any exception also yields false.
            bool ret = false;
            try
            {
                var para = msg.GetNngModel<NngSetWLANTurnOnOff>();
                if (ServiceManager.Wifi != null && para != null)
                {
                    // Format "B" gives the GUID wrapped in braces, and it is upper-cased so it
                    // compares equal to the request's AdapterGuid and to NetworkInterface.Id;
                    // requests naming any other adapter leave ret false.
                    var wlanGuid = ServiceManager.Wifi?.NetworkAdapter.NetworkAdapterId.ToString("B").ToUpper();
                    if (para.AdapterGuid == wlanGuid)
                    {
                        // The NetworkInterface supplies the interface name, which is the only link
                        // used between the WiFi adapter and its radio object.
                        var network = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(o => o.Id == wlanGuid);
                        if (network != null)
                        {
                            // Blocks on the async radio list and picks the WiFi radio whose name
                            // matches the interface; it may be null, and the null-conditional
                            // checks below then leave ret false when enabling.
                            var radioController = Radio.GetRadiosAsync().AsTask().Result.FirstOrDefault(o => o.Name == network.Name && o.Kind == RadioKind.WiFi);
                            if (para.Enable)
                            {
                                // A radio that is already on counts as success without a state
                                // change.
                                if (radioController?.State == RadioState.On)
                                {
                                    ret = true;
                                }
                                else
                                {
                                    // Success only when the system answers Allowed to the power-on
                                    // request.
                                    if (radioController?.SetStateAsync(RadioState.On).AsTask().Result == RadioAccessStatus.Allowed)
                                        ret = true;

                                }
                            }
                            else
                            {
                                if (radioController?.State == RadioState.On)
                                {
                                    // The adapter is disconnected before its radio is switched
                                    // off.
                                    ServiceManager.Wifi?.Disconnect();
                                    if (radioController?.SetStateAsync(RadioState.Off).AsTask().Result == RadioAccessStatus.Allowed)
                                        ret = true;

                                }
                                else
                                {
                                    // A radio that is already off counts as success; a missing
                                    // radio also lands here when disabling, because null State is
                                    // not On.
                                    ret = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Obdalio.Log.LogHelper.Error(ex);
                ret = false;
            }
            return new NngBooleanModel(ret);
        }

        /// <summary>
        /// 获取无线 点信息
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("Windows10.0.15086.0")]
        private static NngWlanPoints GetWlanPoints(NngCommMsg msg)
        {
            // No scan is started here, so the list reflects whatever report the adapter last
            // holds.
            return GetWLanPoint();

        }
        /// <summary>
        /// 扫描附近无线点
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("Windows10.0.15086.0")]
        private static NngWlanPoints WlanScan(NngCommMsg msg)
        {
            // The scan is waited on before the list is read, so the list returned below comes from
            // the new scan report; a scan error is logged and the last report is used.
            try
            {
                // With no adapter the whole chain short-circuits, and GetWLanPoint then returns an
                // empty response.
                ServiceManager.Wifi?.ScanAsync().AsTask().Wait();
            }
            catch (Exception ex)
            {
                Obdalio.Log.LogHelper.Error(ex);
            }
            return GetWLanPoint();

        }

        /// <summary>
        /// 获取无线 点信息
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("Windows10.0.15086.0")]
        private static NngWlanPoints GetWLanPoint()
        {

            // WlanPoints is left unset when there is no adapter or matching interface; when the
            // radio is off it is set to an empty list.
            NngWlanPoints response = new NngWlanPoints();
            List<NngWlanPoint> points = new List<NngWlanPoint>();

            try
            {
                if (ServiceManager.Wifi != null)
                {
                    var wlanGuid = ServiceManager.Wifi?.NetworkAdapter.NetworkAdapterId.ToString("B").ToUpper();
                    var network = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(o => o.Id == wlanGuid);
                    if (network != null)
                    {
                        // When the radio is not on, the loop is skipped, but the empty list is
                        // still sorted and assigned below.
                        var radioController = Radio.GetRadiosAsync().AsTask().Result.FirstOrDefault(o => o.Name == network.Name && o.Kind == RadioKind.WiFi);
                        if (radioController?.State == RadioState.On)
                        {
                            // The connected profile's name identifies the joined network; it is
                            // empty when not connected, which keeps every IsConnecting false.
                            var _connectionProfile = ServiceManager.Wifi?.NetworkAdapter.GetConnectedProfileAsync().AsTask().Result;
                            var _profileName = _connectionProfile?.ProfileName ?? string.Empty;
                            // Networks with empty or whitespace SSIDs are dropped, and reports
                            // sharing an SSID are collapsed to the first one. For example, three
                            // access points named "Office" become one point whose bars come from
                            // whichever was listed first.
                            var _availableNetworks = ServiceManager.Wifi?.NetworkReport?.AvailableNetworks?
                                .Where(net => !string.IsNullOrEmpty(net.Ssid) && !string.IsNullOrWhiteSpace(net.Ssid))
                                .GroupBy(o => o.Ssid)
                                .Select(groups => groups.FirstOrDefault())
                                .ToList() ?? new List<Windows.Devices.WiFi.WiFiAvailableNetwork>();
                            // Saved profiles are read once and reused for every HasProfile check
                            // in the loop.
                            var profiles = NetworkInformation.GetConnectionProfiles().ToList();
                            foreach (var wifiNet in _availableNetworks)
                            {
                                // SSIDs padded with null characters become whitespace after the
                                // replace and are skipped as blank.
                                if (string.IsNullOrWhiteSpace(wifiNet?.Ssid.Replace('\0',' ')))
                                {
                                    continue;
                                }
                                // HasProfile needs a saved profile on this same adapter named
                                // after the SSID. IsPasswordRequired is false only for open 802.11
                                // with no encryption; any other combination counts as secured.
                                points.Add(new NngWlanPoint()
                                {
                                    SignalStrength = (uint)(wifiNet?.SignalBars ?? 0),
                                    Ssid = wifiNet?.Ssid ?? string.Empty,
                                    IsConnecting = !string.IsNullOrEmpty(_profileName) && wifiNet?.Ssid == _profileName ? true : false,
                                    HasProfile = profiles?.FirstOrDefault(profile => profile.NetworkAdapter.NetworkAdapterId == ServiceManager.Wifi?.NetworkAdapter.NetworkAdapterId && profile.ProfileName == wifiNet?.Ssid) != null ? true : false,
                                    IsPasswordRequired = wifiNet?.SecuritySettings.NetworkAuthenticationType == NetworkAuthenticationType.Open80211
                                    && wifiNet?.SecuritySettings.NetworkEncryptionType == NetworkEncryptionType.None ? false : true,
                                });
                            }

                        }

                        // The connected network comes first, then the rest by signal bars
                        // descending. For example, a connected network with 2 bars precedes an
                        // unconnected one with 4.
                        points = points.OrderByDescending(p => p.IsConnecting).ThenByDescending(p => p.SignalStrength).ToList();

                        response.WlanPoints = points;
                    }
                }
            }
            catch (Exception ex)
            {
                Obdalio.Log.LogHelper.Error(ex);
            }
            return response;

        }

        /// <summary>
        /// 无线断开
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("Windows10.0.15086.0")]
        private static NngBooleanModel WlanDisconnect(NngCommMsg msg)
        {
            bool ret = false;

            try
            {
                // The string value is the profile name to disconnect; an empty value leaves the
                // result false.
                var para = msg.GetNngModel<NngStringModel>();
                if (!string.IsNullOrEmpty(para.StringValue))
                {
                    var _connectionProfile = ServiceManager.Wifi?.NetworkAdapter?.GetConnectedProfileAsync().AsTask().Result;
                    // Disconnects only when the named profile is the one currently connected, so a
                    // request naming another network leaves the current link alone; no connection
                    // gives false.
                    if (_connectionProfile?.ProfileName == para.StringValue)
                    {
                        ServiceManager.Wifi?.Disconnect();
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Obdalio.Log.LogHelper.Error(ex);
            }
            return new NngBooleanModel(ret);

        }
        /// <summary>
        /// 无线删除配置
        /// </summary>

        [System.Runtime.Versioning.SupportedOSPlatform("Windows10.0.15086.0")]
        private static NngBooleanModel WlanDeleteProfile(NngCommMsg msg)
        {
            bool ret = false;
            try
            {
                var para = msg.GetNngModel<NngStringModel>();
                // Only profiles saved for the shared adapter are deleted; a name not found returns
                // false without running netsh.
                if (!string.IsNullOrEmpty(para.StringValue) && NetworkInformation.GetConnectionProfiles().FirstOrDefault(profile => profile.NetworkAdapter.NetworkAdapterId == ServiceManager.Wifi?.NetworkAdapter.NetworkAdapterId && profile.ProfileName == para.StringValue) != null)
                {
                    // Double quotes are stripped so the name stays inside the quoted netsh
                    // argument; true is returned once the command is issued, without checking its
                    // outcome.
                    CommonMethod.executeCmd($" Netsh WLAN delete profile name =\"{para.StringValue.Replace("\"", string.Empty)}\"");
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                Obdalio.Log.LogHelper.Error(ex);
            }
            return new NngBooleanModel(ret);
        }
        /// <summary>
        /// 无线配置 
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("Windows10.0.15086.0")]
        private static NngBooleanModel WlanConnect(NngCommMsg msg)
        {
            bool ret = false;
            try
            {
                var paras = msg.GetNngModel<NngWifiConnect>();
                // The SSID is looked up in the adapter's last scan report, since no scan runs
                // here; a network absent from that report leaves the result false.
                var network = ServiceManager.Wifi?.NetworkReport?.AvailableNetworks?.FirstOrDefault(o => o.Ssid == paras.Name);
                if (network == null)
                {
                    network = ServiceManager.Wifi?.NetworkReport?.AvailableNetworks?.FirstOrDefault(o => o.Ssid == paras.Name);
                    if (network == null)
                    {
                        network = ServiceManager.Wifi?.NetworkReport?.AvailableNetworks?.FirstOrDefault(o => o.Ssid == paras.Name);
                    }
                }

                if (network != null)
                {
                    // A non-empty password is passed as a PasswordCredential; an empty one
                    // connects without a credential.
                    if (!string.IsNullOrEmpty(paras.Password))
                    {
                        var credentials = new PasswordCredential();
                        credentials.Password = paras.Password;
                        // Blocks until the connect finishes; Automatic reconnection lets the
                        // system rejoin this network later.
                        var result = ServiceManager.Wifi?.ConnectAsync(network, Windows.Devices.WiFi.WiFiReconnectionKind.Automatic, credentials).AsTask().Result;
                        if (result?.ConnectionStatus == Windows.Devices.WiFi.WiFiConnectionStatus.Success)
                        {
                            ret = true;
                        }
                        else
                        {
                            // After a failed connect, any saved profile for this SSID on this
                            // adapter is deleted, so a later attempt does not reuse its settings.
                            var profile = NetworkInformation.GetConnectionProfiles().FirstOrDefault(profile => profile.NetworkAdapter.NetworkAdapterId == ServiceManager.Wifi?.NetworkAdapter.NetworkAdapterId && profile.ProfileName == paras.Name);
                            if (profile != null)
                            {
                                CommonMethod.executeCmd($" Netsh WLAN delete profile name =\"{paras.Name?.Replace("\"", string.Empty)}\"");
                            }
                            ret = false;
                        }
                    }
                    else
                    {
                        var result = ServiceManager.Wifi?.ConnectAsync(network, Windows.Devices.WiFi.WiFiReconnectionKind.Automatic).AsTask().Result;
                        if (result?.ConnectionStatus == Windows.Devices.WiFi.WiFiConnectionStatus.Success)
                        {
                            ret = true;
                        }
                        else
                        {
                            // Same cleanup as the password path: a saved profile for the SSID on
                            // this adapter is removed after a failed open connect.
                            var profile = NetworkInformation.GetConnectionProfiles().FirstOrDefault(profile => profile.NetworkAdapter.NetworkAdapterId == ServiceManager.Wifi?.NetworkAdapter.NetworkAdapterId && profile.ProfileName == paras.Name);
                            if (profile != null)
                            {
                                CommonMethod.executeCmd($" Netsh WLAN delete profile name =\"{paras.Name?.Replace("\"", string.Empty)}\"");
                            }
                            ret = false;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Obdalio.Log.LogHelper.Error(ex);
                ret = false;
            }
            return new NngBooleanModel(ret);
        }


        private static NngCommunicationProtocolInfo GetCommunicationProtocolInfo(NngCommMsg msg)
        {
            NngCommunicationProtocolInfo response = new NngCommunicationProtocolInfo();
            // The user's selected protocol name is resolved against the manufacturer instruction
            // list.
            var selected = IXVOTRA.ConfigCenter.UserConfigManager.GetProtocolConfig();
            var mfr = IXVOTRA.ConfigCenter.MfrConfigManager.GetInstructionConfig();
            IXVOTRA.ConfigCenter.Instruction.InstructionConfigItem selectedItem = mfr.Items.FirstOrDefault(o => o.Name == selected.Selected);
            // A missing or unknown selection is reported as "SCPI" with an empty dll path.
            if (selectedItem == null)
            {
                response.Name = "SCPI";
                response.dllPath = "";
            }
            else
            {
                response.Name = selectedItem.Name;
                response.dllPath = selectedItem.Dll;
            }
            return response;
        }

        private static NngBooleanModel SetCommunicationProtocol(NngCommMsg msg)
        {
            NngStringModel para = msg.GetNngModel<NngStringModel>();
            var mgr = IXVOTRA.ConfigCenter.MfrConfigManager.GetInstructionConfig();
            var protocol = IXVOTRA.ConfigCenter.UserConfigManager.GetProtocolConfig();
            // Only names present in the manufacturer list are accepted; any other name changes
            // nothing and returns false.
            var result = mgr.Items.FirstOrDefault(o => o.Name == para.StringValue);
            bool ret = false;
            if (result != null)
            {
                // The running protocol is switched first, and then the selection is saved to the
                // user config.
                SystemPubService.UpdateProtocol(new NngCommunicationProtocolInfo() { Name = result.Name, dllPath = result.Dll });
                protocol.Selected = result.Name;
                IXVOTRA.ConfigCenter.UserConfigManager.SetProtocolConfig(protocol);
                ret = true;
            }
            return new NngBooleanModel(ret);
        }


    }
}
