/*
 * Drives a control-center panel that shows the clock, the wired and Wi-Fi network state, live
 * system warnings, volume, backlight brightness and the light/dark theme, and opens the dialogs
 * for each setting. A self-rescheduling timer refreshes the date and time until the cancellation
 * token is cancelled. Ethernet, Wi-Fi and diagnosis updates arrive through static API events: the
 * constructor reads the current state once, then subscribes. GoBack and LockScreen remove those
 * handlers before closing the window. Volume and brightness changes go to the system first, and
 * the properties follow from what the system accepts or reports back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;
using System.Collections.ObjectModel;
using MaterialDesignThemes.Wpf;
using IconPacks;
using Obdalio.OS.Native;
using Obdalio.Log;
using System.Globalization;
using Framework;
using System.Windows.Threading;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Configuration;
using System.IO.Ports;
using Obdalio.Core;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;

namespace IXVOTRA.UI.ViewModels.Backup
{
    public class ControlCenterViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Used only as a stop flag for the clock timer: once cancelled, RefreshTime no longer
        /// reschedules itself. GoBack and WindowQuit cancel it.
        /// </summary>
        private CancellationTokenSource? _cancellationTokenSource;
        /// <summary>
        /// One-shot timer that is armed again at the end of each callback, so two callbacks never
        /// run at the same time.
        /// </summary>
        private Timer? _SystemTimeTimer;
        /// <summary>
        /// Delay in milliseconds between clock refreshes. It is 300 despite the field name, so the
        /// shown time changes within about a third of a second of each new second.
        /// </summary>
        private int _OneSecondInterval = 300;
        /// <summary>
        /// Step for the volume up and down buttons, on the 0–100 scale.
        /// </summary>
        private readonly int _volumeSpan = 10;
        /// <summary>
        /// Step for the brightness up and down buttons, on the same 0–100 scale the view uses.
        /// </summary>
        private readonly int _lightSpan = 10;

        /// <summary>
        /// Plain assignment with no change notification. The view sees theme changes only through
        /// LightThemeSource and DarkThemeSource, which RefreshThemeSource sets from this value.
        /// </summary>
        private IXVOTRA.Common.Enum.ThemeType _CurrentTheme = IXVOTRA.Common.Enum.ThemeType.Light;

        public IXVOTRA.Common.Enum.ThemeType CurrentTheme
        {
            get
            {
                return _CurrentTheme;
            }
            set
            {
                _CurrentTheme = value;
            }
        }

        /// <summary>
        /// Holds the name of a drawing-image resource, not a path. RefreshThemeSource always sets
        /// this and DarkThemeSource as a pair, so exactly one of the two is "Open".
        /// </summary>
        private string _LightThemeSource = "lightTheme_Open_DrawingImage";

        public string LightThemeSource
        {
            get
            {
                return _LightThemeSource;
            }
            set
            {
                SetProperty(ref _LightThemeSource, value);
            }
        }

        private string _DarkThemeSource = "darkTheme_Close_DrawingImage";

        public string DarkThemeSource
        {
            get
            {
                return _DarkThemeSource;
            }
            set
            {
                SetProperty(ref _DarkThemeSource, value);
            }
        }

        /// <summary>
        /// Warnings that are active right now, keyed by ExceptionCode. It is changed only inside
        /// Dispatcher.Invoke in the diagnosis handler, so bound views see the changes on the UI
        /// thread.
        /// </summary>
        private ObservableCollection<Framework.SystemWarningInfo> _ItemInfoList = new ObservableCollection<Framework.SystemWarningInfo>();

        public ObservableCollection<Framework.SystemWarningInfo> ItemInfoList
        {
            get { return _ItemInfoList; }
            set { SetProperty(ref _ItemInfoList, value); }
        }

        private string _CurrentTime;
        public string CurrentTime
        {
            get { return _CurrentTime; }
            set { SetProperty(ref _CurrentTime, value); }
        }

        private string _CurrentDate;
        public string CurrentDate
        {
            get { return _CurrentDate; }
            set { SetProperty(ref _CurrentDate, value); }
        }

        private string _IpAddress;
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

        /// <summary>
        /// 0 when the first adapter reports IPEnabled, 1 when it does not, 2 when reading the
        /// adapter throws.
        /// </summary>
        private int _CurrentInternetStatus = 0;
        public int CurrentInternetStatus
        {
            get { return _CurrentInternetStatus; }
            set
            {
                SetProperty(ref _CurrentInternetStatus, value);
            }
        }

        #region 声音亮度控制

        private int _VolumeSize;
        public int VolumeSize
        {
            get => _VolumeSize;
            set
            {
                // Every change is pushed to the system volume, including assignments made with a
                // value just read back from the system.
                if (SetProperty(ref _VolumeSize, value))
                {
                    SetVoice(value);
                }
            }
        }

        private int _currentBrightness;
        public int CurrentBrightness
        {
            get => _currentBrightness;
            set
            {
                // The backlight is set before the field changes. If SetBackLightBrightness returns
                // false, the old value stays and no change notification is raised.
                if (_currentBrightness != value)
                {
                    var oldBrightness = value;
                    bool result = SetBackLightBrightness(oldBrightness);
                    if (result)
                        SetProperty(ref _currentBrightness, oldBrightness);
                }
            }
        }

        #endregion

        #region 网络WiFi状态
        private bool _WiFiIsConnected;
        public bool WiFiIsConnected
        {
            get => _WiFiIsConnected;
            set => SetProperty(ref _WiFiIsConnected, value);
        }
        private string _WifiName;
        public string WifiName
        {
            get { return _WifiName; }
            set { SetProperty(ref _WifiName, value); }
        }

        /// <summary>
        /// Resource key of the Wi-Fi icon; the Wi-Fi handler picks one of the strength images or
        /// the closed image.
        /// </summary>
        private string _WiFiSignalStrength = "wifi_Close_DrawingImage";
        public string WiFiSignalStrength
        {
            get => _WiFiSignalStrength;
            set => SetProperty(ref _WiFiSignalStrength, value);
        }


        private string _WifiIp;
        public string WifiIp
        {
            get { return _WifiIp; }
            set { SetProperty(ref _WifiIp, value); }
        }

        #endregion

        public ICommand WindowQuitCommand { get; private set; }
        public ICommand EditThemeCommand { get; private set; }
        public ICommand TestWindowCommand { get; private set; }

        public ICommand OpenDateCommand { get; private set; }
        public ICommand OpenInternetCommand { get; private set; }
        public ICommand OpenInternet2Command { get; private set; }

        /// <summary>
        /// Receives the target level directly from the view as the command parameter, for example
        /// from a slider.
        /// </summary>
        public RelayCommand<int> ControlVoiceCommand { get; set; }
        public RelayCommand<int> ControlLightCommand { get; set; }

        public ICommand DownVolumeCommand { get; private set; }
        public ICommand UpVolumeCommand { get; private set; }
        public ICommand DownLightCommand { get; private set; }
        public ICommand UpLightCommand { get; private set; }

        public ICommand ViewHistoricalNotificationsCommand { get; private set; }
        public ICommand LockScreenCommand { get; private set; }
        public ICommand OpenWifiCommand { get; private set; }
        /// <summary>
        /// Order matters: the clock starts at once, and each status source is read once before its
        /// event is hooked, so the panel is filled without waiting for the first push.
        /// </summary>
        public ControlCenterViewModel()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            // Created disabled, then started with zero delay and no period, which makes it fire
            // once right away. RefreshTime then schedules each later run.
            _SystemTimeTimer = new System.Threading.Timer(RefreshTime, null, Timeout.Infinite, Timeout.Infinite);
            _SystemTimeTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);

            RefreshEthernetStatus(CommunicationAPI.NngEthernets);  //获取一次
            CommunicationAPI.NngEthernetsReceived += RefreshEthernetStatus; //订阅网口状态

            // The setter also calls SetVoice with the level it just read, so the system gets its
            // current volume written back to it.
            VolumeSize = GetVoice();
            // _currentBrightness starts at 0, so a nonzero reading goes through
            // SetBackLightBrightness before it is stored. A reading of 0 changes nothing.
            CurrentBrightness = GetBackLightBrightness();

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


            CurrentTheme = UserConfig.Instance.Theme;
            RefreshThemeSource();
            // No initial diagnosis fetch is made, so ItemInfoList stays empty until the first
            // LiveDiagnosisCollectionsChange event.
            SystemAPI.LiveDiagnosisCollectionsChange += SystemAPI_LiveDiagnosisCollectionsChange;
            CommunicationAPI_WifiReceivedChanged(CommunicationAPI.Wifi);
            //订阅wifi状态
            CommunicationAPI.WifiReceivedChanged += CommunicationAPI_WifiReceivedChanged;
        }
        /// <summary>
        /// Syncs ItemInfoList with the incoming list by ExceptionCode: existing entries are kept,
        /// entries whose codes are gone are removed, and only unseen codes are added. A null
        /// collection leaves the list unchanged.
        /// </summary>
        private void SystemAPI_LiveDiagnosisCollectionsChange(NngDiagnosisCollections nngLiveDiagnosis)
        {
            if (nngLiveDiagnosis != null)
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                // The removal candidates are found on a snapshot, so the live collection is not
                // read while the UI thread might be changing it.
                List<Framework.SystemWarningInfo> tempItemInfoList = new List<Framework.SystemWarningInfo>(ItemInfoList);

                List<Framework.SystemWarningInfo> clearItemInfoList = new List<Framework.SystemWarningInfo>();
                for (int i = 0; i < tempItemInfoList.Count; i++)
                {
                    if (nngLiveDiagnosis.DiagnosisList.Where(item => object.Equals(item.ExceptionCode, tempItemInfoList[i].ExceptionCode)).Count() == 0)
                    {
                        clearItemInfoList.Add(tempItemInfoList[i]);
                    }
                }
                // Invoke is synchronous, so all stale entries are gone before the add loop checks
                // which codes already exist.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    for (int i = 0; i < clearItemInfoList.Count; i++)
                    {
                        ItemInfoList.Remove(clearItemInfoList[i]);
                    }
                });

                for (int i = 0; i < nngLiveDiagnosis.DiagnosisList.Count; i++)
                {
                    // The check runs after each earlier add has finished on the UI thread. A code
                    // that appears twice in DiagnosisList is therefore added only once.
                    var has = ItemInfoList.FirstOrDefault(item => object.Equals(item.ExceptionCode, nngLiveDiagnosis.DiagnosisList[i].ExceptionCode));
                    if (has == null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The conversion runs inside the synchronous Invoke, so the captured
                            // loop index still refers to the current entry.
                            Framework.SystemWarningInfo waringInfo = NngMutualInfoHelper.GetSystemWarningInfo(nngLiveDiagnosis.DiagnosisList[i]);
                            ItemInfoList.Add(waringInfo);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Timer callback running on a thread-pool thread. Any failure while reading or formatting
        /// the time is logged, and the timer is still rescheduled.
        /// </summary>
        private void RefreshTime(object? state)
        {
            try
            {
                string dateFormat = UserConfig.Instance.DateFormat;
                string timeFormat = UserConfig.Instance.TimeFormat;

                DateTime time = SystemAPI.GetDateTime().DateTimeNow;
                // The time uses en-US culture, so hour markers do not follow the UI language. The
                // date uses the thread's current culture.
                CurrentTime = time.ToString(SystemAPI.GetDateTime().TimeFormat, CultureInfo.GetCultureInfo("en-US"));
                CurrentDate = time.ToString(SystemAPI.GetDateTime().DateFormat);
            }
            catch (Exception ex)
            {
                ProgramLogHelper.Error(ex, "UI");
            }
            // Rearms the one-shot timer. After cancellation it is simply not rearmed, so the clock
            // stops.
            if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
            {
                _SystemTimeTimer.Change(_OneSecondInterval, -1);
            }
        }

        /// <summary>
        /// Only the first adapter is read. A null argument or an empty adapter list leaves
        /// IpAddress and CurrentInternetStatus as they were.
        /// </summary>
        private void RefreshEthernetStatus(NngEthernets nngEthernets)
        {
            try
            {
                if (nngEthernets != null)
                {
                    if (nngEthernets.Enthernets.Count > 0)
                    {
                        try
                        {
                            var NgEthernet = nngEthernets.Enthernets[0];
                            // With DHCP on, the leased address is shown; otherwise the static
                            // address is shown.
                            string ip = NgEthernet.DhcpEnabled ? NgEthernet.DhcpIpAddress : NgEthernet.IpAddress;
                            if (!string.Equals(ip, "0.0.0.0"))
                                IpAddress = ip;
                            CurrentInternetStatus = NgEthernet.IPEnabled ? 0 : 1;
                        }
                        catch (Exception)
                        {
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

        private void OpenDate()
        {
            SystemTimeSettingWindow window = new SystemTimeSettingWindow();
            window.ShowDialog();
        }

        /// <summary>
        /// Opens the settings for the first adapter and does nothing when no adapter is listed.
        /// </summary>
        private void OpenInternet()
        {
            NngEthernets nngEthernets = CommunicationAPI.NngEthernets;
            if (nngEthernets.Enthernets.Count == 0)
                return;
            EthernetWindow window = new EthernetWindow(nngEthernets.Enthernets[0].AdapterName);
            window.ShowDialog();
        }

        /// <summary>
        /// Prefers the second adapter and falls back to the first when only one exists. With none,
        /// nothing opens.
        /// </summary>
        private void OpenInternet2()
        {
            NngEthernets nngEthernets = CommunicationAPI.NngEthernets;
            if (nngEthernets.Enthernets.Count == 1)
            {
                EthernetWindow window = new EthernetWindow(nngEthernets.Enthernets[0].AdapterName);
                window.ShowDialog();
            }
            else if (nngEthernets.Enthernets.Count > 1)
            {
                EthernetWindow window = new EthernetWindow(nngEthernets.Enthernets[1].AdapterName);
                window.ShowDialog();
            }
        }


        /// <summary>
        /// Clamps before setting. For example, 95 + 10 = 105 is sent as 100.
        /// </summary>
        private void UpVolume()
        {
            int value = VolumeSize + _volumeSpan;
            if (value > 100)
                SetVoice(100);
            else
                SetVoice(value);

            // The displayed level comes from the system rather than from the requested value, so
            // it matches whatever the system accepted.
            VolumeSize = GetVoice();
            // The level is saved to user config after each volume change made from this panel.
            UserConfig.Instance.SystemVolume = VolumeSize;
            UserConfig.Instance.Save();
        }

        private void DownVolume()
        {
            int value = VolumeSize - _volumeSpan;
            if (value < 0)
                SetVoice(0);
            else
                SetVoice(value);

            VolumeSize = GetVoice();
            UserConfig.Instance.SystemVolume = VolumeSize;
            UserConfig.Instance.Save();
        }

        /// <summary>
        /// Clamps to 100; for example, 95 goes to 100. Assigning CurrentBrightness makes its setter
        /// call SetBackLightBrightness again before it stores the value.
        /// </summary>
        private void UpLight()
        {
            int value = CurrentBrightness + _lightSpan;
            if (value > 100)
                value = 100;
            if (SetBackLightBrightness(value))
                CurrentBrightness = value;
        }

        private void DownLight()
        {
            int value = CurrentBrightness - _lightSpan;
            if (value < 0)
                value = 0;
            if (SetBackLightBrightness(value))
                CurrentBrightness = value;
        }



        /// <summary>
        /// The parameter is passed on without clamping, then read back from the system and saved.
        /// </summary>
        private void ControlVoice(int param)
        {
            SetVoice(param);
            VolumeSize = GetVoice();
            UserConfig.Instance.SystemVolume = VolumeSize;
            UserConfig.Instance.Save();
        }

        private void ControlLight(int param)
        {
            if (SetBackLightBrightness(param))
                CurrentBrightness = param;
        }

        private bool SetVoice(int value)
        {
            return PersonalizationAPI.SetVolumeValue(value);
        }

        /// <summary>
        /// Returns 0 when the volume info is unavailable, after logging a warning.
        /// </summary>
        private int GetVoice()
        {
            int volumeSize = 0;
            NngVolumeInfo info = PersonalizationAPI.GetVolumeInfo();
            if (info == null)
            {
                ProgramLogHelper.Warn("PersonalizationAPI.GetVolumeInfo Error", "UI");
                return volumeSize;
            }
            volumeSize = info.Volume;
            return volumeSize;
        }

        /// <summary>
        /// Maps the UI scale 0–100 onto the hardware range 10–100 with integer math, so the screen
        /// never goes fully dark. For example, 50 becomes 10 + 4500/100 = 55.
        /// </summary>
        private bool SetBackLightBrightness(int value)
        {
            int d = 10 + ((90 * value) / 100);
            return PersonalizationAPI.SetBrightness(d);
        }

        /// <summary>
        /// Inverse of SetBackLightBrightness, clamped to 0–100. For example, 55 becomes (45 ×
        /// 100)/90 = 50. Integer division can lose one step: 33 is sent as 39, and 39 reads back as
        /// 32.
        /// </summary>
        private int GetBackLightBrightness()
        {
            int d = 0;
            NngBrightness brightness = PersonalizationAPI.GetBrightness();
            if (brightness != null)
                d = (brightness.BrightValue - 10) * 100 / 90;
            if (d < 0) d = 0;
            if (d > 100) d = 100;
            return d;
        }

        /// <summary>
        /// The string must be a ThemeType name. It updates the icons first, then saves and applies
        /// the palette.
        /// </summary>
        private void EditTheme(string strTheme)
        {

            var param = Enum.Parse(typeof(ThemeType), strTheme);//这里就会转成我们传递过来的枚举类型，如果strTheme错误，则会报错。
            CurrentTheme = (ThemeType)param;
            RefreshThemeSource();
            // Only the exact string "Dark" selects dark mode; any other valid name applies light
            // mode.
            ApplyLightDarkTheme(string.Equals(strTheme, "Dark"));
        }

        private void RefreshThemeSource()
        {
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

        private void ApplyLightDarkTheme(bool isDark)
        {

            // The config save runs on a background task, while the palette and icon changes below
            // run at once on the calling thread.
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

            var paletteHelper = new PaletteHelper();
            paletteHelper.SetLightDark(isDark);

            var svgIconHelper = new SvgIconHelper();
            svgIconHelper.SetLightDark(isDark);
        }

        private void TestWindow()
        {

        }



        /// <summary>
        /// Stops the clock, detaches the static event handlers so the API no longer calls back into
        /// this instance, then asks the view to close.
        /// </summary>
        public override void GoBack()
        {
            if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }
            UnsubscribeStatusEvents();
            RaiseCloseRequest(true);
        }

        private void UnsubscribeStatusEvents()
        {
            CommunicationAPI.NngEthernetsReceived -= RefreshEthernetStatus;
            SystemAPI.LiveDiagnosisCollectionsChange -= SystemAPI_LiveDiagnosisCollectionsChange;
            CommunicationAPI.WifiReceivedChanged -= CommunicationAPI_WifiReceivedChanged;
        }

        /// <summary>
        /// Asks for confirmation with a question dialog, then stops the clock and reboots the OS
        /// through ExitWindows.Reboot.
        /// </summary>
        private void WindowQuit()
        {

            LanguageResource resource = LanguageHelper.LanguageResource;
            //弹窗确认是否重启操作系统
            QuestionDialog window = new QuestionDialog(resource["LAN_Tip"], resource["LAN_DoYouWantToRestart"]);
            if (window.ShowDialog().Value)
            {
                if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
                {
                    _cancellationTokenSource.Cancel();
                }
                ExitWindows.Reboot();
            }
        }

        /// <summary>
        /// Matches process names by case-insensitive substring. Every match is killed and waited
        /// on, and each failure is logged and shown in a message box.
        /// </summary>
        private void KillProcess(string strProcessesByName)
        {
            foreach (System.Diagnostics.Process thisProc in System.Diagnostics.Process.GetProcesses())
            {
                if (thisProc.ProcessName.ToUpper().Contains(strProcessesByName.ToUpper()))
                {
                    try
                    {
                        thisProc.Kill();
                        //等待程序被关闭
                        thisProc.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        ProgramLogHelper.Error(ex, "UI");
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
        }

        private void ViewHistoricalNotifications()
        {
            HistoricalNotificationsWindow window = new HistoricalNotificationsWindow();
            (window._ViewModel as HistoricalNotificationsViewModel).Title = LanguageHelper.LanguageResource["LAN_HistoricalWarnings"];
            window.ShowDialog();
        }

        /// <summary>
        /// An empty WlanInterfaceGuid means the adapter is disabled. Only an adapter that is on and
        /// connected shows its SSID, strength icon and address; every other case shows the generic
        /// "WLAN" label with the closed icon.
        /// </summary>
        private void CommunicationAPI_WifiReceivedChanged(NngWifi wifi)
        {
            if (!string.IsNullOrEmpty(wifi.WlanInterfaceGuid))//WiFi网卡是已经启用
            {

                //当前WiFi是已开启状态 并且已连接
                if (wifi.WlanIsTurnOn && wifi.IsConnected)
                {
                    WiFiIsConnected = true;
                    WifiName = wifi.ConnectedSsid;
                    uint wifiStrength = wifi.SignalStrength;
                    // Levels 0–3 map to their own icons, and any value of 4 or more uses the
                    // strength-4 icon.
                    if (wifiStrength == 0)//断开
                        WiFiSignalStrength = "wifi_Open_Strength0_DrawingImage";
                    else if (wifiStrength == 1)//差
                        WiFiSignalStrength = "wifi_Open_Strength1_DrawingImage";
                    else if (wifiStrength == 2)//弱
                        WiFiSignalStrength = "wifi_Open_Strength2_DrawingImage";
                    else if (wifiStrength == 3)//强
                        WiFiSignalStrength = "wifi_Open_Strength3_DrawingImage";
                    else  //优
                        WiFiSignalStrength = "wifi_Open_Strength4_DrawingImage";

                    // The address is chosen the same way as for the wired adapter: the DHCP
                    // address when DHCP is on, otherwise the static address.
                    if (wifi.Ethernet.DhcpEnabled)
                        WifiIp = wifi.Ethernet.DhcpIpAddress;
                    else
                        WifiIp = wifi.Ethernet.IpAddress;
                }
                //其他情况
                else
                {
                    // WifiIp is not cleared here, so it keeps the last connected address.
                    WiFiIsConnected = false;
                    WifiName = "WLAN";
                    WiFiSignalStrength = "wifi_Close_DrawingImage";
                }
            }
            else//WiFi网卡已禁用
            {
                WiFiIsConnected = false;
                WifiName = "WLAN";
                WiFiSignalStrength = "wifi_Close_DrawingImage";
            }
        }


        private void OpenWifi()
        {
            WifiWindow window = new WifiWindow();
            window.ShowDialog();
        }
        /// <summary>
        /// Show does not block, so the lock window stays open while this panel detaches its
        /// handlers and closes. The clock token is not cancelled on this path.
        /// </summary>
        private void LockScreen()
        {
            LockScreenWindow lockScreenWindow = new LockScreenWindow();
            lockScreenWindow.Show();
            //激活锁屏
            SystemAPI.SetLockScreenState(true, false);
            UnsubscribeStatusEvents();
            RaiseCloseRequest(true);
        }
    }

    /// <summary>
    /// Bindable item with title, content, time and corner-radius text; each setter raises change
    /// notification.
    /// </summary>
    public class CCItemInfo : ObservableObject
    {

        private string _Title;

        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }

        private string _Content;

        public string Content
        {
            get { return _Content; }
            set { SetProperty(ref _Content, value); }
        }

        private string _Time;

        public string Time
        {
            get { return _Time; }
            set { SetProperty(ref _Time, value); }
        }


        /// <summary>
        /// Starts at -1 until a caller assigns an index.
        /// </summary>
        public int Index { get; set; } = -1;

        private string _StrCornerRadius;

        public string StrCornerRadius
        {
            get { return _StrCornerRadius; }
            set { SetProperty(ref _StrCornerRadius, value); }
        }

        private bool _IsShowSplitOffline = true;

        public bool IsShowSplitOffline
        {
            get { return _IsShowSplitOffline; }
            set { SetProperty(ref _IsShowSplitOffline, value); }
        }
    }

}
