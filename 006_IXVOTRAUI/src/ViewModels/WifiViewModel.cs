/*
 * Shows the WLAN status page, with on/off state, connected SSID and IP, DHCP or static mode and
 * the MAC address. The values are taken from CommunicationAPI.Wifi. The page fills its properties
 * once at construction and then follows WifiReceivedChanged events until GoBack or GoHomepage
 * unsubscribes. Turning WLAN on or off detaches the event handler for the whole operation, waits
 * for the reported state to change, and then refreshes and reattaches. The list and advanced
 * settings open as modal windows.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.Views;
using IXVOTRA.UI.Views.Diglog;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 系统信息-WIFI设置
    /// </summary>
    public class WifiViewModel : MasterStyle.WindowViewModelBase
    {
        /// <summary>
        /// IPAddress and WifiName are plain fields whose setters raise no change notification. The
        /// view sees them only through WLANSSID, which does notify.
        /// </summary>
        private string _IPAddress;
        private string _WifiName;
        private bool _IsSelectedDHCP;
        private bool _WiFiIsTurnOn;
        private string _Advanced;
        private string _WLANSSID;
        private string _MAC;
        private bool _IsRefresh = false;
        private bool _WLANIsConnected = false;

        /// <summary>
        /// construction.
        /// 构造函数。
        /// </summary>
        public WifiViewModel()
        {
            //UI的LoadingCircle
            IsRefresh = false;
            // The commands are created before the first status read so they exist even if the read
            // finds no WLAN interface.
            SetWLANTurnOnOffCommand = new RelayCommand(SetWLANTurnOnOff);
            SetWLANSSIDCommand = new RelayCommand(SetWLANSSID);
            SetAdvancedCommand = new RelayCommand(SetAdvanced);
            //主动执行一次，更新状态
            CommunicationAPI_WifiReceivedChanged(CommunicationAPI.Wifi);
            //更新WIFI状态。
            CommunicationAPI.WifiReceivedChanged += CommunicationAPI_WifiReceivedChanged;
        }

        #region Property
        /// <summary>
        /// 通信正在工作，对通信的读取和写入影响UI状态。
        /// </summary>
        public bool IsRefresh
        {
            get { return _IsRefresh; }
            set { SetProperty(ref _IsRefresh, value); }
        }

        /// <summary>
        /// WLAN IP地址栏
        /// </summary>
        public string IPAddress
        {
            get { return _IPAddress; }
            set { _IPAddress = value; }
        }
        /// <summary>
        /// 用于备份wifi连接情况的字段
        /// </summary>
        public string WifiName
        {
            get { return _WifiName; }
            set { _WifiName = value; }
        }

        /// <summary>
        /// 静态IP与动态IP
        /// </summary>
        public bool IsSelectedDHCP
        {
            get { return _IsSelectedDHCP; }
            set
            {
                SetProperty(ref _IsSelectedDHCP, value);
            }
        }

        /// <summary>
        /// WLAN打开与关闭
        /// </summary>
        public bool WifiIsTurnOn
        {
            get { return _WiFiIsTurnOn; }
            set
            {
                SetProperty(ref _WiFiIsTurnOn, value);
            }
        }

        /// <summary>
        /// WLAN连接状态
        /// </summary>
        public bool WifiIsConnected
        {
            get { return _WLANIsConnected; }
            set
            {
                SetProperty(ref _WLANIsConnected, value);
            }
        }

        /// <summary>
        /// 高级参数显示
        /// </summary>
        public string Advanced
        {
            get { return _Advanced; }
            set
            {
                SetProperty(ref _Advanced, value);
            }
        }

        /// <summary>
        /// WLAN点击SSID列表显示，包含当前连接的Wifi与IP地址
        /// </summary>
        public string WLANSSID
        {
            get { return _WLANSSID; }
            set
            {
                SetProperty(ref _WLANSSID, value);
            }
        }

        /// <summary>
        /// MAC地址
        /// </summary>
        public string MAC
        {
            get { return _MAC; }
            set
            {
                SetProperty(ref _MAC, value);
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// 更新WIFI状态。
        /// </summary>
        /// <param name="wifi"></param>
        private void CommunicationAPI_WifiReceivedChanged(NngWifi wifi)
        {
            // The guard checks the shared CommunicationAPI.Wifi instead of the argument. With no
            // interface id, every property keeps its earlier value.
            if (!string.IsNullOrEmpty(CommunicationAPI.Wifi?.WlanInterfaceGuid))
            {
                LanguageResource rd = LanguageHelper.LanguageResource;

                IsSelectedDHCP = wifi.Ethernet.DhcpEnabled;
                // The mode label is "DHCP" or the localized static text, chosen by the DHCP flag
                // set just above.
                Advanced = IsSelectedDHCP ? "DHCP" : rd["LAN_Static"].ToString();
                MAC = wifi.Ethernet.PhysicalAddress;

                if (wifi.WlanIsTurnOn)
                {
                    WifiIsTurnOn = true;
                    if (wifi.IsConnected)
                    {
                        WifiIsConnected = true;
                        WifiName = wifi.ConnectedSsid;
                        // With DHCP, the address the DHCP server assigned is shown. Otherwise the
                        // configured static address is shown.
                        IPAddress = wifi.Ethernet.DhcpEnabled ? wifi.Ethernet.DhcpIpAddress : wifi.Ethernet.IpAddress;
                        WLANSSID = WifiName + "  " + IPAddress;
                    }
                    else
                    {
                        WifiIsConnected = false;
                        WifiName = string.Empty;
                        IPAddress = string.Empty;
                        // When WLAN is on but not connected, the text is built from the WLAN and
                        // not-connected words through CombineMultiLanguage.
                        WLANSSID = CombineMultiLanguage(new List<string> { rd["LAN_WLAN"].ToString(), rd["LAN_NotConnected"].ToString() });
                    }
                }
                else
                {
                    WifiIsTurnOn = false;
                    WifiName = string.Empty;
                    IPAddress = string.Empty;
                    WLANSSID = CombineMultiLanguage(new List<string> { rd["LAN_WLAN"].ToString(), rd["LAN_Close"].ToString() });
                    WifiIsConnected = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// WLAN打开与关闭
        /// </summary>
        public IRelayCommand SetWLANTurnOnOffCommand { get; private set; }
        public IRelayCommand SetWLANSSIDCommand { get; private set; }
        public IRelayCommand SetAdvancedCommand { get; private set; }

        /// <summary>
        /// 点击设置WLAN打开关闭。
        /// </summary>

        #region Method
        private async void SetWLANTurnOnOff()
        {
            NngWifi wifi = CommunicationAPI.Wifi;
            // With no WLAN interface, the method returns before touching IsRefresh or the event
            // subscription, so nothing needs restoring.
            if (string.IsNullOrEmpty(wifi?.WlanInterfaceGuid)) return;
            IsRefresh = true;
            // The target state is read from the displayed value before any work starts, so a click
            // always asks for the opposite of what is shown.
            bool isOn = !WifiIsTurnOn;

            //设置前取消 WIFI状态监听，防止状态刷新时的diolog显示出用于刷新状态图片/文本的异常信息。
            CommunicationAPI.WifiReceivedChanged -= CommunicationAPI_WifiReceivedChanged;
            // The handler was removed just above, and finally puts it back, so the subscription is
            // restored even when the call throws.
            try
            {
                bool result = await Task.Run<bool>(() =>
                {
                    // The interface id is read again inside the worker from CommunicationAPI.Wifi,
                    // not from the local wifi taken earlier.
                    bool isSuccess = CommunicationAPI.SetWlanTurnOnOff(CommunicationAPI.Wifi.WlanInterfaceGuid, isOn);
                    if (isSuccess)
                    {
                        //设置执行成功，不代表WiFi状态已经修改。
                        for (int i = 0; i < 10; i++)
                        {
                            // The reported state is polled up to 10 times at 500 ms intervals,
                            // about 5 seconds at most. If the state never matches in that time,
                            // true is still returned because the command itself succeeded.
                            if (CommunicationAPI.Wifi.WlanIsTurnOn == isOn)
                            {
                                return isSuccess;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                    // This line returns the command result when the call failed, and also when
                    // polling ran out.
                    return isSuccess;
                });

                // Because the event handler is detached during the operation, the page is
                // refreshed by hand once from the latest state.
                CommunicationAPI_WifiReceivedChanged(CommunicationAPI.Wifi);
                IsRefresh = false;

                // The failure message uses the open or close word according to the state that was
                // asked for.
                if (result == false)
                {
                    if (isOn)
                    {
                        LanguageResource rd = LanguageHelper.LanguageResource;
                        InformationDialog dialog = new InformationDialog(rd["LAN_Tip"], CombineMultiLanguage(new List<string> { rd["LAN_Open"], rd["LAN_Failed"] }),
                            false);
                        dialog.ShowDialog();
                    }
                    else
                    {
                        LanguageResource rd = LanguageHelper.LanguageResource;
                        InformationDialog dialog = new InformationDialog(rd["LAN_Tip"], CombineMultiLanguage(new List<string> { rd["LAN_Close"], rd["LAN_Failed"] }),
                           false);
                        dialog.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the worker or the dialogs are logged under "UI" and not shown to
                // the user.
                ProgramLogHelper.Error(ex,"UI");
            }
            finally
            {
                IsRefresh = false;
                // The handler is reattached after the operation, so updates that arrived while it
                // was detached are not replayed. The manual refresh above covers them.
                CommunicationAPI.WifiReceivedChanged += CommunicationAPI_WifiReceivedChanged;
            }
        }

        /// <summary>
        /// 点击SSID跳转至SSID列表界面。
        /// </summary>

        private void SetWLANSSID()
        {
            // Opens the network list modally, and this call returns only after that window closes.
            WifiListWindow rdw = new WifiListWindow();
            rdw.ShowDialog();
        }

        /// <summary>
        /// 点击进入WI-FI高级设置界面。
        /// </summary>
        private void SetAdvanced()
        {
            WifiAdvancedWindow ipsd = new WifiAdvancedWindow();
            ipsd.ShowDialog();
        }

        /// <summary>
        /// ExecuteGoBack
        /// </summary>
        public override void GoBack()
        {
            // The handler is detached before closing because the static event would otherwise keep
            // this view model alive and keep updating it.
            CommunicationAPI.WifiReceivedChanged -= CommunicationAPI_WifiReceivedChanged;
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// ExecuteGoHomepage
        /// </summary>
        public override void GoHomepage()
        {
            // Detaches the handler in the same way as GoBack, before handing navigation to the
            // base class.
            CommunicationAPI.WifiReceivedChanged -= CommunicationAPI_WifiReceivedChanged;
            base.GoHomepage();
        }
        #endregion
    }
}
