/*
 * Backs a settings screen that shows the device clock and lets the user change the date, time,
 * date format, date separator, 12/24-hour mode and time zone, or pull the time from an NTP server.
 * The constructor loads the format from the personalization API, mirrors it into the user config
 * and starts a background loop that polls the system time every few hundred milliseconds to
 * refresh Time, Date and CurrentTimeZone. The format commands update local state and the saved
 * user config only when the personalization API reports success. Date, time and zone changes are
 * sent straight to the system. The loop runs until GoBack or GoHomepage cancels the shared token
 * source.
 */
using Configuration;
using CommunityToolkit.Mvvm.Input;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.VisualBasic.Devices;
using System.Net.NetworkInformation;
using IXVOTRA.UI.Helper;
using MaterialDesignThemes;
using Obdalio.OS.Native;

namespace IXVOTRA.UI.ViewModels
{
    public class SystemTimeSettingViewModel : WindowViewModelBase
    {
        #region 属性

        public ICommand TimePickerCommand { get; private set; }
        public ICommand DatePickerCommand { get; private set; }
        public ICommand SelectItemCommand { get; private set; }
        public ICommand SeparatorCommand { get; private set; }
        public ICommand Change24Command { get; private set; }
        public ICommand SelectTimeZoneCommand { get; private set; }
        public ICommand SynchronizeTimeCommand { get; private set; }

        /// <summary>
        /// DateFormat includes the separator, e.g. "yyyy/MM/dd". The separator and format commands
        /// both rewrite it, so it has to stay consistent with DateSeparator and the IsCurrent flags
        /// in Separators.
        /// </summary>
        private string _DateFormat;
        public string DateFormat
        {
            get => _DateFormat;
            set { SetProperty(ref _DateFormat, value); }
        }

        private string _Time;
        public string Time
        {
            get { return _Time; }
            set { SetProperty(ref _Time, value); }
        }

        /// <summary>
        /// Set true in the constructor only when the loaded time format is exactly the
        /// 24-hour-with-seconds pattern. Change24 flips it after a successful format change.
        /// </summary>
        private bool _Is24;
        public bool Is24
        {
            get { return _Is24; }
            set { SetProperty(ref _Is24, value); }
        }

        private string _Date;
        public string Date
        {
            get { return _Date; }
            set { SetProperty(ref _Date, value); }
        }

        private string _CurrentTimeZone;
        public string CurrentTimeZone
        {
            get { return _CurrentTimeZone; }
            set { SetProperty(ref _CurrentTimeZone, value); }
        }

        /// <summary>
        /// Re-entry guard for SynchronizeTime: it is true from the start of the ping until the NTP
        /// attempt finishes, so a second tap while a sync is running returns at once.
        /// </summary>
        private bool _NTPServerIsConnecting;

        public bool NTPServerIsConnecting
        {
            get { return _NTPServerIsConnecting; }
            set { SetProperty(ref _NTPServerIsConnecting, value); }
        }


        /// <summary>
        /// Maps each displayed zone label (UTC text plus localized name) to the zone code the
        /// system API uses. ListTimeZone rebuilds it whole and swaps in a new instance.
        /// </summary>
        private Dictionary<string, string> _TimeZoneDic;
        public Dictionary<string, string> TimeZoneDic
        {
            get { return _TimeZoneDic; }
            set { SetProperty(ref _TimeZoneDic, value); }
        }
        private List<ExSeparatorInfo> _Separators;
        public List<ExSeparatorInfo> Separators
        {
            get => _Separators;
            set { SetProperty(ref _Separators, value); }
        }
        public string TimeFormat { get; set; }
        public string DateSeparator { get; set; }

        private bool _IsLoadingTimeZone = false;
        public bool IsLoadingTimeZone 
        {
            get => _IsLoadingTimeZone;
            set { SetProperty(ref _IsLoadingTimeZone, value); }
        }
        /// <summary>
        /// Holds the same labels as the TimeZoneDic keys. The refresh loop reads it on a worker
        /// thread while ListTimeZone clears and refills it, hence the concurrent collection.
        /// ConcurrentBag keeps no insertion order, so labels may not appear in config order.
        /// </summary>
        public ConcurrentBag<string> TimeZoneKeyList { get; set; } = new ConcurrentBag<string>();

        /// <summary>
        /// Shared by the refresh loop and the navigation overrides; cancelling it is the only way
        /// the loop stops.
        /// </summary>
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Delay in milliseconds between polls of the system clock in TimeRefresh.
        /// </summary>
        int _timeRefreshSpan = 300;

        /// <summary>
        /// Candidate NTP servers, read from the JSON file named in the system config each time a
        /// sync passes the reachability check. They are tried in order until one answers.
        /// </summary>
        [DataMember]
        public string[] NTPServerList;

        /// <summary>
        /// Used by the constructor fallback and by Change24. The constructor compares TimeFormat to
        /// this exact pattern to decide Is24.
        /// </summary>
        private const string _24HourSFormat = "HH:mm:ss";
        private const string _24HourFormat = "HH:mm";
        private const string _12HourSFormat = "hh:mm:ss tt";
        private const string _12HourFormat = "hh:mm tt";

        /// <summary>
        /// Hosts pinged before any NTP attempt. Reaching either one counts as internet access, so a
        /// routing problem is caught before the server list is read.
        /// </summary>
        private const string _domesticUrl = "www.baidu.com";
        private const string _abroadUrl = "www.google.com";

        #endregion

        #region 命令
        #endregion

        #region 构造、析构函数
        public SystemTimeSettingViewModel()
        {
            TimePickerCommand = new RelayCommand(ModifyTime);
            DatePickerCommand = new RelayCommand(ModifyDate);
            SelectItemCommand = new RelayCommand(SelectItem);
            Change24Command = new RelayCommand<string>(Change24);
            SeparatorCommand = new RelayCommand<ExSeparatorInfo>(ExecuteSeparatorCommand);
            SelectTimeZoneCommand = new RelayCommand(SelectTimeZone);
            SynchronizeTimeCommand = new RelayCommand(SynchronizeTime);

            Separators = SystemConfig.Instance.DateSeparators;
            // When the personalization API returns no format, the defaults are "yyyy/MM/dd",
            // 24-hour with seconds, and "/" as the separator.
            NngDateTimeFormat NngDateTimeFormat = PersonalizationAPI.GetDateTimeFormat();
            if (NngDateTimeFormat != null)
            {
                DateFormat = NngDateTimeFormat.DateFormat;
                TimeFormat = NngDateTimeFormat.TimeFormat;
                DateSeparator = NngDateTimeFormat.DateSeparator;
            }
            else
            {
                DateFormat = "yyyy/MM/dd";
                TimeFormat = _24HourSFormat;
                DateSeparator = "/";
            }
            // Whichever source won, the values are written back to the user config and saved so it
            // matches what is displayed.
            UserConfig.Instance.DateFormat = DateFormat;
            UserConfig.Instance.TimeFormat = TimeFormat;
            UserConfig.Instance.DateSeparator = DateSeparator;
            UserConfig.Instance.Save();
            // The refresh loop starts before the time-zone state is built. It skips zone matching
            // while TimeZoneDic is still null.
            var task = Task.Run(() => TimeRefresh(cancellationTokenSource));
            if (TimeFormat == _24HourSFormat)
            {
                Is24 = true;
            }
            //读取当前时区
            GetCurrentDateSeparator();
            // Async void: it returns at its first await, so the constructor finishes before the
            // zone list is built.
            GetCurrentTimeZone();
        }

        public override void GoBack()
        {
            // Stops the refresh loop before leaving the screen; otherwise it would keep polling
            // and setting properties on this view model.
            cancellationTokenSource.Cancel();
            base.GoBack();
        }
        public override void GoHomepage()
        {
            cancellationTokenSource.Cancel();
            base.GoHomepage();
        }
        #endregion

        #region 方法

        /// <summary>
        /// Syncs the IsCurrent flags in Separators with DateSeparator. An entry marked current with
        /// a different separator is cleared, and the entry equal to DateSeparator is marked. With
        /// DateSeparator "-", a current "/" entry is cleared and the "-" entry set.
        /// </summary>
        private void GetCurrentDateSeparator()
        {
            string separator = DateSeparator;
            for (int i = 0; i < Separators.Count; i++)
            {
                if (Separators[i].IsCurrent && Separators[i].Separator != separator)
                {
                    Separators[i].IsCurrent = false;
                    continue;
                }

                if (Separators[i].Separator == separator)
                    Separators[i].IsCurrent = true;
            }
        }

        /// <summary>
        /// Reads the system zone code and rebuilds the zone list on a worker thread. It then scans
        /// every label for one whose code equals that value. The last match wins, and
        /// CurrentTimeZone becomes null if none matches.
        /// </summary>
        private async void GetCurrentTimeZone()
        {
            NTPServerIsConnecting = false;

            NngDateTimeInfo sdate = SystemAPI.GetDateTime();
            string key = sdate.TimeZoneName;
            await Task.Run(() => { ListTimeZone(); });

            string ResultTimeZoneKey = null;
            foreach (var item in TimeZoneKeyList)
            {
                if (TimeZoneDic[item] == key)
                {
                    ResultTimeZoneKey = item;
                }
            }
            CurrentTimeZone = ResultTimeZoneKey;

        }

        /// <summary>
        /// Each label is the UTC text, a space and the localized name looked up by the entry's Key,
        /// and it maps to the entry's Code. Dictionary.Add throws if two entries give the same
        /// label. The new dictionary is assigned only after the loop, so readers see either the old
        /// map or the complete new one.
        /// </summary>
        private void ListTimeZone()
        {
            List<ExTimeZoneInfo> dateSeparatorList = SystemConfig.Instance.TimeZoneList;
            var dateFormatInfo = LanguageHelper.LanguageResource;
            var timeZoneDic = new Dictionary<string, string>();
            TimeZoneKeyList.Clear();
            foreach (var item in dateSeparatorList)
            {
                timeZoneDic.Add(item.UTC + " " + dateFormatInfo[item.Key], item.Code);
                TimeZoneKeyList.Add(item.UTC + " " + dateFormatInfo[item.Key]);

            }
            TimeZoneDic = timeZoneDic;
        }

        /// <summary>
        /// Reverses the byte order of the low 32 bits, turning the big-endian field that
        /// BitConverter reads on a little-endian machine into its value. For example, 0x11223344
        /// becomes 0x44332211. Bits above 32 are dropped.
        /// </summary>
        private uint SwapEndian(ulong x)
        {
            return (uint)(((x & 0x000000FF) << 24) + ((x & 0x0000FF00) << 8) + ((x & 0x00FF0000) >> 8) + ((x & 0xFF000000) >> 24));
        }


        /// <summary>
        /// Polls the system clock until the token is cancelled. Time is formatted with en-US
        /// culture so the AM/PM marker does not vary, while Date uses the current culture. The
        /// dictionary is copied to a local so one pass uses a single map even if ListTimeZone swaps
        /// it. CurrentTimeZone is set to each label whose code equals the reported zone name.
        /// </summary>
        private void TimeRefresh(CancellationTokenSource token)
        {
            while (true)
            {
                if (token.IsCancellationRequested)
                    return;

                NngDateTimeInfo date = SystemAPI.GetDateTime();
                DateTime now = date.DateTimeNow;
                Time = now.ToString(TimeFormat, CultureInfo.GetCultureInfo("en-US"));
                Date = now.ToString(DateFormat);

                var timeZoneDic = TimeZoneDic;
                if (null != TimeZoneKeyList && null != timeZoneDic)
                {
                    foreach (var item in TimeZoneKeyList)
                    {
                        if (timeZoneDic.TryGetValue(item, out string code) && code == date.TimeZoneName)
                            CurrentTimeZone = item;
                    }
                }

                Thread.Sleep(_timeRefreshSpan);
            }
        }
        /// <summary>
        /// 修改日期分隔符
        /// </summary>
        /// <param name="newSeparator">新的分隔符</param>
        private void ExecuteSeparatorCommand(ExSeparatorInfo newSeparator)
        {
            // Replaces the current separator in DateFormat with the new one: "yyyy/MM/dd" with
            // current "/" and new "-" gives "yyyy-MM-dd". When the new separator is already
            // current, the format is left unchanged.
            string newFormat = DateFormat;

            foreach (ExSeparatorInfo separator in Separators)
            {
                if (separator.Separator != newSeparator.Separator && separator.IsCurrent == true)
                    newFormat = DateFormat.Replace(separator.Separator, newSeparator.Separator);
            }

            NngDateTimeFormat NngDateTimeFormat = new NngDateTimeFormat();
            NngDateTimeFormat.DateSeparator = newSeparator.Separator;
            NngDateTimeFormat.DateFormat = newFormat;
            NngDateTimeFormat.TimeFormat = TimeFormat;
            // Local state, flags and user config change only if the API accepts the new format; on
            // failure the screen keeps the old one.
            if (PersonalizationAPI.SetDateTimeFormat(NngDateTimeFormat))
            {
                DateFormat = newFormat;
                DateSeparator = newSeparator.Separator;
                Date = DateTime.Now.ToString(DateFormat);
                // All is used only to visit every entry. The lambda always returns true, so no
                // entry is skipped while the flags are cleared before the chosen one is marked.
                Separators.All(p => { p.IsCurrent = false; return true; });
                newSeparator.IsCurrent = true;
                UserConfig.Instance.DateFormat = DateFormat;
                UserConfig.Instance.DateSeparator = DateSeparator;
                UserConfig.Instance.Save();
            }
        }

        /// <summary>
        /// Offers the date orders from the system config, written with the current separator. The
        /// chosen pattern is sent with the current separator and time format, and DateFormat and
        /// the user config follow only on success.
        /// </summary>
        private async void SelectItem()
        {
            GetItemsAndSelect(out List<string> items, out string currentItem);
            var lanDic = LanguageHelper.LanguageResource;
            string description = CombineMultiLanguage(new List<string>() { lanDic["LAN_Time"].ToString(), lanDic["LAN_Format"].ToString() });
            var viewModel = new SelectItemDialogViewModel<string>(items, currentItem, description, null);
            var dialog = new IXVOTRA.UI.Views.SelectItemDialog(viewModel);
            var dialogResult = dialog.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
                NngDateTimeFormat NngDateTimeFormat = new NngDateTimeFormat();
                NngDateTimeFormat.DateSeparator = DateSeparator;
                NngDateTimeFormat.DateFormat = viewModel.Result;
                NngDateTimeFormat.TimeFormat = TimeFormat;
                if (PersonalizationAPI.SetDateTimeFormat(NngDateTimeFormat))
                {
                    DateFormat = viewModel.Result;
                    Date = DateTime.Now.ToString(DateFormat);
                    UserConfig.Instance.DateFormat = DateFormat;
                    UserConfig.Instance.Save();
                }
            }
        }

        /// <summary>
        /// Shows a date picker seeded with the device time. The new date is applied only if it is
        /// not more than 24 hours earlier than now; otherwise the displayed date reverts to the
        /// current one.
        /// </summary>
        private async void ModifyDate()
        {
            DateTime now = SystemAPI.GetDateTime().DateTimeNow;
            DatePickerDialog dialog = new DatePickerDialog();
            dialog.SelectDate = now;
            var dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                var newTime = dialog.SelectDate;
                // The check can itself set the date and reboot when the user confirms a large
                // backward jump. A true result means this method must set nothing more.
                if (!await JudgeSettingTimeIsBefore24(now, newTime))
                {
                    NngSystemDate systemDate = new NngSystemDate();
                    systemDate.Year = dialog.SelectDate.Year;
                    systemDate.Month = dialog.SelectDate.Month;
                    systemDate.Day = dialog.SelectDate.Day;

                    PersonalizationAPI.SetSystemDate(systemDate);
                    Date = SystemAPI.GetDateTime().DateTimeNow.ToString(DateFormat);
                    SoundHelper.ResetLastClickTime();
                }
                else
                {
                    Date = now.ToString(DateFormat);
                }
            }
        }

        /// <summary>
        /// Same flow as ModifyDate but for hour, minute and second. The picker takes its hour mode
        /// from Is24.
        /// </summary>
        private async void ModifyTime()
        {
            DateTime now = SystemAPI.GetDateTime().DateTimeNow;
            TimePickerDialog dialog = new TimePickerDialog();
            dialog.Is24Hours = Is24;
            dialog.SelectTime = now;
            dialog.InitTimeList();
            var dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                var newTime = dialog.SelectTime;
                if (!await JudgeSettingTimeIsBefore24(now, newTime))
                {
                    NngSystemTime time = new NngSystemTime();
                    time.Hour = dialog.SelectTime.Hour;
                    time.Minute = dialog.SelectTime.Minute;
                    time.Second = dialog.SelectTime.Second;
                    PersonalizationAPI.SetSystemTime(time);
                    Time = SystemAPI.GetDateTime().DateTimeNow.ToString(TimeFormat);
                    SoundHelper.ResetLastClickTime();
                }
                else
                {
                    Time = now.ToString(TimeFormat);
                }
            }
        }

        /// <summary>
        /// Returns true when newTime is more than 24 hours before oldTime, computed as oldTime
        /// minus newTime: old 12:00 and new 11:00 the day before give 25 hours, so true. Moving
        /// forward gives a negative span and false. When true, the user is asked to confirm. On
        /// yes, only the date part is set on a worker thread, followed by a 500 ms pause and a
        /// reboot. Declining still returns true, so the caller applies nothing.
        /// </summary>
        private async Task<bool> JudgeSettingTimeIsBefore24(DateTime oldTime, DateTime newTime)
        {
            bool result = false;

            var rd = LanguageHelper.LanguageResource;
            var timeSpan = oldTime.Subtract(newTime);

            if (timeSpan.TotalHours > 24)
            {

                result = true;
                TimeQuestionDialog dialog = new TimeQuestionDialog(rd["LAN_Tip"], rd["LAN_TimeSettingTip"]);
                var response = dialog.ShowDialog();
                if (response.Value)
                {
                    await Task.Run(() =>
                    {
                        NngSystemDate systemDate = new NngSystemDate();
                        systemDate.Year = newTime.Year;
                        systemDate.Month = newTime.Month;
                        systemDate.Day = newTime.Day;

                        PersonalizationAPI.SetSystemDate(systemDate);
                        Thread.Sleep(500);
                    });

                    ExitWindows.Reboot(false);
                }
            }

            return result;

        }

        /// <summary>
        /// Switches between the 24-hour and 12-hour formats, both with seconds, based on the
        /// current Is24; the string argument is not read. With Is24 true, "hh:mm:ss tt" is chosen.
        /// Is24 flips only when the API accepts.
        /// </summary>
        private void Change24(string obj)
        {
            //将当前时间转成对应的格式并写入
            string format = Is24 ? _12HourSFormat : _24HourSFormat;

            NngDateTimeFormat NngDateTimeFormat = new NngDateTimeFormat();
            NngDateTimeFormat.DateSeparator = DateSeparator;
            NngDateTimeFormat.DateFormat = DateFormat;
            NngDateTimeFormat.TimeFormat = format;
            if (PersonalizationAPI.SetDateTimeFormat(NngDateTimeFormat))
            {
                TimeFormat = format;
                Is24 = !Is24;
                UserConfig.Instance.TimeFormat = TimeFormat;
                UserConfig.Instance.Save();
            }
        }

        /// <summary>
        /// Builds the list shown by SelectItem. DateFormat with the current separator removed is
        /// matched against each entry's Code, so "yyyy/MM/dd" with "/" becomes "yyyyMMdd". Flags
        /// are synced the same way as in GetCurrentDateSeparator. Each item is First, Second and
        /// Third joined by the separator, and currentItem is the flagged item, or empty if none is
        /// flagged.
        /// </summary>
        private void GetItemsAndSelect(out List<string> items, out string currentItem)
        {
            var dateFormats = SystemConfig.Instance.DateFormats;
            // Takes the separator flagged current, which GetCurrentDateSeparator or
            // ExecuteSeparatorCommand sets.
            string separator = Separators.FirstOrDefault(p => p.IsCurrent).Separator;

            string onlyDateFormat = DateFormat.Replace(separator, string.Empty);
            for (int i = 0; i < dateFormats.Count; i++)
            {
                if (dateFormats[i].IsCurrent && dateFormats[i].Code != onlyDateFormat)
                {
                    dateFormats[i].IsCurrent = false;
                    continue;
                }

                if (dateFormats[i].Code == onlyDateFormat)
                    dateFormats[i].IsCurrent = true;
            }

            string current = string.Empty;
            items = dateFormats.Select(p =>
            {
                var format = p.First + separator + p.Second + separator + p.Third;
                if (p.IsCurrent)
                    current = format;
                return format;
            }).ToList();
            currentItem = current;
        }

        /// <summary>
        /// Rebuilds the zone list while the loading flag is shown, then offers the labels with the
        /// current one preselected. The chosen label is mapped back to its code for the system API.
        /// TimeZoneInfo.ClearCachedData then drops cached zone data so later local-time conversions
        /// in this process use the new zone.
        /// </summary>
        private async void SelectTimeZone()
        {
            var rd = LanguageHelper.LanguageResource;
            IsLoadingTimeZone = true;
            await Task.Run(() => { 
                ListTimeZone(); 
            });

            var viewModel = new SelectItemDialogViewModel<string>(TimeZoneKeyList, CurrentTimeZone, rd["LAN_TimeZone"], null);
            IXVOTRA.UI.Views.SelectItemDialog dialog = new IXVOTRA.UI.Views.SelectItemDialog(viewModel);
            IsLoadingTimeZone = false;
            var dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                CurrentTimeZone = viewModel.Result;
                SystemAPI.SetTimeZone(TimeZoneDic[CurrentTimeZone]);
                TimeZoneInfo.ClearCachedData();
                SoundHelper.ResetLastClickTime();
            }

        }


        private async void SynchronizeTime()
        {
            //先读取网络权限，直接ping远程排除DNS问题
            if (NTPServerIsConnecting)
                return;


            Network network = new Network();

            var rd = LanguageHelper.LanguageResource;
            // With no network, the warning is shown without setting the busy flag, so there is
            // nothing to reset.
            if (network.IsAvailable)
            {

                NTPServerIsConnecting = true;


                // Pings run on a worker thread so the UI stays responsive. The second host is
                // pinged only if the first fails.
                bool isPingSuccess = await Task.Run<bool>(() => { return PingHelper.PingDevice(_domesticUrl) || PingHelper.PingDevice(_abroadUrl); });

                if (isPingSuccess)
                {
                    //加载服务器地址
                    using (FileStream file = new FileStream(SystemConfig.Instance.NTPServerJson, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        DataContractJsonSerializer Serializer = new DataContractJsonSerializer(typeof(string[]));

                        // An empty file leaves NTPServerList as it was; if it was never loaded,
                        // the loop below sees an empty array.
                        if (file.Length > 0)
                            NTPServerList = (string[])Serializer.ReadObject(file);
                    }

                    await Task.Run(() =>
                    {
            
                        string iPAddress = null;
                        // Servers are tried in file order. iPAddress holds the entry being tried
                        // and is reset to null on each failure, so null after the loop means no
                        // server gave a time.
                        foreach (var item in NTPServerList ?? new string[0])
                        {
                            bool isSuccess = PingHelper.PingDevice(item);
                            if (isSuccess)
                            {
                                iPAddress = item;
                                const byte LeapVersionMode = 27;

                                // A 48-byte request with only its first byte set; the reply is
                                // read back into the same buffer.
                                var ntpData = new byte[48];
                                ntpData[0] = LeapVersionMode;

                                IPAddress[] addresses;
                                try
                                {
                                    // If name resolution fails, the next server is tried.
                                    // Otherwise the first resolved address is used with NTP port
                                    // 123.
                                    addresses = Dns.GetHostEntry(iPAddress).AddressList;
                                }
                                catch (Exception)
                                {
                                    iPAddress = null;
                                    continue;
                                }
                                var ipEndPoint = new IPEndPoint(addresses[0], 123);

                                var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                                try
                                {
                                    socket.Connect(ipEndPoint);
                                    // Receive waits at most one second, so an unresponsive server
                                    // throws into the catch and the next one is tried.
                                    socket.ReceiveTimeout = 1000;

                                    socket.Send(ntpData);
                                    socket.Receive(ntpData);

                                    // Bytes 40 and 44 of the reply hold the seconds and the
                                    // fraction of the server's transmit timestamp, counted from
                                    // 1900 and stored big-endian.
                                    ulong intPart = BitConverter.ToUInt32(ntpData, 40);
                                    ulong fractPart = BitConverter.ToUInt32(ntpData, 44);

                                    intPart = SwapEndian(intPart);
                                    fractPart = SwapEndian(fractPart);

                                    // Milliseconds since 1900 are seconds times 1000 plus the
                                    // fraction scaled by 1000/2^32. With 2 seconds and fraction
                                    // 0x80000000, that is 2000 + 500 = 2500 ms.
                                    var milliseconds = (intPart * 1000ul) + (fractPart * 1000ul / 0x100000000ul);

                                    TimeZoneInfo TST = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneInfo.Local.Id);
                                    // The milliseconds are added to the 1900 epoch in UTC, and the
                                    // result is converted to the local zone before the date and
                                    // time are set as separate calls.
                                    var networkDateTime = TimeZoneInfo.ConvertTimeFromUtc(new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds), TST);

                                    PersonalizationAPI.SetSystemDate(new NngSystemDate() { Year = (ushort)networkDateTime.Year, Month = (ushort)networkDateTime.Month, Day = (ushort)networkDateTime.Day });
                                    PersonalizationAPI.SetSystemTime(new NngSystemTime() { Hour = (ushort)networkDateTime.Hour, Minute = (ushort)networkDateTime.Minute, Second = (ushort)networkDateTime.Second });
                                    Date = DateTime.Now.ToString(DateFormat);

                                    // Dialogs have to be created on the UI thread, so the success
                                    // message goes through the dispatcher. The break then stops
                                    // after the first server that answers.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        SoundHelper.ResetLastClickTime();
                                        var successDialog = new InformationDialog(rd["LAN_Tip"].ToString(), CombineMultiLanguage(new List<string>() { rd["LAN_Synchronization"].ToString(), rd["LAN_Successful"].ToString() }), true);
                                        successDialog.ShowDialog();
                                    }); 

                                    break;
                                }
                                catch (Exception)
                                {
                                    iPAddress = null;
                                }
                                finally
                                {
                                    socket.Close();
                                }


                            }
                        }

                        // Reached with null when every server failed to ping, resolve or answer,
                        // or when the list is empty.
                        if (iPAddress is null)
                        {
                            var warnInfo = CombineMultiLanguage(new List<string>() { rd["LAN_Synchronization"].ToString(), rd["LAN_Failed"].ToString() });
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                var failDialog = new InformationDialog(rd["LAN_Failed"].ToString(), warnInfo, true);
                                failDialog.ShowDialog();
                            });
                        }

                        // Cleared at the end of the worker task whether or not a server answered,
                        // so the next tap can sync again.
                        NTPServerIsConnecting = false;
                    });
                }
                else
                {
                    // The ping failed and no worker task will run, so the busy flag is cleared
                    // here before the warning.
                    NTPServerIsConnecting = false;
                    var warningDialog = new WarningInfoDialog(rd["LAN_Failed"].ToString(), CombineMultiLanguage(new List<string>() { rd["LAN_Synchronization"].ToString(), rd["LAN_Time"].ToString(), rd["LAN_Failed"].ToString() }), true);
                    warningDialog.ShowDialog();
                }
            }
            else
            {
                var warningDialog = new WarningInfoDialog(rd["LAN_Failed"].ToString(), CombineMultiLanguage(new List<string>() { rd["LAN_Synchronization"].ToString(), rd["LAN_Time"].ToString(), rd["LAN_Failed"].ToString() }), true);
                warningDialog.ShowDialog();
            }


        }
        #endregion
    }
}
