/*
 * Backs a control-center panel that shows and changes device state: the clock, Ethernet and WiFi
 * status, volume, backlight, the light or dark theme, RS232 settings, GPIB, Bluetooth, the
 * extension outputs and live warnings. The constructor reads the starting values and starts a
 * self-rescheduling timer that refreshes the clock and RS232 text. It also subscribes to static
 * events from CommunicationAPI, SystemAPI and ControllerAPI, whose handlers copy incoming data
 * into bindable properties. Commands bound by the view call PersonalizationAPI and SystemAPI or
 * open modal setting windows. GoBack cancels the timer loop and detaches every handler the
 * constructor attached, so it must run before the panel is dropped; otherwise the static events
 * keep the instance reachable and keep updating it.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Obdalio.OS.Native;
using LanguageHelper = Configuration.LanguageHelper;

namespace IXVOTRA.UI.ViewModels
{
    public class ControlCenterViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Delay in milliseconds passed to Timer.Change after each RefreshTime run, so the clock
        /// text is refreshed a little over three times a second.
        /// </summary>
        private int _OneSecondInterval = 300;
        /// <summary>
        /// Cancelled by GoBack or WindowQuit. RefreshTime checks it before re-arming the timer,
        /// which is what ends the refresh loop.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// One-shot timer. It is created stopped, fired once right away by the constructor, and
        /// each RefreshTime run schedules the next one, so callbacks never overlap.
        /// </summary>
        private System.Threading.Timer _SystemTimeTimer;
        /// <summary>
        /// Stored without change notification. RefreshThemeSource turns it into the two image keys
        /// the view binds to.
        /// </summary>
        private ThemeType _CurrentTheme = ThemeType.Light;
        /// <summary>
        /// Resource key names for the theme toggle images. RefreshThemeSource swaps Open and Close
        /// between the two keys.
        /// </summary>
        private string _LightThemeSource = "lightTheme_Open_DrawingImage";
        private string _DarkThemeSource = "darkTheme_Close_DrawingImage";
        private string _CurrentTime;
        private string _CurrentDate;
        private ObservableCollection<SystemWarningInfo> _ItemInfoList = new ObservableCollection<SystemWarningInfo>();
        private string _IpAddress;
        /// <summary>
        /// Connection status code read by the view. Only RefreshEthernetStatus assigns it.
        /// </summary>
        private int _CurrentInternetStatus = 0;
        private int _VolumeSize;
        /// <summary>
        /// Step in percent used by UpVolume and DownVolume. _lightSpan below does the same for the
        /// 0 to 100 brightness scale.
        /// </summary>
        private readonly int _volumeSpan = 10;
        private readonly int _lightSpan = 10;
        /// <summary>
        /// Brightness on the UI 0 to 100 scale, not the raw device value. SetBackLightBrightness
        /// and GetBackLightBrightness convert between the two.
        /// </summary>
        private int _currentBrightness;
        private bool _WiFiIsShow;
        private bool _WiFiIsConnected;
        private string _WifiName;
        /// <summary>
        /// Resource key for the WiFi icon, chosen by CommunicationAPI_WifiReceivedChanged from the
        /// connection state and the signal level.
        /// </summary>
        private string _WiFiSignalStrength = "wifi_Close_DrawingImage";
        private string _WifiIp;
        /// <summary>
        /// Comma-separated serial settings text built by GetRS232Content. It stays empty until
        /// RS232 info is first available.
        /// </summary>
        private string _RS232Content = string.Empty;
        private bool _IsHaveSystemWarning;
        private int _WarningCount = 0;
        private bool _DRV1IsOn;
        private bool _DRV2IsOn;
        private bool _CPSIsOn;
        /// <summary>
        /// The three enable flags start true, so the outputs can be toggled before any live data
        /// arrives. ReceiveLiveData later ties each flag to Manual mode.
        /// </summary>
        private bool _CPSIsEnable = true;
        private bool _DRV1IsEnable = true;
        private bool _DRV2IsEnable = true;
        private bool _IsShowGPIB;
        private string _GPIBAddress = string.Empty;
        private bool _BluetoothIsOnline;
        private bool _BluetoothIsOpen;
        private bool _BluetoothIsConnected;
        private string _BluetoothName;
        private int _BluetoothConnectCount = 0;

        public ControlCenterViewModel()
        {
            // Created before the timer starts, because the first RefreshTime run reads it to
            // decide whether to re-arm.
            _cancellationTokenSource = new CancellationTokenSource();

            // Due time and period set to Infinite create the timer stopped. The Change call then
            // fires RefreshTime once, immediately, on a thread-pool thread and with no repeating
            // period.
            _SystemTimeTimer = new System.Threading.Timer(RefreshTime, null, Timeout.Infinite, Timeout.Infinite);
            _SystemTimeTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);

            //获取网络参数
            RefreshEthernetStatus(CommunicationAPI.NngEthernets);
            // The handler ran once above with the cached snapshot so the IP shows at once. Later
            // updates arrive through this event, which GoBack detaches.
            CommunicationAPI.NngEthernetsReceived += RefreshEthernetStatus;

            //获取当前系统声音大小
            VolumeSize = GetVoice();
            //获取当前系统亮度
            CurrentBrightness = GetBackLightBrightness();



            // Each command wraps a private handler in this class. The generic commands receive
            // their CommandParameter: an int level for voice and light, and an enum member name
            // string for theme and interface.
            WindowQuitCommand = new RelayCommand(WindowQuit);
            EditThemeCommand = new RelayCommand<string>(EditTheme);
            TestWindowCommand = new RelayCommand(TestWindow);
            OpenDateCommand = new RelayCommand(OpenDate);
            OpenInternetCommand = new RelayCommand(OpenInternet);
            OpenInternet2Command = new RelayCommand(OpenInternet2);
            ControlVoiceCommand = new RelayCommand<int>(ControlVoice);
            ControlLightCommand = new RelayCommand<int>(ControlLight);
            DownVolumeCommand = new RelayCommand(DownVolume);
            UpVolumeCommand = new RelayCommand(UpVolume);
            DownLightCommand = new RelayCommand(DownLight);
            UpLightCommand = new RelayCommand(UpLight);
            ViewHistoricalNotificationsCommand = new RelayCommand(ViewHistoricalNotifications);
            LockScreenCommand = new RelayCommand(LockScreen);
            OpenWifiCommand = new RelayCommand(OpenWifi);
            OpenRS232Command = new RelayCommand(OpenRS232);

            ClickInterfaceCommand = new RelayCommand<string>(ClickInterface);

            OpenGPIBCommand = new RelayCommand(OpenGPIB);
            OpenBluetoothCommand = new RelayCommand(OpenBluetooth);
            // The theme comes from the saved user config. RefreshThemeSource has to follow so the
            // toggle images match it.
            CurrentTheme = UserConfig.Instance.Theme;

            RefreshThemeSource();

            // Warnings arrive only through this event. Unlike Ethernet and WiFi there is no
            // initial call, so the list stays empty until the first diagnosis update.
            SystemAPI.LiveDiagnosisCollectionsChange += SystemAPI_LiveDiagnosisCollectionsChange;

            // Same snapshot-then-subscribe order as Ethernet, so the WiFi icon is correct before
            // the first change event.
            CommunicationAPI_WifiReceivedChanged(CommunicationAPI.Wifi);
            CommunicationAPI.WifiReceivedChanged += CommunicationAPI_WifiReceivedChanged;

            //controller
            ControllerAPI.LiveDataReceived += ReceiveLiveData;

            //获取RS232
            GetRS232Content();

        }

        //接收实时数据
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            // Runs for every live data packet from the controller. The Vent status feeds the CPS
            // flags, while DRV1 and DRV2 map directly onto their own flags.
            CPSIsOn = liveData.ExtendInterfaceStatus.Vent;
            DRV1IsOn = liveData.ExtendInterfaceStatus.DRV1;
            DRV2IsOn = liveData.ExtendInterfaceStatus.DRV2;
            // An output is "enabled" only while its mode is Manual. ClickInterface
            // uses DRV1IsEnable and DRV2IsEnable to decide between toggling the output and opening
            // its settings dialog.
            CPSIsEnable = liveData.ExtendInterfaceStatus.VentMode == ExtendInterfaceOutputMode.Manual;
            DRV1IsEnable = liveData.ExtendInterfaceStatus.DRV1Mode == ExtendInterfaceOutputMode.Manual;
            DRV2IsEnable = liveData.ExtendInterfaceStatus.DRV2Mode == ExtendInterfaceOutputMode.Manual;

            //GPIB
            NngGPIBInfo nngGPIBInfo = CommunicationAPI.GetGPIBInfo();
            // GPIB info is fetched again for every live data packet. A null result hides the GPIB
            // tile and leaves the last address in place.
            if (nngGPIBInfo is not null)
            {
                GPIBAddress = nngGPIBInfo.Address.ToString();
                IsShowGPIB = true;
            }
            else
            {
                IsShowGPIB = false;
            }

            // Bluetooth comes from the cached CommunicationAPI object. When it is null only the
            // online flag drops; name, open, connected and count keep their last values.
            var nngBluetooth = CommunicationAPI.NngBluetooth;
            if (nngBluetooth is not null)
            {
                BluetoothName = nngBluetooth.Name;
                BluetoothIsOnline = nngBluetooth.IsOnline;
                BluetoothIsOpen = nngBluetooth.IsTurnON;
                BluetoothIsConnected = nngBluetooth.IsConnected;
                // A null device list leaves the previous count instead of resetting it to zero.
                if (nngBluetooth.ConnectedDevices is not null)
                    BluetoothConnectCount = nngBluetooth.ConnectedDevices.Count;
            }
            else
            {
                BluetoothIsOnline = false;
            }
        }

        /// <summary>
        /// Plain property without change notification. The view follows the theme through
        /// LightThemeSource and DarkThemeSource instead.
        /// </summary>
        public ThemeType CurrentTheme
        {
            get { return _CurrentTheme; }
            set { _CurrentTheme = value; }
        }

        public string LightThemeSource
        {
            get { return _LightThemeSource; }
            set { SetProperty(ref _LightThemeSource, value); }
        }

        public string DarkThemeSource
        {
            get { return _DarkThemeSource; }
            set { SetProperty(ref _DarkThemeSource, value); }
        }

        public ObservableCollection<SystemWarningInfo> ItemInfoList
        {
            get { return _ItemInfoList; }
            set { SetProperty(ref _ItemInfoList, value); }
        }

        public string CurrentTime
        {
            get { return _CurrentTime; }
            set { SetProperty(ref _CurrentTime, value); }
        }

        public string CurrentDate
        {
            get { return _CurrentDate; }
            set { SetProperty(ref _CurrentDate, value); }
        }
        public string IpAddress
        {
            get { return _IpAddress; }
            set
            {
                if (SetProperty(ref _IpAddress, value))
                {
                    if (string.IsNullOrEmpty(IpAddress))
                    {
                        IpAddress = "0.0.0.0";
                    }
                }
            }
        }

        public int CurrentInternetStatus
        {
            get { return _CurrentInternetStatus; }
            set { SetProperty(ref _CurrentInternetStatus, value); }
        }

        public int VolumeSize
        {
            get { return _VolumeSize; }
            set
            {
                // Every real change is pushed to the system volume, so assigning the level read
                // back by GetVoice writes that level again. In the constructor this writes the
                // current level once, unless it is 0, which equals the field's default.
                if (SetProperty(ref _VolumeSize, value))
                {
                    SetVoice(value);
                }
            }
        }

        public int CurrentBrightness
        {
            get
            {
                return _currentBrightness;
            }

            set
            {
                // An equal value returns here, so no device call is made.
                if (_currentBrightness == value)
                {
                    return;
                }

                int brightness = value;
                // The device is written first, and the field changes only when
                // SetBackLightBrightness reports success. A failed write therefore keeps the old
                // value and raises no notification.
                var isSuccess = SetBackLightBrightness(brightness);
                if (isSuccess)
                {
                    SetProperty(ref _currentBrightness, brightness);
                }
            }
        }

        public bool WiFiIsShow
        {
            get
            {
                return _WiFiIsShow;
            }
            set
            {
                SetProperty(ref _WiFiIsShow, value);
            }
        }
        public bool WiFiIsConnected
        {
            get
            {
                return _WiFiIsConnected;
            }
            set
            {
                SetProperty(ref _WiFiIsConnected, value);
            }
        }

        public string WifiName
        {
            get
            {
                return _WifiName;
            }
            set
            {
                SetProperty(ref _WifiName, value);
            }
        }

        public string WiFiSignalStrength
        {
            get
            {
                return _WiFiSignalStrength;
            }
            set
            {
                SetProperty(ref _WiFiSignalStrength, value);
            }
        }

        public string WifiIp
        {
            get
            {
                return _WifiIp;
            }
            set
            {
                SetProperty(ref _WifiIp, value);
            }
        }

        public string RS232Content
        {
            get
            {
                return _RS232Content;
            }
            set
            {
                SetProperty(ref _RS232Content, value);
            }
        }

        public bool IsHaveSystemWarning
        {
            get { return _IsHaveSystemWarning; }
            set { SetProperty(ref _IsHaveSystemWarning, value); }
        }

        public int WarningCount
        {
            get
            {
                return _WarningCount;
            }
            set
            {
                SetProperty(ref _WarningCount, value);
            }
        }

        public bool DRV1IsOn
        {
            get
            {
                return _DRV1IsOn;
            }
            set
            {
                SetProperty(ref _DRV1IsOn, value);
            }
        }

        public bool DRV2IsOn
        {
            get
            {
                return _DRV2IsOn;
            }
            set
            {
                SetProperty(ref _DRV2IsOn, value);
            }
        }

        public bool CPSIsOn
        {
            get
            {
                return _CPSIsOn;
            }
            set
            {
                SetProperty(ref _CPSIsOn, value);
            }
        }

        public bool CPSIsEnable
        {
            get
            {
                return _CPSIsEnable;
            }
            set
            {
                SetProperty(ref _CPSIsEnable, value);
            }
        }

        public bool DRV1IsEnable
        {
            get
            {
                return _DRV1IsEnable;
            }
            set
            {
                SetProperty(ref _DRV1IsEnable, value);
            }
        }

        public bool DRV2IsEnable
        {
            get
            {
                return _DRV2IsEnable;
            }
            set
            {
                SetProperty(ref _DRV2IsEnable, value);
            }
        }

        public string GPIBAddress
        {
            get
            {
                return _GPIBAddress;
            }
            set
            {
                SetProperty(ref _GPIBAddress, value);
            }
        }

        public bool IsShowGPIB
        {
            get
            {
                return _IsShowGPIB;
            }
            set
            {
                SetProperty(ref _IsShowGPIB, value);
            }
        }

        public bool BluetoothIsOnline
        {
            get
            {
                return _BluetoothIsOnline;
            }
            set
            {
                SetProperty(ref _BluetoothIsOnline, value);
            }
        }

        public bool BluetoothIsOpen
        {
            get
            {
                return _BluetoothIsOpen;
            }
            set
            {
                SetProperty(ref _BluetoothIsOpen, value);
            }
        }

        public bool BluetoothIsConnected
        {
            get
            {
                return _BluetoothIsConnected;
            }
            set
            {
                SetProperty(ref _BluetoothIsConnected, value);
            }
        }

        public string BluetoothName
        {
            get
            {
                return _BluetoothName;
            }
            set
            {
                SetProperty(ref _BluetoothName, value);
            }
        }

        public int BluetoothConnectCount
        {
            get
            {
                return _BluetoothConnectCount;
            }
            set
            {
                SetProperty(ref _BluetoothConnectCount, value);
            }
        }


        #region Command

        /// <summary>
        /// 窗口重启命令
        /// </summary>
        public ICommand WindowQuitCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 编辑主题命令
        /// </summary>
        public ICommand EditThemeCommand { get; private set; }

        public ICommand TestWindowCommand { get; private set; }

        /// <summary>
        /// 打开时间设置界面
        /// </summary>
        public ICommand OpenDateCommand { get; private set; }

        public ICommand OpenInternetCommand { get; private set; }
        public ICommand OpenInternet2Command { get; private set; }
        /// <summary>
        /// The parameter is the target level, passed unchanged to ControlVoice or ControlLight.
        /// </summary>
        public IRelayCommand<int> ControlVoiceCommand { get; set; }
        public IRelayCommand<int> ControlLightCommand { get; set; }
        public ICommand DownVolumeCommand { get; private set; }
        public ICommand UpVolumeCommand { get; private set; }
        public ICommand DownLightCommand { get; private set; }
        public ICommand UpLightCommand { get; private set; }


        public ICommand ViewHistoricalNotificationsCommand { get; private set; }

        //锁定屏幕
        public ICommand LockScreenCommand { get; private set; }

        public ICommand OpenWifiCommand { get; private set; }

        public ICommand OpenRS232Command { get; private set; }

        /// <summary>
        /// The parameter is an ExtendInterfaceType member name such as "DRV1", parsed by
        /// ClickInterface.
        /// </summary>
        public IRelayCommand<string> ClickInterfaceCommand { get; private set; }

        public ICommand OpenGPIBCommand { get; private set; }

        public ICommand OpenBluetoothCommand { get; private set; }
        #endregion

        private void ClickInterface(string strInterfaceType)
        {
            // Enum.Parse throws for a string that names no ExtendInterfaceType member, so the view
            // must pass an exact, case-matching member name.
            ExtendInterfaceType targetInterfaceType = (ExtendInterfaceType)Enum.Parse(typeof(ExtendInterfaceType), strInterfaceType);
            bool isON = false;
            bool isOK = false;
            switch (targetInterfaceType)
            {
                case ExtendInterfaceType.CPS:
                    {
                        // For CPS the last reported state is read and toggled directly.
                        isON = CPSIsOn;
                        break;
                    }

                case ExtendInterfaceType.DRV1:
                    {
                        // A DRV output that is not in Manual mode opens its settings dialog
                        // instead, and returns before any state is sent.
                        if (!DRV1IsEnable)
                        {
                            SimpleInterfaceSettingWindow simpleInterfaceSettingWindow = new SimpleInterfaceSettingWindow(ExtendInterfaceType.DRV1);
                            simpleInterfaceSettingWindow.ShowDialog();
                            return;
                        }
                        isON = DRV1IsOn;
                        break;
                    }
                case ExtendInterfaceType.DRV2:
                    {
                        if (!DRV2IsEnable)
                        {
                            SimpleInterfaceSettingWindow simpleInterfaceSettingWindow = new SimpleInterfaceSettingWindow(ExtendInterfaceType.DRV2);
                            simpleInterfaceSettingWindow.ShowDialog();
                            return;
                        }
                        isON = DRV2IsOn;
                        break;
                    }
            }

            // Sends the inverse of the last reported state. The displayed flag is not changed
            // here; it updates only when the next live data packet arrives.
            isOK = SystemAPI.SetExtendInterfaceDOIsOn(targetInterfaceType, !isON);
            if (!isOK)
            {
                // On failure, a dialog titled with the setting text shows the setting and failed
                // texts joined by CombineMultiLanguage.
                LanguageResource currentLanguage = LanguageHelper.LanguageResource;
                InformationDialog informationDialog = new InformationDialog(currentLanguage["LAN_Setting"], CombineMultiLanguage(new List<string>() { currentLanguage["LAN_Setting"], currentLanguage["LAN_Failed"] }), false);
                informationDialog.ShowDialog();
                return;
            }
        }

        private void SystemAPI_LiveDiagnosisCollectionsChange(NngDiagnosisCollections nngLiveDiagnosis)
        {
            // Syncs ItemInfoList with the incoming diagnosis list by ExceptionCode in two passes:
            // entries whose code is gone are removed, then codes not yet shown are added. Entries
            // that stay are kept as they are, not rebuilt. Example: if the list shows codes A and
            // B and the update has B and C, A is removed, B stays and C is added.
            if (nngLiveDiagnosis is not null)
            {
                LanguageResource currentLanguage = LanguageHelper.LanguageResource;
                // The scan works on a snapshot of the current list. Entries to remove are
                // collected first and removed together afterwards.
                List<SystemWarningInfo> tempItemInfoList = new List<SystemWarningInfo>(ItemInfoList);

                List<SystemWarningInfo> clearItemInfoList = new List<SystemWarningInfo>();
                for (int i = 0; i < tempItemInfoList.Count; i++)
                {
                    // A code counts as present when any diagnosis has an equal ExceptionCode. The
                    // static Equals also compares null codes without throwing.
                    if (nngLiveDiagnosis.DiagnosisList.Where(item => Equals(item.ExceptionCode, tempItemInfoList[i].ExceptionCode)).Count() == 0)
                    {
                        //需要清除的数据
                        clearItemInfoList.Add(tempItemInfoList[i]);
                    }
                }

                // ItemInfoList is an ObservableCollection bound to the view, so changes go through
                // the UI dispatcher. Invoke blocks until the removals finish, so the add pass
                // below sees them.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    for (int i = 0; i < clearItemInfoList.Count; i++)
                    {
                        ItemInfoList.Remove(clearItemInfoList[i]);
                    }
                });

                for (int i = 0; i < nngLiveDiagnosis.DiagnosisList.Count; i++)
                {
                    // Duplicate codes within one update add only one item, because the second
                    // lookup finds the entry added by the earlier, already completed Invoke.
                    var item = ItemInfoList.FirstOrDefault(item => Equals(item.ExceptionCode, nngLiveDiagnosis.DiagnosisList[i].ExceptionCode));
                    if (item is null)
                    {
                        // Invoke is synchronous, so the lambda reads DiagnosisList[i] before the
                        // loop advances i.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            //调用UI线程相关处理
                            var addItem = NngMutualInfoHelper.GetSystemWarningInfo(nngLiveDiagnosis.DiagnosisList[i]);
                            ItemInfoList.Add(addItem);
                        });
                    }
                }
            }

            // Recomputed on every call, including a null update, which leaves the list untouched
            // and only re-reads its count.
            IsHaveSystemWarning = ItemInfoList.Count > 0;
            WarningCount = ItemInfoList.Count;
        }

        private void RefreshTime(object state)
        {
            try
            {
                string dateFormat = UserConfig.Instance.DateFormat;
                string timeFormat = UserConfig.Instance.TimeFormat;
                DateTime dateTime = SystemAPI.GetDateTime().DateTimeNow;
                // The time uses the device-reported format with the en-US culture, so
                // culture-dependent parts such as AM/PM designators follow en-US. The date string
                // uses the current culture.
                CurrentTime = dateTime.ToString(SystemAPI.GetDateTime().TimeFormat, CultureInfo.GetCultureInfo("en-US"));
                CurrentDate = dateTime.ToString(SystemAPI.GetDateTime().DateFormat);

                //刷新rs232
                GetRS232Content();

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so the re-arm step below still runs and the
                // clock keeps refreshing.
                ProgramLogHelper.Error(ex, "UI");
            }

            // Re-arms the one-shot timer for _OneSecondInterval milliseconds with period -1,
            // meaning no repeat. Once the token is cancelled, the chain ends after this run.
            if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
            {
                _SystemTimeTimer.Change(_OneSecondInterval, -1);
            }

        }

        private void GetRS232Content()
        {
            // Nothing changes when RS232 info is null, so the previous text stays.
            NngRS232 nngRS232 = CommunicationAPI.NngRS232;
            if (nngRS232 is not null)
            {
                //停止位
                string strStopBit = "0";
                // Stop bits become their usual numbers; a value not listed here keeps "0".
                switch (nngRS232.COMStopBits)
                {
                    case StopBits.None:
                        strStopBit = "0";
                        break;
                    case StopBits.One:
                        strStopBit = "1";
                        break;
                    case StopBits.Two:
                        strStopBit = "2";
                        break;
                    case StopBits.OnePointFive:
                        strStopBit = "1.5";
                        break;
                }

                string strParity = "N";
                // Parity becomes a single letter: N, O, E, M or S.
                switch (nngRS232.COMParity)
                {
                    case Parity.None:
                        strParity = "N";
                        break;
                    case Parity.Odd:
                        strParity = "O";
                        break;
                    case Parity.Even:
                        strParity = "E";
                        break;
                    case Parity.Mark:
                        strParity = "M";
                        break;
                    case Parity.Space:
                        strParity = "S";
                        break;
                }
                // Example: baud rate 115200, 8 data bits, StopBits.One and Parity.None give
                // "115200, 8, 1, N".
                RS232Content = nngRS232.BaudRate + ", " + nngRS232.DataBits + ", " + strStopBit + ", " + strParity;
            }
        }

        #region Service
        private void RefreshEthernetStatus(NngEthernets nngEthernets)
        {
            try
            {
                // Only the first adapter drives the IP and the status. A null or empty list
                // changes nothing.
                if (nngEthernets is not null)
                {
                    if (nngEthernets.Enthernets.Count > 0)
                    {
                        try
                        {
                            NngEthernet nngEthernet = nngEthernets.Enthernets[0];
                            string strIP = nngEthernet.DhcpEnabled ? nngEthernet.DhcpIpAddress : nngEthernet.IpAddress;
                            if (!string.Equals(strIP, "0.0.0.0")) IpAddress = strIP;
                            // 0 when the adapter reports IP enabled and 1 when it does not; the
                            // catch blocks set 2.
                            CurrentInternetStatus = nngEthernet.IPEnabled ? 0 : 1;
                        }
                        catch (Exception)
                        {
                            // Reading the adapter fields failed, so the status becomes 2 and the
                            // IP is left unchanged.
                            CurrentInternetStatus = 2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ProgramLogHelper.Error(ex, "UI");
                CurrentInternetStatus = 2;
            }
        }

        /// <summary>
        /// 打开时间设置界面
        /// </summary>
        private void OpenDate()
        {
            // Modal. A changed system time shows up on the next RefreshTime tick, because each
            // tick asks SystemAPI for the time again.
            SystemTimeSettingWindow simpleComfirmWindow = new SystemTimeSettingWindow();
            simpleComfirmWindow.ShowDialog();
        }

        private void OpenInternet()
        {
            NngEthernets nngEthernets = CommunicationAPI.NngEthernets;
            // Returns silently when there is no adapter. Otherwise it edits the first adapter, the
            // same one RefreshEthernetStatus displays.
            if (nngEthernets == null || nngEthernets.Enthernets.Count == 0) return;
            EthernetWindow ethernetNotificationWindow = new EthernetWindow(nngEthernets.Enthernets[0].AdapterName);
            ethernetNotificationWindow.ShowDialog();
        }

        private void OpenInternet2()
        {
            NngEthernets nngEthernets = CommunicationAPI.NngEthernets;
            if (nngEthernets == null) return;
            // With one adapter this opens that adapter; with two or more it opens the second. An
            // empty list does nothing.
            if (nngEthernets.Enthernets.Count == 1)
            {
                EthernetWindow ethernetNotificationWindow = new EthernetWindow(nngEthernets.Enthernets[0].AdapterName);
                ethernetNotificationWindow.ShowDialog();
            }
            else if (nngEthernets.Enthernets.Count > 1)
            {
                EthernetWindow ethernetNotificationWindow = new EthernetWindow(nngEthernets.Enthernets[1].AdapterName);
                ethernetNotificationWindow.ShowDialog();
            }
        }

        /// <summary>
        /// 增加音量
        /// </summary>
        private void UpVolume()
        {
            // Example: at 95 the sum 105 is capped to 100. The level is then read back from the
            // system so the display shows what the device accepted, and that value is saved to the
            // user config.
            int newValue = VolumeSize + _volumeSpan;
            if (newValue > 100)
            {
                SetVoice(100);
            }
            else
            {
                SetVoice(newValue);
            }
            VolumeSize = GetVoice();
            UserConfig.Instance.SystemVolume = VolumeSize;
            UserConfig.Instance.Save();
        }

        /// <summary>
        /// 减少音量
        /// </summary>
        private void DownVolume()
        {
            // Example: at 5 the difference -5 is clamped to 0 before the same read-back and save
            // as UpVolume.
            int newValue = VolumeSize - _volumeSpan;
            if (newValue < 0)
            {
                SetVoice(0);
            }
            else
            {
                SetVoice(newValue);
            }
            // Going through the VolumeSize setter re-sends the read-back level when it differs
            // from the cached one, before the config is saved.
            VolumeSize = GetVoice();
            UserConfig.Instance.SystemVolume = VolumeSize;
            UserConfig.Instance.Save();
        }

        /// <summary>
        /// 增加亮度
        /// </summary>
        private void UpLight()
        {
            int newValue = CurrentBrightness + _lightSpan;
            // Capped at 100. The device call is made here and, when the value differs from the
            // current one, again inside the CurrentBrightness setter.
            if (newValue > 100) newValue = 100;

            if (SetBackLightBrightness(newValue)) CurrentBrightness = newValue;
        }

        /// <summary>
        /// 减少亮度
        /// </summary>
        private void DownLight()
        {
            int newValue = CurrentBrightness - _lightSpan;
            // Floored at 0 before the same write-then-assign step as UpLight.
            if (newValue < 0) newValue = 0;
            if (SetBackLightBrightness(newValue)) CurrentBrightness = newValue;
        }

        private void ControlVoice(int param)
        {
            // Volume is read back and saved to UserConfig after each change, while ControlLight
            // stores nothing in the config.
            SetVoice(param);
            VolumeSize = GetVoice();
            UserConfig.Instance.SystemVolume = VolumeSize;
            UserConfig.Instance.Save();
        }

        private void ControlLight(int param)
        {
            // The level is passed on without range checks, and the property updates only when the
            // device accepts it.
            if (SetBackLightBrightness(param)) CurrentBrightness = param;
        }

        private bool SetVoice(int value)
        {
            // Returns the API result. UpVolume, DownVolume and ControlVoice ignore it and rely on
            // the read-back instead.
            return PersonalizationAPI.SetVolumeValue(value);
        }

        private int GetVoice()
        {
            int systemVolume = 0;
            NngVolumeInfo nngVolumeInfo = PersonalizationAPI.GetVolumeInfo();
            // A null volume info is logged as a warning and reported as 0.
            if (nngVolumeInfo is null)
            {
                ProgramLogHelper.Warn("PersonalizationAPI.GetVolumeInfo Error", "UI");
            }
            else
            {
                systemVolume = nngVolumeInfo.Volume;
            }

            return systemVolume;
        }

        /// <summary>
        /// 设置屏幕亮度
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool SetBackLightBrightness(int value)
        {
            // Maps the UI scale 0 to 100 onto device values 10 to 100 with integer arithmetic. For
            // example, 0 becomes 10 and 50 becomes 10 + 4500 / 100 = 55.
            int newValue = 10 + (90 * value / 100);
            return PersonalizationAPI.SetBrightness(newValue);
        }

        private int GetBackLightBrightness()
        {
            int value = 0;
            NngBrightness nngBrightness = PersonalizationAPI.GetBrightness();
            if (nngBrightness is not null)
                value = (nngBrightness.BrightValue - 10) * 100 / 90;

            // Clamped because device values below 10 or above 100 would map outside 0 to 100. A
            // null result also yields 0.
            if (value < 0) value = 0;
            if (value > 100) value = 100;
            return value;
        }

        /// <summary>
        /// 编辑当前主题
        /// </summary>
        /// <param name="strTheme"></param>
        private void EditTheme(string strTheme)
        {
            // Needs an exact ThemeType name, or Enum.Parse throws. The image sources update before
            // the palette is applied.
            ThemeType themeType = (ThemeType)Enum.Parse(typeof(ThemeType), strTheme);
            CurrentTheme = themeType;
            RefreshThemeSource();
            // Dark is chosen by comparing the raw string with "Dark"; any other valid name applies
            // the light palette.
            ApplyLightDarkTheme(string.Equals(strTheme, ThemeType.Dark.ToString()));
        }

        /// <summary>
        /// 刷新界面视图资源
        /// </summary>
        private void RefreshThemeSource()
        {
            // Theme values other than Light and Dark leave both image keys unchanged.
            if (CurrentTheme == ThemeType.Light)
            {
                LightThemeSource = "lightTheme_Open_DrawingImage";
                DarkThemeSource = "darkTheme_Close_DrawingImage";
            }
            else if (CurrentTheme == ThemeType.Dark)
            {
                LightThemeSource = "lightTheme_Close_DrawingImage";
                DarkThemeSource = "darkTheme_Open_DrawingImage";
            }
        }

        /// <summary>
        /// 应用日夜间主题
        /// </summary>
        /// <param name="isDark"></param>
        private void ApplyLightDarkTheme(bool isDark)
        {
            // The config save runs on a background task that is not awaited, so the palette switch
            // below does not wait for the save.
            Task.Run(() =>
            {
                if (isDark)
                {
                    UserConfig.Instance.Theme = ThemeType.Dark;
                }
                else
                {
                    UserConfig.Instance.Theme = ThemeType.Light;
                }
                UserConfig.Instance.Save();
            });

            // Switches the Material Design palette and then the SVG icon helper on the calling
            // thread.
            PaletteHelper paletteHelper = new PaletteHelper();
            paletteHelper.SetLightDark(isDark);

            IconPacks.SvgIconHelper svgIconHelper = new IconPacks.SvgIconHelper();
            svgIconHelper.SetLightDark(isDark);
        }

        private void TestWindow()
        {
        }

        /// <summary>
        /// 退出界面的时候释放相关资源的操作
        /// </summary>
        public override void GoBack()
        {
            // Cancelling keeps RefreshTime from re-arming; a callback that is already running
            // still completes.
            if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }
            // Detaches every static event handler attached in the constructor. Without this, the
            // shared APIs keep the instance reachable and keep calling it.
            CommunicationAPI.NngEthernetsReceived -= RefreshEthernetStatus;
            SystemAPI.LiveDiagnosisCollectionsChange -= SystemAPI_LiveDiagnosisCollectionsChange;
            CommunicationAPI.WifiReceivedChanged -= CommunicationAPI_WifiReceivedChanged;
            //controller相关
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;

            // Closing is requested last, after every update source has been cut off.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 窗口重启
        /// </summary>
        private void WindowQuit()
        {
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            QuestionDialog informationDialog = new QuestionDialog(languageResource["LAN_Tip"], languageResource["LAN_DoYouWantToRestart"]);
            bool? dialogResultValue = informationDialog.ShowDialog();
            // Only a true dialog result goes on to the restart.
            if (!dialogResultValue.Value) return;

            // Stops the refresh loop before the reboot call. Event handlers stay attached on this
            // path.
            if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }
            ExitWindows.Reboot(false);
        }

        /// <summary>
        /// 关闭特定进程名的进程
        /// </summary>
        /// <param name="strProcessesByName"></param>
        private void KillProcess(string strProcessesByName)
        {
            // Matches by case-insensitive substring, so a short name hits every process whose name
            // contains it. Each match is killed and waited on in turn.
            Process[] arrayProcess = Process.GetProcesses();
            foreach (Process process in arrayProcess)
            {
                if (process.ProcessName.ToUpper().Contains(strProcessesByName.ToUpper()))
                {
                    try
                    {
                        process.Kill();
                        //使当前线程停止以等待此进程终止
                        process.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        ProgramLogHelper.Error(ex, "UI");
                        // A failure is logged and also shown in a message box, and the loop moves
                        // on to the next process.
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 查看历史通知
        /// </summary>
        private void ViewHistoricalNotifications()
        {
            // Modal; this call blocks until the warning window closes.
            RealTimeWarningWindow realTimeDiagnosisWindow = new RealTimeWarningWindow();
            realTimeDiagnosisWindow.ShowDialog();
        }

        /// <summary>
        /// WiFi列表信息更新
        /// </summary>
        /// <param name="wifi"></param>
        private void CommunicationAPI_WifiReceivedChanged(NngWifi wifi)
        {
            // An empty interface GUID means there is no WLAN adapter, and the WiFi tile is hidden.
            if (!string.IsNullOrEmpty(wifi.WlanInterfaceGuid))
            {
                //有WifI无线网络
                WiFiIsShow = true;
                if (wifi.WlanIsTurnOn && wifi.IsConnected)
                {
                    //WiFi开启并连接情况下
                    WiFiIsConnected = true;
                    WifiName = wifi.ConnectedSsid;

                    uint currentStrength = wifi.SignalStrength;
                    // Signal levels 0 to 3 each have their own icon; 4 and any higher value share
                    // the Strength4 icon.
                    if (currentStrength == 0)
                        WiFiSignalStrength = "wifi_Open_Strength0_DrawingImage";
                    else if (currentStrength == 1)
                        WiFiSignalStrength = "wifi_Open_Strength1_DrawingImage";
                    else if (currentStrength == 2)
                        WiFiSignalStrength = "wifi_Open_Strength2_DrawingImage";
                    else if (currentStrength == 3)
                        WiFiSignalStrength = "wifi_Open_Strength3_DrawingImage";
                    else
                        WiFiSignalStrength = "wifi_Open_Strength4_DrawingImage";
                    // The IP follows the same DHCP rule as the wired adapter.
                    if (wifi.Ethernet.DhcpEnabled)
                        WifiIp = wifi.Ethernet.DhcpIpAddress;
                    else
                        WifiIp = wifi.Ethernet.IpAddress;

                }
                else if (wifi.WlanIsTurnOn && !wifi.IsConnected)
                {
                    //WiFi开启但未连接的情况下
                    WiFiIsConnected = true;
                    // WLAN on but not connected: the icon shows zero strength and the IP field
                    // shows the localized disconnected text.
                    WifiName = "WLAN";
                    WiFiSignalStrength = "wifi_Open_Strength0_DrawingImage";
                    WifiIp = LanguageHelper.LanguageResource["LAN_WifiDisconnected"];
                }
                else
                {
                    //WiFi关闭
                    WiFiIsConnected = false;
                    // WLAN turned off: WifiIp is not touched here, so the last value stays.
                    WifiName = "WLAN";
                    WiFiSignalStrength = "wifi_Close_DrawingImage";

                }
            }
            else
            {
                //无WifI无线网络
                WiFiIsShow = false;
                WiFiIsConnected = false;
                // No adapter: as in the off case, WifiIp keeps its last value.
                WifiName = "WLAN";
                WiFiSignalStrength = "wifi_Close_DrawingImage";
            }
        }

        /// <summary>
        /// 界面跳转
        /// </summary>
        private void OpenWifi()
        {
            WifiWindow wifiWindow = new WifiWindow();
            // Modal. WiFi state changes still reach the panel through WifiReceivedChanged, not
            // through the return of this call.
            wifiWindow.ShowDialog();
        }

        private void LockScreen()
        {
            // The lock window is shown without blocking, the lock state is set through SystemAPI,
            // and GoBack then releases and closes this panel.
            LockScreenWindow lockScreenWindow = new Framework.LockScreenWindow();
            lockScreenWindow.Show();
            SystemAPI.SetLockScreenState(true, false);
            GoBack();
        }

        private void OpenRS232()
        {
            // Modal. RS232Content picks up new settings on the next timer tick, not when this
            // window closes.
            RS232Window rs232Window = new RS232Window();
            rs232Window.ShowDialog();
        }

        private void OpenGPIB()
        {
            // Modal. GPIB visibility and address are refreshed from live data, not when this
            // window closes.
            IEEE488Window iEEE488Window = new IEEE488Window();
            iEEE488Window.ShowDialog();
        }

        private void OpenBluetooth()
        {
            // Modal. The Bluetooth fields are refreshed from live data through ReceiveLiveData,
            // not when this window closes.
            BluetoothWindow bluetoothWindow = new BluetoothWindow();
            bluetoothWindow.ShowDialog();
        }

        #endregion
    }
}
