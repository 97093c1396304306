/*
 * Drives the communication settings menu: a fixed list of protocol, Ethernet and RS-232 entries,
 * plus WLAN, Bluetooth and IEEE488 entries that appear and disappear as the communication API
 * reports those interfaces. A one-shot threading timer fires at once and then re-arms itself one
 * second after each pass. Each pass is marshalled onto the UI dispatcher, where RefreshShowContent
 * compares current availability with the lastHave flags. Clicking an entry routes its
 * SettingPageCommand to a method that opens the matching settings window, and most of those rerun
 * the availability check afterwards. GoBack and GoHomepage dispose the timer, which ends the
 * polling.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;

namespace IXVOTRA.UI.ViewModels
{
    public class CommSettingViewModel : WindowViewModelBase
    {
        /// <summary>
        /// One-shot timer for the availability poll: created disarmed, started once in the
        /// constructor and re-armed by RefreshData after each pass.
        /// </summary>
        private System.Threading.Timer _DataTimer;
        /// <summary>
        /// Delay in milliseconds between the end of one refresh and the start of the next.
        /// </summary>
        private int _OneSecondInterval = 1000;

        /// <summary>
        ///标题
        /// </summary>
        private string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetProperty(ref _Title, value);
            }
        }

        /// <summary>
        /// Starts with the three entries from InitShowContent; RefreshShowContent inserts or
        /// appends the optional entries after them.
        /// </summary>
        private ObservableCollection<ShowSetting> _SystemShowSettings = new ObservableCollection<ShowSetting>();
        public ObservableCollection<ShowSetting> SystemShowSettings
        {
            get { return _SystemShowSettings; }
            set
            {
                SetProperty(ref _SystemShowSettings, value);
            }
        }


        /// <summary>
        /// 功能设置显示项事件
        /// </summary>
        public ICommand ClickCommand { get; private set; }

        /// <summary>
        /// Availability seen on the previous check. Entries are added or removed only when the
        /// current reading differs from these, so a steady state leaves the list untouched on each
        /// tick.
        /// </summary>
        private bool lastHaveWLAN = false;
        private bool lastHaveGPIB = false;
        private bool lastHaveBluetooth = false;

        public CommSettingViewModel()
        {
            ClickCommand = new RelayCommand<ShowSetting>(Click);
            LanguageResource LanResource = LanguageHelper.LanguageResource;
            this.Title = CombineMultiLanguage(new List<string> { LanResource["LAN_Communcation"] });
            //初始化菜单显示列表（罗列所有菜单项）
            InitShowContent();
            // Created with both due time and period infinite so it cannot fire before it is armed;
            // the Change call makes it fire once, immediately, on a pool thread with no period,
            // leaving rescheduling to RefreshData.
            _DataTimer = new System.Threading.Timer(RefreshData, null, Timeout.Infinite, Timeout.Infinite);
            _DataTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
            base.RefreshThemeAction = RefreshTheme;
        }

        private void RefreshData(object state)
        {
            // A collection bound to WPF controls must be changed on the UI thread, so the check
            // runs through the dispatcher; Invoke blocks this pool thread until the check
            // finishes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                RefreshShowContent();
            });

            // Re-armed only after the dispatcher call returns, giving a one-second gap after each
            // finished refresh rather than a fixed rate. Once the screen is left the timer is
            // disposed and the rearm is skipped.
            try
            {
                _DataTimer.Change(_OneSecondInterval, -1);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Routes a clicked entry to its window by SettingPageCommand; a command with no case falls
        /// to the default branch and does nothing.
        /// </summary>
        private void Click(ShowSetting obj)
        {
            switch (obj.SettingPageCommand)
            {
                case SettingPageCommand.OpenNetwork1:
                    OpenNetwork1();
                    break;
                case SettingPageCommand.OpenNetwork2:
                    OpenNetwork2();
                    break;
                case SettingPageCommand.OpenRS232:
                    OpenRS232();
                    break;
                case SettingPageCommand.OpenCommunicationProtocol:
                    OpenCommunicationProtocol();
                    break;
                case SettingPageCommand.OpenWiFi:
                    OpenWiFi();
                    break;
                case SettingPageCommand.OpenBluetooth:
                    OpenBluetooth();
                    break;
                case SettingPageCommand.OpenIEEE488:
                    OpenIEEE488();
                    break;
                case SettingPageCommand.OpenCloudService:
                    OpenCloudService();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 初始化菜单显示列表（罗列所有菜单项）
        /// </summary>
        private void InitShowContent()
        {
            LanguageResource LanResource = LanguageHelper.LanguageResource;

            //协议
            SystemShowSettings.Add(new ShowSetting
            {
                Name = LanResource["LAN_Protocol"],
                Icon = "communicationProtocol_SysSet_DrawingImage",
                SettingPageCommand = SettingPageCommand.OpenCommunicationProtocol
            });

            //以太网
            SystemShowSettings.Add(new ShowSetting
            {
                Name = LanResource["LAN_Ethernet"],
                Icon = "ethernet_SysSet_DrawingImage",
                SettingPageCommand = SettingPageCommand.OpenNetwork1
            });

            //232通信
            SystemShowSettings.Add(new ShowSetting
            {
                Name = LanResource["LAN_RS232"],
                Icon = "rs232_SysSet_DrawingImage",
                SettingPageCommand = SettingPageCommand.OpenRS232
            });
        }

        private void RefreshShowContent()
        {
            LanguageResource LanResource = LanguageHelper.LanguageResource;
            // WLAN counts as present only when the Wifi object exists and reports a non-empty
            // interface GUID, GPIB when GetGPIBInfo returns an object, and Bluetooth when its
            // object exists and is online; all three are queried on every pass.
            bool haveWLAN = CommunicationAPI.Wifi != null && !string.IsNullOrEmpty(CommunicationAPI.Wifi.WlanInterfaceGuid);
            bool haveGPIB = CommunicationAPI.GetGPIBInfo() != null;
            bool haveBluetooth = CommunicationAPI.NngBluetooth != null && CommunicationAPI.NngBluetooth.IsOnline;

            //wlan
            if (!lastHaveWLAN && haveWLAN)
            {
                // Index 3 is the first slot after the three fixed entries. If something already
                // sits there (for example IEEE488 added earlier, giving four entries), WLAN goes
                // in front of it; with exactly three entries it is appended.
                if (SystemShowSettings.Count > 3)
                {
                    SystemShowSettings.Insert(3, new ShowSetting
                    {
                        CommandParameter = 1,
                        Name = LanResource["LAN_WLAN"],
                        Icon = "wlan_SysSet_DrawingImage",
                        SettingPageCommand = SettingPageCommand.OpenWiFi
                    });
                }
                else
                {
                    SystemShowSettings.Add(new ShowSetting
                    {
                        CommandParameter = 1,
                        Name = LanResource["LAN_WLAN"],
                        Icon = "wlan_SysSet_DrawingImage",
                        SettingPageCommand = SettingPageCommand.OpenWiFi
                    });
                }
                lastHaveWLAN = true;
            }
            else if (lastHaveWLAN && !haveWLAN)
            {
                // The entry is found by its CommandParameter tag (1 WLAN, 2 Bluetooth, 3 IEEE488)
                // rather than by position, because earlier insertions shift positions; the null
                // check skips entries that carry no tag.
                int Num = this.SystemShowSettings.ToList().FindIndex(o => o.CommandParameter != null && int.Parse(o.CommandParameter.ToString()) == 1);
                this.SystemShowSettings.RemoveAt(Num);
                lastHaveWLAN = false;
            }


            //Bluetooth
            if (!lastHaveBluetooth && haveBluetooth)
            {
                // Slot 4 follows WLAN when WLAN is present. Trace: three fixed entries plus WLAN
                // plus IEEE488 make five, so Bluetooth is inserted at 4, between WLAN and IEEE488;
                // with only four entries it is appended at the end.
                if (SystemShowSettings.Count > 4)
                {
                    SystemShowSettings.Insert(4, new ShowSetting
                    {
                        CommandParameter = 2,
                        Name = LanResource["LAN_Bluetooth"],
                        Icon = "bluetooth_SysSet_DrawingImage",
                        SettingPageCommand = SettingPageCommand.OpenBluetooth
                    });
                }
                else
                {
                    SystemShowSettings.Add(new ShowSetting
                    {
                        CommandParameter = 2,
                        Name = LanResource["LAN_Bluetooth"],
                        Icon = "bluetooth_SysSet_DrawingImage",
                        SettingPageCommand = SettingPageCommand.OpenBluetooth
                    });
                }
                lastHaveBluetooth = true;
            }
            else if (lastHaveBluetooth && !haveBluetooth)
            {
                int Num = this.SystemShowSettings.ToList().FindIndex(o => o.CommandParameter != null && int.Parse(o.CommandParameter.ToString()) == 2);
                this.SystemShowSettings.RemoveAt(Num);
                lastHaveBluetooth = false;
            }

            //gpib
            if (!lastHaveGPIB & haveGPIB)
            {
                // IEEE488 is always appended, so it lands after any WLAN or Bluetooth entry
                // present at that moment; its name is a literal, not a language resource.
                SystemShowSettings.Add(new ShowSetting
                {
                    CommandParameter = 3,
                    Name = "IEEE488",
                    Icon = "IEEE488_SysSet_DrawingImage",
                    SettingPageCommand = SettingPageCommand.OpenIEEE488
                });
                lastHaveGPIB = true;
            }
            else if (lastHaveGPIB && !haveGPIB)
            {
                int Num = this.SystemShowSettings.ToList().FindIndex(o => o.CommandParameter != null && int.Parse(o.CommandParameter.ToString()) == 3);
                this.SystemShowSettings.RemoveAt(Num);
                lastHaveGPIB = false;
            }
        }

        /// <summary>
        /// Reruns the same edge check; if availability has not changed since the last pass, the
        /// list stays as it is.
        /// </summary>
        private void RefreshTheme()
        {
            //GPIB的菜单图标色带着主题色变化，需要刷新
            RefreshShowContent();
        }

        /// <summary>
        /// 以太网设备1
        /// </summary> 
        private void OpenNetwork1()
        {
            // Needs at least one reported adapter and opens the window for the first one by
            // adapter name; with none reported the click does nothing.
            if (CommunicationAPI.NngEthernets != null && CommunicationAPI.NngEthernets.Enthernets.Count > 0)
            {
                EthernetWindow window = new EthernetWindow(CommunicationAPI.NngEthernets.Enthernets[0].AdapterName);
                // Show is non-modal, so the refresh below runs right after the window opens, not
                // after it closes as in the other Open methods.
                window.Show();
                RefreshShowContent();
            }
        }

        /// <summary>
        /// 以太网设备2
        /// </summary>
        private void OpenNetwork2()
        {
            // Same as OpenNetwork1, but needs a second adapter and uses index 1.
            if (CommunicationAPI.NngEthernets != null && CommunicationAPI.NngEthernets.Enthernets.Count > 1)
            {
                EthernetWindow window = new EthernetWindow(CommunicationAPI.NngEthernets.Enthernets[1].AdapterName);
                window.Show();
                RefreshShowContent();
            }
        }

        /// <summary>
        /// 232通信
        /// </summary>
        private void OpenRS232()
        {
            RS232Window window = new RS232Window() ;
            // ShowDialog blocks until the window closes, so the refresh sees any change made in
            // it.
            window.ShowDialog();
            RefreshShowContent();
        }

        /// <summary>
        /// 通信协议
        /// </summary>
        private void OpenCommunicationProtocol()
        {
            CommunicationProtocolWindow window= new CommunicationProtocolWindow() ;
            window.ShowDialog();
        }

        /// <summary>
        /// WiFi
        /// </summary>
        private void OpenWiFi()
        {
            WifiWindow window = new WifiWindow ();
            window.ShowDialog();
            RefreshShowContent();
        }

        private void OpenBluetooth()
        {
            var window=new BluetoothWindow();
            window.ShowDialog();
            RefreshShowContent();
        }

        /// <summary>
        /// GPIB
        /// </summary>
        private void OpenIEEE488()
        {
           
            var window = new IEEE488Window();
            window.ShowDialog();
            RefreshShowContent();
        }

        private void OpenCloudService()
        {
            CloudServiceWindow window = new CloudServiceWindow();
            window.ShowDialog();
        }

       
        /// <summary>
        /// Runs the base behaviour first, then rechecks availability immediately instead of waiting
        /// for the next tick.
        /// </summary>
        public override void ControlCenter()
        {
            base.ControlCenter();
            RefreshShowContent();
        }

        public override void GoBack()
        {
            // Disposed before navigating away, so no later pass touches this menu; GoHomepage does
            // the same.
            _DataTimer.Dispose();
            base.GoBack();
        }

        public override void GoHomepage()
        {
            _DataTimer.Dispose();
            base.GoHomepage();
        }
    }
}
