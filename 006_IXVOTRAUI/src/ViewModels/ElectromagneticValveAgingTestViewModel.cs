using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 电磁阀老化记录页面
    /// </summary>
    public class ElectromagneticValveAgingTestViewModel : WindowViewModelMainBase
    {
        #region 私有定义

        /// <summary>
        /// 是否液控
        /// false:气体  true:液控
        /// </summary>
        private bool _IsLiquidControl = false;

        //是否正在测试进行中
        private bool _IsInProgress;

        //测试周期取消Token
        private CancellationTokenSource _TestCancelTokenSource;

        //数据源列表
        private ObservableCollection<ExtendInfo> _DataList = new ObservableCollection<ExtendInfo>();

        //当前周期
        private int _CurrentCycle = 1;

        //周期
        private int _CycleCount = 1000;

        //周期显示文本
        private string _CycleCountText = "1000";

        //上电延时
        private int _OpenDelayTime = 5;

        //下电延时
        private int _CloseDelayTime = 5;

        /// <summary>
        /// View-side copy of the liquid valve state, filled at test start and from live data; the
        /// test loop parses its text values each cycle to resend the current setting of every valve
        /// that is not selected.
        /// </summary>
        private LiquidCircuitInfo _LiquidCircuitInfo = new LiquidCircuitInfo();

        /// <summary>
        /// View-side copy of the gas circuit state, filled the same way; the gas loop reads its
        /// flags and texts for unselected valves, including V6, which has no row in DataList and so
        /// is always passed through from here.
        /// </summary>
        private GasCircuitInfo _GasCircuitInfo = new GasCircuitInfo();

        /// <summary>
        /// 加载状态
        /// </summary>
        private bool _IsLoading = false;

        /// <summary>
        /// S1：xx.xu、S2：xx.xu
        /// </summary>
        private string _S1S2Text = string.Empty;

        /// <summary>
        /// V3是否满足测试条件
        /// </summary>
        private bool _V3IsEnable = true;

        //in是否满足测试要求
        private bool _InIsEnable = true;

        #endregion 私有定义

        #region 绑定字段

        /// <summary>
        /// 数据列表
        /// </summary>
        public ObservableCollection<ExtendInfo> DataList
        {
            get => _DataList;
            set
            {
                SetProperty(ref _DataList, value);
            }
        }

        /// <summary>
        /// 加载控件
        /// </summary>
        public bool IsLoading
        {
            get => _IsLoading;
            set
            {
                SetProperty(ref _IsLoading, value);
            }
        }

        /// <summary>
        /// 是否正在测试中
        /// </summary>
        public bool IsInProgress
        {
            // True from the moment a start begins, including the restart wait, until StopTest
            // clears it; the edit and selection commands test the backing field and do nothing
            // while it is set.
            get => _IsInProgress;
            set
            {
                SetProperty(ref _IsInProgress, value);
            }
        }

        /// <summary>
        /// 当前周期
        /// </summary>
        public int CurrentCycle
        {
            get => _CurrentCycle;
            set
            {
                // Set from the background test loop as each cycle begins and reset to 1 by
                // StopTest.
                SetProperty(ref _CurrentCycle, value);
            }
        }

        /// <summary>
        /// 周期
        /// </summary>
        public int CycleCount
        {
            // Zero means no limit: the test loops compare against the count only when it is
            // non-zero, and CycleCountText then shows +∞.
            get => _CycleCount;
            set
            {
                SetProperty(ref _CycleCount, value);
            }
        }

        /// <summary>
        /// 周期显示文本
        /// </summary>
        public string CycleCountText
        {
            get => _CycleCountText;
            set
            {
                SetProperty(ref _CycleCountText, value);
            }
        }

        /// <summary>
        /// 上电延时
        /// </summary>
        public int OpenDelayTime
        {
            // In whole seconds; the loops multiply by 1000 for Thread.Sleep, and the larger of the
            // two delays is also how long a restart waits for an earlier loop to exit.
            get => _OpenDelayTime;
            set
            {
                SetProperty(ref _OpenDelayTime, value);
            }
        }

        /// <summary>
        /// 下电延时
        /// </summary>
        public int CloseDelayTime
        {
            get => _CloseDelayTime;
            set
            {
                SetProperty(ref _CloseDelayTime, value);
            }
        }

        /// <summary>
        /// 七路阀数值
        /// </summary>
        public LiquidCircuitInfo LiquidCircuitInfo
        {
            get => _LiquidCircuitInfo;
            set
            {
                SetProperty(ref _LiquidCircuitInfo, value);
            }
        }

        /// <summary>
        /// 气路模块信息
        /// </summary>
        public GasCircuitInfo GasCircuitInfo
        {
            get => _GasCircuitInfo;
            set
            {
                SetProperty(ref _GasCircuitInfo, value);
            }
        }

        /// <summary>
        /// Filled only by ReceiveGasCircuitInfo as "S1: x、S2: y (unit)", and cleared when a gas run
        /// reaches its cycle count.
        /// </summary>
        public string S1S2Text
        {
            get => _S1S2Text;
            set
            {
                SetProperty(ref _S1S2Text, value);
            }
        }

        /// <summary>
        /// V3是否可切换
        /// </summary>
        public bool V3IsEnable
        {
            // Recomputed only in the gas layout without pump assembly support and otherwise stays
            // true; when false, a selected V3 is left at its reported state instead of being
            // switched.
            get => _V3IsEnable;
            set
            {
                SetProperty(ref _V3IsEnable, value);
            }
        }

        /// <summary>
        /// in是否可切换
        /// </summary>
        public bool InIsEnable
        {
            // Recomputed alongside V3IsEnable; when false, a selected "in" keeps its reported
            // VInText instead of being driven to 1 and 0.
            get => _InIsEnable;
            set
            {
                SetProperty(ref _InIsEnable, value);
            }
        }

        #endregion 绑定字段

        #region 命令绑定

        /// <summary>
        /// 开始命令
        /// </summary>
        public IRelayCommand StartCommand { get; private set; }

        /// <summary>
        /// 停止命令
        /// </summary>
        public IRelayCommand StopCommand { get; private set; }

        /// <summary>
        /// 选中命令
        /// </summary>
        public IRelayCommand<ExtendInfo> SelectItemCommand { get; private set; }

        /// <summary>
        /// 电磁阀上电延迟
        /// </summary>
        public IRelayCommand OpenDelayCommand { get; private set; }

        /// <summary>
        /// 电磁阀下电延迟
        /// </summary>
        public IRelayCommand CloseDelayCommand { get; private set; }

        /// <summary>
        /// 循环周期
        /// </summary>
        public IRelayCommand EditCycleCountCommand { get; private set; }

        #endregion 命令绑定

        #region 构造函数

        public ElectromagneticValveAgingTestViewModel()
        {
            StartCommand = new RelayCommand(Start);
            StopCommand = new RelayCommand(Stop);
            SelectItemCommand = new RelayCommand<ExtendInfo>(SelectItem);
            OpenDelayCommand = new RelayCommand(OpenDelay);
            CloseDelayCommand = new RelayCommand(CloseDelay);
            EditCycleCountCommand = new RelayCommand(EditCycleCount);
            // The liquid circuit is entered here, and the matching exit is called when the page is
            // left.
            _IsLiquidControl = ControllerAPI.IsLiquidControl;
            // Entry happens only in liquid mode; a failed entry is logged and construction carries
            // on.
            if (_IsLiquidControl)
            {
                if (!ControllerAPI.EntryLiquidCircuitInfo())
                {
                    ProgramLogHelper.Warn("ControllerAPI.EntryLiquidCircuitInfo Error", "UI");
                }
            }
            // LoadingProcess returns at its first await, so GetDataList runs while the exhaust
            // poll is still pending; GetDataList depends on _IsLiquidControl having been set
            // above.
            LoadingProcess();
            GetDataList();
        }

        #endregion 构造函数

        #region 加载处理

        /// <summary>
        /// 加载处理
        /// </summary>
        private async void LoadingProcess()
        {
            // IsLoading stays true for the whole poll below, so it is cleared only once the
            // controller reaches the finished exhaust state.
            IsLoading = true;
            ControllerAPI.SetExhaust();
            // After exhaust is requested, the controller is polled once a second until it reports
            // Exhaust with 100% progress. Only then is the loading indicator cleared.
            await Task.Run(() =>
            {
                // There is no timeout or cancellation, so this background loop ends only when that
                // state is seen.
                while (true)
                {
                    Thread.Sleep(1000);
                    var liveData = ControllerAPI.GetLiveData();
                    if (liveData.ControlStatus == ControllerRunningStatus.Exhaust && liveData.ControlExecutinngProgress == 100)
                    {
                        return;
                    }
                }
            });
            IsLoading = false;
        }

        #endregion 加载处理

        #region 数据处理方法

        /// <summary>
        /// 获取数据
        /// </summary>
        private void GetDataList()
        {
            // Delays and cycle count come from the persisted user config; a stored count of 0 is
            // shown as +∞ and means an unlimited run.
            OpenDelayTime = UserConfig.Instance.OpenDelayTime;
            CloseDelayTime = UserConfig.Instance.CloseDelayTime;
            CycleCount = UserConfig.Instance.CycleCount;
            CycleCountText = CycleCount == 0 ? "+∞" : CycleCount.ToString();

            if (_IsLiquidControl)
            {
                // Checked states are read before the list may be created below, so on a first run
                // with no ValveList every flag is false and the seeded entries start unchecked.
                bool vinHIsChecked = GetValveInfoIsChecked("VinH");
                bool voutHIsChecked = GetValveInfoIsChecked("VoutH");
                bool vinLIsChecked = GetValveInfoIsChecked("VinL");
                bool voutLIsChecked = GetValveInfoIsChecked("VoutL");
                bool visoIsChecked = GetValveInfoIsChecked("Viso");

                // Seeding happens only when the config has no liquid list at all; an existing list
                // that lacks a tag is not extended, and that tag then reads as unchecked.
                if (UserConfig.Instance.ValveList == null)
                {
                    UserConfig.Instance.ValveList = new List<ValveInfo>();
                    AddValveInfoToConfig("VinH", vinHIsChecked);
                    AddValveInfoToConfig("VoutH", voutHIsChecked);
                    AddValveInfoToConfig("VinL", vinLIsChecked);
                    AddValveInfoToConfig("VoutL", voutLIsChecked);
                    AddValveInfoToConfig("Viso", visoIsChecked);
                    UserConfig.Instance.Save();
                }

                // Rows are appended in this fixed order; the live-data refresh relies on DataList
                // keeping this order, because it finds indexes in a copy and applies them to
                // DataList.
                AddValveInfoToDataList("VinH", vinHIsChecked);
                AddValveInfoToDataList("VoutH", voutHIsChecked);
                AddValveInfoToDataList("VinL", vinLIsChecked);
                AddValveInfoToDataList("VoutL", voutLIsChecked);
                AddValveInfoToDataList("Viso", visoIsChecked);
            }
            else
            {
                // Same pattern for the gas circuit with GasValveList and ten tags; tag matching
                // uses string.Equals, which is case-sensitive, so "in" and "out" must match the
                // stored tags exactly.
                bool v1IsChecked = GetValveInfoIsChecked("V1");
                bool ventIsChecked = GetValveInfoIsChecked("Vent");
                bool v2IsChecked = GetValveInfoIsChecked("V2");
                bool inIsChecked = GetValveInfoIsChecked("in");
                bool v3IsChecked = GetValveInfoIsChecked("V3");
                bool outIsChecked = GetValveInfoIsChecked("out");
                bool v4IsChecked = GetValveInfoIsChecked("V4");
                bool ivIsChecked = GetValveInfoIsChecked("IV");
                bool v5IsChecked = GetValveInfoIsChecked("V5");
                bool pumpIsChecked = GetValveInfoIsChecked("Pump");

                if (UserConfig.Instance.GasValveList == null)
                {
                    UserConfig.Instance.GasValveList = new List<ValveInfo>();
                    AddValveInfoToConfig("V1", v1IsChecked);
                    AddValveInfoToConfig("Vent", ventIsChecked);
                    AddValveInfoToConfig("V2", v2IsChecked);
                    AddValveInfoToConfig("in", inIsChecked);
                    AddValveInfoToConfig("V3", v3IsChecked);
                    AddValveInfoToConfig("out", outIsChecked);
                    AddValveInfoToConfig("V4", v4IsChecked);
                    AddValveInfoToConfig("IV", ivIsChecked);
                    AddValveInfoToConfig("V5", v5IsChecked);
                    AddValveInfoToConfig("Pump", pumpIsChecked);
                    UserConfig.Instance.Save();
                }

                // IsPumpAssemblySupport picks the layout: when true all ten gas rows are shown;
                // otherwise only seven appear, in a different order, and V1, V2 and Pump get no
                // row, so the loop always passes their reported state through.
                var isOldType = ControllerAPI.GetLiveData().IsPumpAssemblySupport;
                if (isOldType)
                {
                    AddValveInfoToDataList("V1", v1IsChecked);
                    AddValveInfoToDataList("Vent", ventIsChecked);
                    AddValveInfoToDataList("V2", v2IsChecked);
                    AddValveInfoToDataList("in", inIsChecked);
                    AddValveInfoToDataList("V3", v3IsChecked);
                    AddValveInfoToDataList("out", outIsChecked);
                    AddValveInfoToDataList("V4", v4IsChecked);
                    AddValveInfoToDataList("IV", ivIsChecked);
                    AddValveInfoToDataList("V5", v5IsChecked);
                    AddValveInfoToDataList("Pump", pumpIsChecked);
                }
                else
                {
                    AddValveInfoToDataList("V3", v3IsChecked);
                    AddValveInfoToDataList("Vent", ventIsChecked);
                    AddValveInfoToDataList("V4", v4IsChecked);
                    AddValveInfoToDataList("in", inIsChecked);
                    AddValveInfoToDataList("V5", v5IsChecked);
                    AddValveInfoToDataList("out", outIsChecked);
                    AddValveInfoToDataList("IV", ivIsChecked);

                    // Range values come from the gas source module, and the S1/S2 readings come
                    // from a single live-data read.
                    var moduleInfo = ModuleAPI.GetGasSourceModule();
                    var gasInfo = ControllerAPI.GetLiveData().GasControlInfo;
                    // V3 may be switched only when S2 is at least 1% above the lower range value;
                    // for example, S2RangeLrv 10 gives a threshold of 10.1, so an S2 reading of
                    // 10.05 disables it. double.Parse uses the current culture and throws on text
                    // that is not a number.
                    V3IsEnable = double.Parse(gasInfo.S2Text) >= (moduleInfo.S2RangeLrv + (moduleInfo.S2RangeLrv * 0.01));
                    // "in" may be switched only when S1 is at most 1% over the upper range value;
                    // with S1RangeUrv 200 the limit is 202.
                    InIsEnable = double.Parse(gasInfo.S1Text) <= (moduleInfo.S1RangeUrv + (moduleInfo.S1RangeUrv * 0.01));
                    //不可切换V3
                    if (!V3IsEnable)
                    {
                        // Disabling the row only stops SelectItem from toggling it; a row already
                        // checked in config stays checked, and the gas loop then uses V3IsEnable
                        // or InIsEnable to leave that valve at its reported state.
                        var index = DataList.ToList().FindIndex(o => string.Equals(o.Tag, "V3"));
                        if (index >= 0) DataList[index].IsEnable = false;
                    }
                    //不可切换in
                    if (!InIsEnable)
                    {
                        var index = DataList.ToList().FindIndex(o => string.Equals(o.Tag, "in"));
                        if (index >= 0) DataList[index].IsEnable = false;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the tag in the list for the current mode; a missing list or tag yields false,
        /// and with duplicate tags the first entry wins.
        /// </summary>
        private bool GetValveInfoIsChecked(string tag)
        {
            if (_IsLiquidControl)
            {
                if (UserConfig.Instance.ValveList != null)
                {
                    var valveInfo = UserConfig.Instance.ValveList.FirstOrDefault(o => string.Equals(o.Tag, tag));
                    if (valveInfo != null)
                        return valveInfo.IsChecked;
                }
            }
            else
            {
                if (UserConfig.Instance.GasValveList != null)
                {
                    var valveInfo = UserConfig.Instance.GasValveList.FirstOrDefault(o => string.Equals(o.Tag, tag));
                    if (valveInfo != null)
                        return valveInfo.IsChecked;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends without checking for an existing tag; it is called only right after an empty
        /// list is created. If the mode's list is null, nothing is added.
        /// </summary>
        private void AddValveInfoToConfig(string tag, bool isChecked)
        {
            if (_IsLiquidControl && UserConfig.Instance.ValveList != null)
            {
                UserConfig.Instance.ValveList.Add(new ValveInfo() { IsChecked = isChecked, Tag = tag });
            }
            else if (!_IsLiquidControl && UserConfig.Instance.GasValveList != null)
            {
                UserConfig.Instance.GasValveList.Add(new ValveInfo() { IsChecked = isChecked, Tag = tag });
            }
        }

        private void AddValveInfoToDataList(string tag, bool isChecked)
        {
            var value = string.Empty;
            // Pure on/off valves start as "off"; the others (liquid flow values, in, out, Pump)
            // start empty until live data supplies their text.
            if (string.Equals(tag, "Viso") || string.Equals(tag, "Vent") || string.Equals(tag, "IV") || string.Equals(tag, "V1") || string.Equals(tag, "V2")
                || string.Equals(tag, "V3") || string.Equals(tag, "V4") || string.Equals(tag, "V5"))
            {
                value = "off";
            }
            // Name and Tag are both the raw tag; every lookup in this class matches on Tag.
            DataList.Add(new ExtendInfo() { Name = tag, Value = value, IsChecked = isChecked, Tag = tag });
        }

        #endregion 数据处理方法

        #region 接收控制器信息

        /// <summary>
        /// Attached to ControllerAPI.LiveDataReceived only while a test runs. Dispatcher.Invoke
        /// performs the update synchronously on the UI thread, so the thread that raised the event
        /// waits until the copies and rows are updated.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Packets without data for the current mode are ignored.
                if (_IsLiquidControl && liveData.LiquidCircuitInfo != null)
                {
                    ReceiveLiquidCircuitInfo(liveData.LiquidCircuitInfo);
                }
                else if (!_IsLiquidControl && liveData.GasControlInfo != null)
                {
                    ReceiveGasCircuitInfo(liveData.GasControlInfo, liveData.UnitText);
                }
            });
        }

        private void ReceiveLiquidCircuitInfo(NngComm.BusinessModel.Controller.LiquidCircuitInfo info)
        {
            // Null texts become "0" in the copy because the test loop float.Parse-s them; the rows
            // below receive the raw text instead.
            LiquidCircuitInfo.Viso = info.Viso;
            LiquidCircuitInfo.VinH = info.VinHText ?? "0";
            LiquidCircuitInfo.VoutH = info.VoutHText ?? "0";
            LiquidCircuitInfo.VinL = info.VinLText ?? "0";
            LiquidCircuitInfo.VoutL = info.VoutLText ?? "0";
            LiquidCircuitInfo.PistonOut = info.PistonOutText ?? "0";
            LiquidCircuitInfo.PumpOut = info.PumpOutText ?? "0";

            // The copy is used only for the tag search; the index is applied to DataList itself,
            // which works because both lists have the same order.
            var tempDataList = DataList.ToList();

            RefreshDataList(tempDataList, "VinH", info.VinHText);
            RefreshDataList(tempDataList, "VoutH", info.VoutHText);
            RefreshDataList(tempDataList, "VinL", info.VinLText);
            RefreshDataList(tempDataList, "VoutL", info.VoutLText);
            RefreshDataList(tempDataList, "Viso", info.Viso ? "on" : "off");
        }

        private void ReceiveGasCircuitInfo(GasControlInfo info, string unit)
        {
            GasCircuitInfo.V1 = info.V1;
            GasCircuitInfo.V2 = info.V2;
            GasCircuitInfo.V3 = info.V3;
            GasCircuitInfo.V4 = info.V4;
            GasCircuitInfo.V5 = info.V5;
            GasCircuitInfo.VVent = info.VVent;
            GasCircuitInfo.VInText = info.VInText ?? "0";
            GasCircuitInfo.VOutText = info.VOutText ?? "0";
            GasCircuitInfo.IV = info.IV;
            GasCircuitInfo.PumpText = info.PumpText ?? "0";
            // Builds the S1/S2 readout with the unit that arrived in the same packet.
            S1S2Text = $"S1: {info.S1Text}、S2: {info.S2Text} ({unit})";

            var tempDataList = DataList.ToList();

            RefreshDataList(tempDataList, "V1", info.V1 ? "on" : "off");
            RefreshDataList(tempDataList, "V2", info.V2 ? "on" : "off");
            RefreshDataList(tempDataList, "V3", info.V3 ? "on" : "off");
            RefreshDataList(tempDataList, "V4", info.V4 ? "on" : "off");
            RefreshDataList(tempDataList, "V5", info.V5 ? "on" : "off");
            RefreshDataList(tempDataList, "Vent", info.VVent ? "on" : "off");
            RefreshDataList(tempDataList, "IV", info.IV ? "on" : "off");
            RefreshDataList(tempDataList, "in", info.VInText);
            RefreshDataList(tempDataList, "out", info.VOutText);
            RefreshDataList(tempDataList, "Pump", info.PumpText);
        }

        /// <summary>
        /// A tag with no row, such as V1 in the seven-row gas layout, is skipped.
        /// </summary>
        private void RefreshDataList(List<ExtendInfo> tempDataList, string tag, string value)
        {
            var index = tempDataList.FindIndex(o => string.Equals(o.Tag, tag));
            if (index >= 0) DataList[index].Value = value;
        }

        #endregion 接收控制器信息

        #region 页面操作处理

        /// <summary>
        /// 开始
        /// </summary>
        private void Start()
        {
            // Start needs at least one checked row; otherwise a warning is shown and no test
            // begins.
            var selectedCount = DataList.Where(o => o.IsChecked).Count();
            if (selectedCount <= 0)
            {
                var lan = LanguageHelper.LanguageResource;
                var dialog = new WarningInfoDialog(lan["LAN_Tip"], lan["LAN_SelectedItemIsEmpty"]);
                dialog.ShowDialog();
                return;
            }

            if (_IsLiquidControl) StartTest();
            else StartGasTest();
        }

        /// <summary>
        /// 停止
        /// </summary>
        private void Stop()
        {
            // Stopping needs confirmation; if the user declines, the run continues.
            var lan = LanguageHelper.LanguageResource;
            var dialog = new QuestionDialog(lan["LAN_Tip"], lan["LAN_DiagnoseReturnTip"]);
            var dialogResult = dialog.ShowDialog();
            if (dialogResult.Value)
            {
                StopTest();
            }
        }

        /// <summary>
        /// 液控测试
        /// </summary>
        private async void StartTest()
        {
            // Takes a fresh snapshot so the first cycle has values for unselected valves before
            // any live-data event arrives.
            var info = ControllerAPI.GetLiveData().LiquidCircuitInfo;
            LiquidCircuitInfo.Viso = info.Viso;
            LiquidCircuitInfo.VinH = info.VinHText ?? "0";
            LiquidCircuitInfo.VoutH = info.VoutHText ?? "0";
            LiquidCircuitInfo.VinL = info.VinLText ?? "0";
            LiquidCircuitInfo.VoutL = info.VoutLText ?? "0";
            LiquidCircuitInfo.PistonOut = info.PistonOutText ?? "0";
            LiquidCircuitInfo.PumpOut = info.PumpOutText ?? "0";

            // Subscribes before the loop starts, and StopTest removes the handler, so each start
            // is matched by one removal.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
            IsInProgress = true;

            // A non-null token source means an earlier run existed. That run's loop reads the
            // _TestCancelTokenSource field and notices cancellation only between sleeps, so
            // waiting for the longer delay (5 s with both delays at 5) lets it exit before the
            // field is replaced by a new, uncancelled source it would otherwise keep running on.
            if (_TestCancelTokenSource != null)
            {
                await Task.Run(() =>
                {
                    Thread.Sleep(Math.Max(OpenDelayTime, CloseDelayTime) * 1000);
                });
            }
            // If a stop or a page exit happened during that wait, IsInProgress is false and this
            // start is dropped.
            if (!IsInProgress) return;
            _TestCancelTokenSource = new CancellationTokenSource();
            // Selection snapshot for the whole run; SelectItem refuses changes while a run is
            // active anyway.
            var tempDataList = DataList.ToList();

            var curCycle = 1;
            await Task.Run(() =>
            {
                while (true)
                {
                    if (_TestCancelTokenSource.IsCancellationRequested) return;
                    // With CycleCount 3, cycles 1 to 3 run and the check fires when curCycle
                    // reaches 4; a count of 0 never ends the run this way. StopTest is then called
                    // from this background thread.
                    if (curCycle > CycleCount && CycleCount != 0)
                    {
                        StopTest();
                        return;
                    }

                    CurrentCycle = curCycle;
                    curCycle++;

                    // Open phase: a selected valve is set to 1, and an unselected one is resent
                    // with the value the copy currently holds, so it keeps whatever the controller
                    // last reported.
                    float vinH = CheckValveInfoISEnable(tempDataList, "VinH") ? 1 : float.Parse(LiquidCircuitInfo.VinH);
                    float voutH = CheckValveInfoISEnable(tempDataList, "VoutH") ? 1 : float.Parse(LiquidCircuitInfo.VoutH);
                    float vinL = CheckValveInfoISEnable(tempDataList, "VinL") ? 1 : float.Parse(LiquidCircuitInfo.VinL);
                    float voutL = CheckValveInfoISEnable(tempDataList, "VoutL") ? 1 : float.Parse(LiquidCircuitInfo.VoutL);
                    byte viso = CheckValveInfoISEnable(tempDataList, "Viso") ? (byte)1 : (byte)(LiquidCircuitInfo.Viso ? 1 : 0);
                    // Pump and piston outputs are never driven by the test; they are read once per
                    // cycle and reused for both commands.
                    float pumpOut = float.Parse(LiquidCircuitInfo.PumpOut);
                    float pistonOut = float.Parse(LiquidCircuitInfo.PistonOut);
                    ControllerAPI.SetControllerLiquidValveStatus(viso, vinL, vinH, voutL, voutH, pumpOut, pistonOut);

                    // Cancellation is checked before and after each sleep, so a stop is noticed at
                    // the latest when the current sleep ends.
                    if (_TestCancelTokenSource.IsCancellationRequested) return;

                    // Delays are in seconds; a delay of 0 sends the close command straight after
                    // the open one.
                    Thread.Sleep(OpenDelayTime * 1000);

                    if (_TestCancelTokenSource.IsCancellationRequested) return;

                    //关闭
                    vinH = CheckValveInfoISEnable(tempDataList, "VinH") ? 0 : float.Parse(LiquidCircuitInfo.VinH);
                    // Close phase mirrors the open phase: selected valves go to 0, and the others
                    // keep their copied value.
                    voutH = CheckValveInfoISEnable(tempDataList, "VoutH") ? 0 : float.Parse(LiquidCircuitInfo.VoutH);
                    vinL = CheckValveInfoISEnable(tempDataList, "VinL") ? 0 : float.Parse(LiquidCircuitInfo.VinL);
                    voutL = CheckValveInfoISEnable(tempDataList, "VoutL") ? 0 : float.Parse(LiquidCircuitInfo.VoutL);
                    viso = CheckValveInfoISEnable(tempDataList, "Viso") ? (byte)0 : (byte)(LiquidCircuitInfo.Viso ? 1 : 0);
                    ControllerAPI.SetControllerLiquidValveStatus(viso, vinL, vinH, voutL, voutH, pumpOut, pistonOut);

                    if (_TestCancelTokenSource.IsCancellationRequested) return;

                    Thread.Sleep(CloseDelayTime * 1000);

                    if (_TestCancelTokenSource.IsCancellationRequested) return;
                }
            });
        }

        /// <summary>
        /// 气路测试
        /// </summary>
        private async void StartGasTest()
        {
            // Same snapshot as the liquid test, taken so unselected gas valves have values before
            // any live data arrives.
            var info = ControllerAPI.GetLiveData().GasControlInfo;
            GasCircuitInfo.V1 = info.V1;
            GasCircuitInfo.V2 = info.V2;
            GasCircuitInfo.V3 = info.V3;
            GasCircuitInfo.V4 = info.V4;
            GasCircuitInfo.V5 = info.V5;
            GasCircuitInfo.VVent = info.VVent;
            GasCircuitInfo.VInText = info.VInText ?? "0";
            GasCircuitInfo.VOutText = info.VOutText ?? "0";
            GasCircuitInfo.IV = info.IV;
            GasCircuitInfo.PumpText = info.PumpText ?? "0";

            ControllerAPI.LiveDataReceived += ReceiveLiveData;
            IsInProgress = true;

            // Same restart wait as the liquid test, for the same reason.
            if (_TestCancelTokenSource != null)
            {
                await Task.Run(() =>
                {
                    Thread.Sleep(Math.Max(OpenDelayTime, CloseDelayTime) * 1000);
                });
            }
            if (!IsInProgress) return;
            _TestCancelTokenSource = new CancellationTokenSource();
            var tempDataList = DataList.ToList();

            var curCycle = 1;
            await Task.Run(() =>
            {
                while (true)
                {
                    if (_TestCancelTokenSource.IsCancellationRequested) return;
                    // Unlike the liquid test, a run that reaches its count also clears the S1/S2
                    // readout.
                    if (curCycle > CycleCount && CycleCount != 0)
                    {
                        StopTest();
                        S1S2Text = string.Empty;
                        return;
                    }

                    CurrentCycle = curCycle;
                    curCycle++;

                    // A selected "in" opens to 1 only while InIsEnable holds; otherwise, and
                    // whenever it is unselected, it keeps the copied VInText.
                    float vIn = CheckValveInfoISEnable(tempDataList, "in") ? InIsEnable ? 1 : float.Parse(GasCircuitInfo.VInText) : float.Parse(GasCircuitInfo.VInText);
                    float vOut = CheckValveInfoISEnable(tempDataList, "out") ? 1 : float.Parse(GasCircuitInfo.VOutText);
                    float pump = CheckValveInfoISEnable(tempDataList, "Pump") ? 1 : float.Parse(GasCircuitInfo.PumpText);
                    // Flags are combined with OR: a selected valve is forced true and an
                    // unselected one keeps its reported state.
                    var vent = CheckValveInfoISEnable(tempDataList, "Vent") || GasCircuitInfo.VVent;
                    var v1 = CheckValveInfoISEnable(tempDataList, "V1") || GasCircuitInfo.V1;
                    var v2 = CheckValveInfoISEnable(tempDataList, "V2") || GasCircuitInfo.V2;
                    // A selected V3 is forced open only when V3IsEnable is true; otherwise it
                    // keeps its reported state.
                    var v3 = CheckValveInfoISEnable(tempDataList, "V3") ? (V3IsEnable || GasCircuitInfo.V3) : GasCircuitInfo.V3;
                    var v4 = CheckValveInfoISEnable(tempDataList, "V4") || GasCircuitInfo.V4;
                    var v5 = CheckValveInfoISEnable(tempDataList, "V5") || GasCircuitInfo.V5;
                    var v6 = CheckValveInfoISEnable(tempDataList, "V6") || GasCircuitInfo.V6;
                    var iv = CheckValveInfoISEnable(tempDataList, "IV") || GasCircuitInfo.IV;
                    ControllerAPI.SetGasControlOutput_All(vIn, vOut, pump,
                        vent, v1, v2, v3, v4, v5, v6, iv
                        );

                    if (_TestCancelTokenSource.IsCancellationRequested) return;

                    Thread.Sleep(OpenDelayTime * 1000);

                    if (_TestCancelTokenSource.IsCancellationRequested) return;

                    //关闭
                    vIn = CheckValveInfoISEnable(tempDataList, "in") ? InIsEnable ? 0 : float.Parse(GasCircuitInfo.VInText) : float.Parse(GasCircuitInfo.VInText);
                    // Close phase: selected valves go to 0, or to false through the AND with the
                    // negated check, and unselected ones keep their state; "in" and V3 are left
                    // alone when their enable flag is false.
                    vOut = CheckValveInfoISEnable(tempDataList, "out") ? 0 : float.Parse(GasCircuitInfo.VOutText);
                    pump = CheckValveInfoISEnable(tempDataList, "Pump") ? 0 : float.Parse(GasCircuitInfo.PumpText);
                    vent = !CheckValveInfoISEnable(tempDataList, "Vent") && GasCircuitInfo.VVent;
                    v1 = !CheckValveInfoISEnable(tempDataList, "V1") && GasCircuitInfo.V1;
                    v2 = !CheckValveInfoISEnable(tempDataList, "V2") && GasCircuitInfo.V2;
                    v3 = CheckValveInfoISEnable(tempDataList, "V3") ? !V3IsEnable && GasCircuitInfo.V3 : GasCircuitInfo.V3;
                    v4 = !CheckValveInfoISEnable(tempDataList, "V4") && GasCircuitInfo.V4;
                    v5 = !CheckValveInfoISEnable(tempDataList, "V5") && GasCircuitInfo.V5;
                    v6 = !CheckValveInfoISEnable(tempDataList, "V6") && GasCircuitInfo.V6;
                    iv = !CheckValveInfoISEnable(tempDataList, "IV") && GasCircuitInfo.IV;
                    ControllerAPI.SetGasControlOutput_All(vIn, vOut, pump,
                        vent, v1, v2, v3, v4, v5, v6, iv);

                    if (_TestCancelTokenSource.IsCancellationRequested) return;

                    Thread.Sleep(CloseDelayTime * 1000);

                    if (_TestCancelTokenSource.IsCancellationRequested) return;
                }
            });
        }

        /// <summary>
        /// Returns the row's IsChecked, not IsEnable; it is true only when a row with the tag
        /// exists and is checked, so a tag without a row, such as V6, counts as unselected.
        /// </summary>
        private bool CheckValveInfoISEnable(List<ExtendInfo> tempDataList, string tag)
        {
            bool isChecked = false;
            var index = tempDataList.FindIndex(o => string.Equals(o.Tag, tag));
            if (index >= 0 && tempDataList[index].IsChecked)
            {
                isChecked = true;
            }
            return isChecked;
        }

        /// <summary>
        /// 停止测试
        /// </summary>
        private void StopTest()
        {
            // Cancel comes before SetVent so that the loop, once its current sleep ends, returns
            // instead of sending another open or close command.
            _TestCancelTokenSource.Cancel();
            ControllerAPI.SetVent();
            CurrentCycle = 1;
            // Detaching stops live updates from changing the copies and rows after the run;
            // clearing IsInProgress re-enables editing and makes a start that is still in its
            // restart wait give up.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            IsInProgress = false;
        }

        /// <summary>
        /// 选择项
        /// </summary>
        /// <param name="info"></param>
        private void SelectItem(ExtendInfo info)
        {
            // No toggling during a run or on rows disabled by the V3/in checks.
            if (_IsInProgress) return;
            if (info != null)
            {
                if (!info.IsEnable) return;

                // The new state is written to the matching config entry and saved at once; if the
                // tag is missing from config, the toggle is kept in memory only.
                info.IsChecked = !info.IsChecked;

                if (_IsLiquidControl && UserConfig.Instance.ValveList != null)
                {
                    var index = UserConfig.Instance.ValveList.FindIndex(o => string.Equals(o.Tag, info.Tag));
                    if (index >= 0)
                    {
                        UserConfig.Instance.ValveList[index].IsChecked = info.IsChecked;
                        UserConfig.Instance.Save();
                    }
                }
                else if (!_IsLiquidControl && UserConfig.Instance.GasValveList != null)
                {
                    var index = UserConfig.Instance.GasValveList.FindIndex(o => string.Equals(o.Tag, info.Tag));
                    if (index >= 0)
                    {
                        UserConfig.Instance.GasValveList[index].IsChecked = info.IsChecked;
                        UserConfig.Instance.Save();
                    }
                }
            }
        }

        /// <summary>
        /// 电磁阀上电延迟
        /// </summary>
        private void OpenDelay()
        {
            // Delay edits are refused during a run; the keyboard limits input to 0–1000 seconds.
            if (_IsInProgress) return;

            var valueRange = new ValueRangeType(0, 1000, " s");
            var digitalKeyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_Open"], valueRange, OpenDelayTime.ToString());
            var dialogResult = digitalKeyboard.ShowDialog();
            if (dialogResult.Value)
            {
                OpenDelayTime = int.Parse(digitalKeyboard.ReturnValue);
                // Persisted immediately so the next visit starts with the same delay.
                UserConfig.Instance.OpenDelayTime = OpenDelayTime;
                UserConfig.Instance.Save();
            }
        }

        /// <summary>
        /// 电磁阀下电延迟
        /// </summary>
        private void CloseDelay()
        {
            // Same rules as the open delay: refused during a run, 0–1000 seconds, saved at once.
            if (_IsInProgress) return;

            var valueRange = new ValueRangeType(0, 1000, " s");
            var digitalKeyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_Close"], valueRange, CloseDelayTime.ToString());
            var dialogResult = digitalKeyboard.ShowDialog();
            if (dialogResult.Value)
            {
                CloseDelayTime = int.Parse(digitalKeyboard.ReturnValue);
                UserConfig.Instance.CloseDelayTime = CloseDelayTime;
                UserConfig.Instance.Save();
            }
        }

        /// <summary>
        /// 循环周期
        /// </summary>
        private void EditCycleCount()
        {
            if (_IsInProgress) return;

            // Range 0 to 100000000; entering 0 selects an unlimited run, shown as +∞.
            var valueRange = new ValueRangeType(0, 100000000, string.Empty);
            var digitalKeyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_CycleCount"], valueRange, CycleCount.ToString());
            var dialogResult = digitalKeyboard.ShowDialog();
            if (dialogResult.Value)
            {
                CycleCount = int.Parse(digitalKeyboard.ReturnValue);
                CycleCountText = CycleCount == 0 ? "+∞" : CycleCount.ToString();
                UserConfig.Instance.CycleCount = CycleCount;
                UserConfig.Instance.Save();
            }
        }

        #endregion 页面操作处理

        /// <summary>
        /// Leaving during a run needs the same confirmation as Stop; if the user declines, the page
        /// stays and the run continues. The liquid-circuit exit pairs with the entry made in the
        /// constructor and is done on both branches that navigate away.
        /// </summary>
        public override void GoBack()
        {
            if (_IsInProgress)
            {
                var lan = LanguageHelper.LanguageResource;
                var dialog = new QuestionDialog(lan["LAN_Tip"], lan["LAN_DiagnoseReturnTip"]);
                var dialogResult = dialog.ShowDialog();
                if (dialogResult.Value)
                {
                    StopTest();
                    if (_IsLiquidControl)
                    {
                        if (!ControllerAPI.ExitLiquidCircuitInfo())
                        {
                            ProgramLogHelper.Warn("ControllerAPI.ExitLiquidCircuitInfo Error", "UI");
                        }
                    }
                    base.GoBack();
                }
            }
            else
            {
                // Not running: there is nothing to stop, so only the liquid-circuit exit happens
                // before navigating.
                if (_IsLiquidControl)
                {
                    if (!ControllerAPI.ExitLiquidCircuitInfo())
                    {
                        ProgramLogHelper.Warn("ControllerAPI.ExitLiquidCircuitInfo Error", "UI");
                    }
                }
                base.GoBack();
            }
        }

        /// <summary>
        /// Same sequence as GoBack, ending in the base homepage navigation instead.
        /// </summary>
        public override void GoHomepage()
        {
            if (_IsInProgress)
            {
                var lan = LanguageHelper.LanguageResource;
                var dialog = new QuestionDialog(lan["LAN_Tip"], lan["LAN_DiagnoseReturnTip"]);
                var dialogResult = dialog.ShowDialog();
                if (dialogResult.Value)
                {
                    StopTest();
                    if (_IsLiquidControl)
                    {
                        if (!ControllerAPI.ExitLiquidCircuitInfo())
                        {
                            ProgramLogHelper.Warn("ControllerAPI.ExitLiquidCircuitInfo Error", "UI");
                        }
                    }
                    base.GoHomepage();
                }
            }
            else
            {
                if (_IsLiquidControl)
                {
                    if (!ControllerAPI.ExitLiquidCircuitInfo())
                    {
                        ProgramLogHelper.Warn("ControllerAPI.ExitLiquidCircuitInfo Error", "UI");
                    }
                }
                base.GoHomepage();
            }
        }
    }
}
