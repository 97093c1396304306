/*
 * Shows the device's Bluetooth state by polling CommunicationAPI.NngBluetooth on a one-shot
 * System.Threading.Timer that rearms itself every 500 ms. Each poll copies the switch state, name,
 * MAC, connection flag and connected device list into bindable properties. Device rows are rebuilt
 * on the UI thread through the dispatcher, and each rebuild also sets per-row corner and separator
 * fields by position so the list draws as one rounded block. The commands ask CommunicationAPI to
 * flip the switch or confirm a disconnect, and the screen's state follows on the next poll.
 * Leaving through GoBack or GoHomepage disposes the timer, which ends the polling loop.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Dapper;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;

namespace IXVOTRA.UI.ViewModels
{
    public class BluetoothViewModel : WindowViewModelMainBase
    {
        private bool _IsOpenBluetooth = false;
        public bool IsOpenBluetooth
        {
            get => _IsOpenBluetooth;
            set
            {
                SetProperty(ref _IsOpenBluetooth, value);
            }
        }

        private string _BluetoothName = string.Empty;
        public string BluetoothName
        {
            get => _BluetoothName;
            set
            {
                SetProperty(ref _BluetoothName, value);
            }
        }

        private string _BluetoothMAC = string.Empty;
        public string BluetoothMAC
        {
            get => _BluetoothMAC;
            set
            {
                SetProperty(ref _BluetoothMAC, value);
            }
        }

        private bool _IsConnected;
        public bool IsConnected
        {
            get => _IsConnected;
            set
            {
                SetProperty(ref _IsConnected, value);
            }
        }

        private ObservableCollection<DeviceInfo> _DeviceInfoList = new ObservableCollection<DeviceInfo>();
        public ObservableCollection<DeviceInfo> DeviceInfoList
        {
            get => _DeviceInfoList;
            set
            {
                SetProperty(ref _DeviceInfoList, value);
            }
        }

        public IRelayCommand OpenBluetoothCommand { get; private set; }
        public IRelayCommand ConnectBluetoothCommand { get; private set; }

        /// <summary>
        /// One-shot timer that RefreshBluetoothData rearms at the end of each run, so runs never
        /// overlap even when one takes longer than the interval.
        /// </summary>
        private Timer _BluetoothTimer;
        /// <summary>
        /// Delay in milliseconds between the end of one poll and the start of the next.
        /// </summary>
        private int _BluetoothInterval = 500;

        public BluetoothViewModel()
        {
            OpenBluetoothCommand = new RelayCommand(OpenBluetooth);
            ConnectBluetoothCommand = new RelayCommand(ConnectBluetooth);
            // Created stopped, then started with a zero due time and no period, so the first poll
            // runs at once on a thread-pool thread and every later poll comes only from the
            // callback's own rearm.
            _BluetoothTimer = new Timer(RefreshBluetoothData, null, Timeout.Infinite, Timeout.Infinite);
            _BluetoothTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Runs on a thread-pool thread. Scalar properties are set directly from here, but
        /// DeviceInfoList, an ObservableCollection bound to the view, is only changed inside
        /// Dispatcher.Invoke, which blocks this thread until the UI thread has rebuilt the list.
        /// </summary>
        private void RefreshBluetoothData(object? state)
        {
            var nngBluetooth = CommunicationAPI.NngBluetooth;
            if (nngBluetooth != null)
            {
                IsOpenBluetooth = nngBluetooth.IsTurnON;
                BluetoothName = nngBluetooth.Name;
                BluetoothMAC = nngBluetooth.MAC;
                IsConnected = nngBluetooth.IsConnected;
                // With one or more devices the list is cleared and refilled in the same order as
                // ConnectedDevices; with none it is just cleared.
                if (nngBluetooth.ConnectedDevices.Count > 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        DeviceInfoList.Clear();
                        for (int i = 0; i < nngBluetooth.ConnectedDevices.Count; i++)
                        {
                            DeviceInfoList.Add(new DeviceInfo()
                            {
                                DeviceName = nngBluetooth.ConnectedDevices[i].Name,
                                DeviceMAC = nngBluetooth.ConnectedDevices[i].MacAddress
                            });
                        }
                        // Rows start with an empty corner string and IsShowSplitOffline true. With
                        // one row, all four corners get 4 and the flag goes false. With three
                        // rows, row 0 gets "4,4,0,0", row 2 gets "0,0,4,4" and loses the flag, and
                        // row 1 keeps both defaults.
                        if (DeviceInfoList.Count == 1)
                        {
                            DeviceInfoList[0].StrCornerRadius = "4,4,4,4";
                            DeviceInfoList[0].IsShowSplitOffline = false;
                        }
                        else if (DeviceInfoList.Count > 1)
                        {
                            DeviceInfoList[0].StrCornerRadius = "4,4,0,0";
                            DeviceInfoList[DeviceInfoList.Count - 1].StrCornerRadius = "0,0,4,4";
                            DeviceInfoList[DeviceInfoList.Count - 1].IsShowSplitOffline = false;
                        }
                    });
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        DeviceInfoList.Clear();
                    }));
                }
            }
            // Rearmed even when NngBluetooth is null, so polling continues until the bluetooth
            // object shows up or the screen is closed.
            try
            {
                // Catches the ObjectDisposedException that Change throws when GoBack or GoHomepage
                // disposed the timer while this run was in progress.
                _BluetoothTimer.Change(_BluetoothInterval, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Requests the opposite of the last polled switch state; IsOpenBluetooth is not changed
        /// here and only follows on the next poll. A false return shows a modal message built from
        /// the setting and failed text resources.
        /// </summary>
        private void OpenBluetooth()
        {
            bool ret = CommunicationAPI.SetBluetoothSwitch(!IsOpenBluetooth);
            if (!ret)
            {
                LanguageResource language = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(language["LAN_Tip"], CombineMultiLanguage(new List<string>() { language["LAN_Setting"], language["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
        }


        /// <summary>
        /// Does nothing unless the last poll reported a connection. Confirming the question only
        /// clears IsConnected locally; while the bluetooth object is present, the next poll, within
        /// about 500 ms, writes nngBluetooth.IsConnected back into it.
        /// </summary>
        private void ConnectBluetooth()
        {
            if (!IsConnected) return;
            LanguageResource language = LanguageHelper.LanguageResource;
            QuestionDialog dialog = new QuestionDialog(language["LAN_Tip"], language["LAN_DoYouWantToDisconnectTheConnectedDevice"], "", "");
            if (dialog.ShowDialog().Value)
            {
                //蓝牙的连接和断开是苹果端操作保存当前页面设置
                IsConnected = false;
            }
        }

        private void SaveData()
        {
        }

        /// <summary>
        /// The timer is disposed before the close request, so no new poll starts against a closing
        /// screen.
        /// </summary>
        public override void GoBack()
        {
            _BluetoothTimer.Dispose();
            SaveData();
            RaiseCloseRequest(true);
        }

        public override void GoHomepage()
        {
            _BluetoothTimer.Dispose();
            SaveData();
            base.GoHomepage();
        }

        /// <summary>
        /// One bindable row of the connected-device list; RefreshBluetoothData fills the name and
        /// MAC and sets the corner and separator fields by the row's position.
        /// </summary>
        public class DeviceInfo : ObservableObject
        {
            private string _DeviceName = string.Empty;
            public string DeviceName
            {
                get => _DeviceName;
                set
                {
                    SetProperty(ref _DeviceName, value);
                }
            }

            private string _DeviceMAC = string.Empty;
            public string DeviceMAC
            {
                get => _DeviceMAC;
                set
                {
                    SetProperty(ref _DeviceMAC, value);
                }
            }

            private bool _IsConnected;
            public bool IsConnected
            {
                get => _IsConnected;
                set
                {
                    SetProperty(ref _IsConnected, value);
                }
            }

            private string _StrCornerRadius = string.Empty;
            /// <summary>
            /// 箭头图片是否位圆角矩阵的才有形状区分
            /// </summary>
            public string StrCornerRadius
            {
                get => _StrCornerRadius;
                set
                {
                    SetProperty(ref _StrCornerRadius, value);
                }
            }

            private bool _IsShowSplitOffline = true;
            /// <summary>
            /// 块状颜色是否与背景一致 如与背景一致则显示为圆角矩阵类型，不一致的话则不是圆角矩阵类型
            /// </summary>
            public bool IsShowSplitOffline
            {
                get => _IsShowSplitOffline;
                set
                {
                    SetProperty(ref _IsShowSplitOffline, value);
                }
            }
        }

    }
}
