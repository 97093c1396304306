/*
 * Shows the scanned WLAN access points as a bound list and runs connect, disconnect and forget
 * actions on them. Each network call runs on a worker thread through CommunicationAPI while
 * IsRefresh drives the busy indicator. A successful action triggers a fresh scan, and any result
 * list replaces the whole collection. A failed action clears the indicator and shows a localized
 * failure dialog. Each WifiPoint row holds the flags that ItemClick uses to choose a dialog, plus
 * the icon and corner styling picked when the list is built.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.Views.Diglog;

namespace IXVOTRA.UI.ViewModels
{
    public class WifiListViewModel : MasterStyle.WindowViewModelBase
    {
        /// <summary>
        /// Starts true because the constructor begins loading at once, so the busy indicator shows
        /// before the first result arrives.
        /// </summary>
        private bool _IsRefresh = true;
        private ObservableCollection<WifiPoint> _WifiPointList;

        /// <summary>
        /// The language resource is taken once when the view model is created and reused for all
        /// failure dialogs.
        /// </summary>
        private LanguageResource rd = LanguageHelper.LanguageResource;

        public bool IsRefresh
        {
            get { return _IsRefresh; }
            set { SetProperty(ref _IsRefresh, value); }
        }

        public ObservableCollection<WifiPoint> WifiPointList
        {
            get { return _WifiPointList; }
            set { SetProperty(ref _WifiPointList, value); }
        }

        public IRelayCommand ItemClickCommand { get; private set; }
        public IRelayCommand RefreshCommand { get; private set; }

        public WifiListViewModel()
        {
            ItemClickCommand = new RelayCommand<WifiPoint>(ItemClick);
            RefreshCommand = new RelayCommand(RefreshWifiList);

            // The constructor fires this async void call without waiting, so the window opens and
            // fills in when the worker returns.
            GetWlanPointList();
        }

        /// <summary>
        /// When points is null, the current list is left as it is. Otherwise a new collection
        /// replaces the old one, so the bound view gets a single property change instead of many
        /// item events.
        /// </summary>
        private void RerfreshWlanPoints(NngWlanPoints points)
        {
            if (points != null)
            {
                WifiPointList = new ObservableCollection<WifiPoint>();
                foreach (NngWlanPoint item in points.WlanPoints)
                {
                    // The network entry's signal strength, connection state, SSID, saved-profile
                    // flag and password flag are copied into a display row.
                    WifiPointList.Add(new WifiPoint(item.SignalStrength, item.IsConnecting, item.Ssid, item.HasProfile, item.IsPasswordRequired));
                }

                // Only the outer rows are styled, so the list looks like one rounded card. With 3
                // rows, the first gets "5,5,0,0", the middle one keeps the default "0,0,0,0" and
                // the last gets "0,0,5,5" and hides its split line. A single row gets all corners
                // rounded and no split line.
                if (WifiPointList.Count > 0)
                {
                    if (WifiPointList.Count == 1)
                    {
                        WifiPointList[0].StrCornerRadius = "5,5,5,5";
                        WifiPointList[0].IsShowSplitOffline = false;
                    }
                    else
                    {
                        WifiPointList[0].StrCornerRadius = "5,5,0,0";
                        WifiPointList[WifiPointList.Count - 1].StrCornerRadius = "0,0,5,5";
                        WifiPointList[WifiPointList.Count - 1].IsShowSplitOffline = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the access points already known through GetWlanPoints. RefreshWifiList asks for a
        /// new scan instead.
        /// </summary>
        public async void GetWlanPointList()
        {
            IsRefresh = true;
            // The call runs on a worker thread. The code after the await then updates bound
            // properties from the caller's context.
            var points = await Task.Run<NngWlanPoints>(() =>
            {
                return CommunicationAPI.GetWlanPoints();
            });

            RerfreshWlanPoints(points);

            IsRefresh = false;
        }

        /// <summary>
        /// Every successful connect, disconnect or forget ends here, and this method is what clears
        /// IsRefresh on that path.
        /// </summary>
        public async void RefreshWifiList()
        {
            IsRefresh = true;
            var points = await Task.Run<NngWlanPoints>(() =>
            {
                return CommunicationAPI.WlanScan();
            });

            RerfreshWlanPoints(points);

            IsRefresh = false;
        }

        #region 表项点击事件，处理已连接（参数：点击名称；实现：断开该wifi、忘记该network）；已保存配置过连接（直接连接）；未保存配置过连接（三种情况：显示加密/显示密码框/直接进入连接）
        /// <summary>
        /// Chooses the flow from the row's flags. A connected row offers disconnect or forget. A
        /// row with a saved profile offers connect or forget. A row with no profile asks for a
        /// password only when one is required, and otherwise connects with an empty password.
        /// </summary>
        private void ItemClick(WifiPoint point)
        {
            if (point.IsConnecting)  //已连接
            {
                // The last argument is false for a connected network and true for a saved but
                // unconnected one, and the two branches act on different result values.
                WifiConnectDialog connectDialog = new WifiConnectDialog(point.WifiName, point.WifiName, false);
                if (connectDialog.ShowDialog() == true)
                {
                    // A Cancel result from this dialog leads to forgetting the profile, not to
                    // closing without action.
                    if (connectDialog.Result == ActionResult.DisConnect)
                    {
                        DisConnectPoint(point.WifiName);
                    }
                    else if (connectDialog.Result == ActionResult.Cancel)
                    {
                        //确认忘记，返回list界面
                        DeleteProfilePoint(point.WifiName);
                    }
                }
            }
            else  //未连接
            {
                if (point.HasProfile)  //已保存配置
                {
                    WifiConnectDialog connectDialog = new WifiConnectDialog(point.WifiName, point.WifiName, true);
                    if (connectDialog.ShowDialog() == true)
                    {
                        //连接
                        if (connectDialog.Result == ActionResult.Connect) ConnectPoint(point.WifiName, point.Password);
                        else if (connectDialog.Result == ActionResult.Cancel)
                        {
                            //确认忘记，返回list界面
                            DeleteProfilePoint(point.WifiName);
                        }
                    }
                }
                else  //未保存配置
                {
                    if (point.IsPasswordRequired)
                    {
                        // The keyboard input is capped at 255 characters, and the network name is
                        // shown as its title.
                        AlphabetKeyBoard notifyWin = new AlphabetKeyBoard(point.WifiName, string.Empty, 255);
                        if (notifyWin.ShowDialog() == true)
                        {
                            // A confirmed but empty entry does not start a connection, so a
                            // protected network is never tried without a password here.
                            if (!string.IsNullOrEmpty(notifyWin.Result))
                            {
                                ConnectPoint(point.WifiName, notifyWin.Result);
                            }
                        }
                    }
                    else ConnectPoint(point.WifiName, string.Empty);
                }
            }
        }
        #endregion

        #region 网络连接
        /// <summary>
        /// IsRefresh stays true on success because RefreshWifiList takes over and clears it when
        /// the new scan returns.
        /// </summary>
        private async void DeleteProfilePoint(string name)
        {
            IsRefresh = true;

            bool result = await Task.Run<bool>(() =>
            {
               return  CommunicationAPI.WlanDeleteProfile(name);
            });

            // After the profile is deleted, a scan is run so that the row's HasProfile and
            // connection state match the device.
            if (result) RefreshWifiList();
            else
            {
                IsRefresh = false;
                InformationDialog inform = new InformationDialog(rd["LAN_Tip"], CombineMultiLanguage(new List<string> { rd["LAN_Setting"], rd["LAN_Failed"] }),
                    false);
                inform.ShowDialog();
            }
        }

        /// <summary>
        /// Follows the same pattern as DeleteProfilePoint: a worker-thread call, then either a
        /// rescan or a failure dialog.
        /// </summary>
        private async void DisConnectPoint(string name)
        {
            IsRefresh = true;
            bool result = await Task.Run<bool>(() =>
            {
                return CommunicationAPI.WlanDisconnect(name);
            });

            if (result)
            {
                RefreshWifiList();
            }
            else
            {
                IsRefresh = false;
                InformationDialog inform = new InformationDialog(rd["LAN_Tip"], CombineMultiLanguage(new List<string> { rd["LAN_Setting"], rd["LAN_Failed"] }),
                    false);
                inform.ShowDialog();
            }
        }

        /// <summary>
        /// An empty password is passed for open networks. The success path rescans so the connected
        /// row moves to its connected icon.
        /// </summary>
        private async void ConnectPoint(string name, string password)
        {
            IsRefresh = true;
            bool result = await Task.Run<bool>(() =>
            {
                return CommunicationAPI.WlanConnect(name, password);
            });

            if (result) RefreshWifiList();
            else
            {
                IsRefresh = false;
                InformationDialog inform = new InformationDialog(rd["LAN_Tip"], CombineMultiLanguage(new List<string> { rd["LAN_Setting"], rd["LAN_Failed"] }),
                    false);
                inform.ShowDialog();
            }
        }
        #endregion

        /// <summary>
        /// A row of the list. Its bindable properties notify the view, and only the constructor
        /// arguments plus the two styling fields are set in this view model.
        /// </summary>
        public class WifiPoint : MasterStyle.WindowViewModelBase
        {         
            private string _WifiName;
            public string WifiName
            {
                get { return _WifiName; }
                set { SetProperty(ref _WifiName, value); }
            }

            private bool _HasProfile;
            public bool HasProfile
            {
                get { return _HasProfile; }
                set { SetProperty(ref _HasProfile, value); }
            }

            /// <summary>
            /// The constructor does not set these plain properties, so they keep their empty
            /// defaults unless something assigns them.
            /// </summary>
            public string Domain { get; set; } = string.Empty;
            public string Username { get; set; } = string.Empty;
            public string Password { get; set; } = string.Empty;

            private bool _IsPasswordRequired;
            public bool IsPasswordRequired
            {
                get { return _IsPasswordRequired; }
                set { SetProperty(ref _IsPasswordRequired, value); }
            }

            private string _SignalStrengthIcon;
            public string SignalStrengthIcon
            {
                get { return _SignalStrengthIcon; }
                set { SetProperty(ref _SignalStrengthIcon, value); }
            }

            private bool _IsConnecting;
            public bool IsConnecting
            {
                get { return _IsConnecting; }
                set { SetProperty(ref _IsConnecting, value); }
            }

            /// <summary>
            /// Defaults to showing the separator. Only the last row, or a single row, has it turned
            /// off by RerfreshWlanPoints.
            /// </summary>
            private bool _IsShowSplitOffline = true;
            public bool IsShowSplitOffline
            {
                get { return _IsShowSplitOffline; }
                set { SetProperty(ref _IsShowSplitOffline, value); }
            }

            /// <summary>
            /// A comma-separated corner radius string that the view binds to. The default is
            /// square, and only the outer rows get rounded corners.
            /// </summary>
            private string _StrCornerRadius = "0,0,0,0";
            public string StrCornerRadius
            {
                get { return _StrCornerRadius; }
                set { SetProperty(ref _StrCornerRadius, value); }
            }

            /// <summary>
            /// The icon is chosen from connection state and strength. Strength 0 or 1 maps to the
            /// "1" icon, 2 or 3 to the "3" icon, and 4 or more to the "4" icon, each in a connected
            /// or unconnected set.
            /// </summary>
            public WifiPoint(uint signalStrength, bool isConnecting, string name, bool hasProfile, bool isPasswordRequired)
            {
                if (isConnecting && signalStrength <= 1) SignalStrengthIcon = "WifiList_Connect1_DrawingImage";
                else if (isConnecting && signalStrength == 2) SignalStrengthIcon = "WifiList_Connect3_DrawingImage";
                else if (isConnecting && signalStrength == 3) SignalStrengthIcon = "WifiList_Connect3_DrawingImage";
                else if (isConnecting && signalStrength >= 4) SignalStrengthIcon = "WifiList_Connect4_DrawingImage";
                else if (!isConnecting && signalStrength <= 1) SignalStrengthIcon = "WifiList_Unconnect1_DrawingImage";
                else if (!isConnecting && signalStrength == 2) SignalStrengthIcon = "WifiList_Unconnect3_DrawingImage";
                else if (!isConnecting && signalStrength == 3) SignalStrengthIcon = "WifiList_Unconnect3_DrawingImage";
                else if (!isConnecting && signalStrength >= 4) SignalStrengthIcon = "WifiList_Unconnect4_DrawingImage";

                IsConnecting = isConnecting;
                WifiName = name;
                HasProfile = hasProfile;
                IsPasswordRequired = isPasswordRequired;
            }
            
        }
    }
}
