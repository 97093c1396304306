/*
 * Drives the auto-step page: AutoStepViewModel reads the stored step settings into an
 * AutoStepModel, turns them into one summary line, mirrors each live-data report from the
 * controller into bindable state, and forwards the page's buttons to APPAPI and ControllerAPI
 * calls. The constructor enters auto-step mode, subscribes to ControllerAPI.LiveDataReceived,
 * loads the settings and starts a self-rearming timer that blinks a supply alarm flag.
 * GetAutoStepInfo must run before RefreshAutoStep, because the summary is built from model fields
 * that the former fills. The settings dialog, a unit change and system settings each rerun both,
 * in that order. Leaving through GoBack or GoHomepage exits auto-step mode, unsubscribes from live
 * data and disposes the timer; a running sequence is first stopped if the user confirms.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.Helper;
using IXVOTRA.UI.Views;
using IXVOTRA.UI.Views.Backup;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using Obdalio.Core;
using Timer = System.Threading.Timer;
namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// Bindable snapshot of the stored auto-step settings. Most numeric settings have a paired text
    /// property holding a display form with a unit or suffix. GetAutoStepInfo fills both forms, but
    /// RefreshAutoStep builds the summary from the text forms, so setting only a number leaves the
    /// summary unchanged.
    /// </summary>
    public class AutoStepModel : ObservableObject
    {
        /// <summary>
        /// Created eagerly, so GetAutoStepInfo can assign StepModeInfo.StepMode without a null
        /// check.
        /// </summary>
        private StepModeInfo _StepModeInfo = new();
        public StepModeInfo StepModeInfo
        {
            get
            {
                return _StepModeInfo;
            }
            set
            {
                SetProperty(ref _StepModeInfo, value);
            }
        }

        /// <summary>
        /// Stays at its default when the stored travel mode is neither RoundTrip nor OneWay.
        /// </summary>
        private StepTripMode _CurrentTripMode;
        public StepTripMode CurrentTripMode
        {
            get
            {
                return _CurrentTripMode;
            }
            set
            {
                SetProperty(ref _CurrentTripMode, value);
            }
        }

        private string _TripModeText = string.Empty;
        public string TripModeText
        {
            get
            {
                return _TripModeText;
            }
            set
            {
                SetProperty(ref _TripModeText, value);
            }
        }

        private int _CycleCount;
        public int CycleCount
        {
            get
            {
                return _CycleCount;
            }
            set
            {
                SetProperty(ref _CycleCount, value);
            }
        }

        /// <summary>
        /// Holds "+∞" when CycleCount is 0 and the plain count otherwise; GetAutoStepInfo sets both
        /// together.
        /// </summary>
        private string _CycleCountText = string.Empty;
        public string CycleCountText
        {
            get
            {
                return _CycleCountText;
            }
            set
            {
                SetProperty(ref _CycleCountText, value);
            }
        }

        private int _DwellTime;
        public int DwellTime
        {
            get
            {
                return _DwellTime;
            }
            set
            {
                SetProperty(ref _DwellTime, value);
            }
        }

        /// <summary>
        /// Seconds with an " s" suffix; for example, a dwell of 10 becomes "10 s".
        /// CycleIntervalText uses the same form.
        /// </summary>
        private string _DwellTimeText = string.Empty;
        public string DwellTimeText
        {
            get
            {
                return _DwellTimeText;
            }
            set
            {
                SetProperty(ref _DwellTimeText, value);
            }
        }

        private int _CycleInterval;
        public int CycleInterval
        {
            get
            {
                return _CycleInterval;
            }
            set
            {
                SetProperty(ref _CycleInterval, value);
            }
        }

        private string _CycleIntervalText = string.Empty;
        public string CycleIntervalText
        {
            get
            {
                return _CycleIntervalText;
            }
            set
            {
                SetProperty(ref _CycleIntervalText, value);
            }
        }

        private int _PointCount;
        public int PointCount
        {
            get
            {
                return _PointCount;
            }
            set
            {
                SetProperty(ref _PointCount, value);
            }
        }

        private double _PercentageValue;
        public double PercentageValue
        {
            get
            {
                return _PercentageValue;
            }
            set
            {
                SetProperty(ref _PercentageValue, value);
            }
        }

        /// <summary>
        /// The percentage followed by " %"; for example, 5 gives "5 %".
        /// </summary>
        private string _PercentageValueText;
        public string PercentageValueText
        {
            get
            {
                return _PercentageValueText;
            }
            set
            {
                SetProperty(ref _PercentageValueText, value);
            }
        }

        private double _StepValue;
        public double StepValue
        {
            get
            {
                return _StepValue;
            }
            set
            {
                SetProperty(ref _StepValue, value);
            }
        }

        /// <summary>
        /// The step value followed directly by the unit name, with no space between them.
        /// </summary>
        private string _StepValueText;
        public string StepValueText
        {
            get
            {
                return _StepValueText;
            }
            set
            {
                SetProperty(ref _StepValueText, value);
            }
        }

        /// <summary>
        /// GetAutoStepInfo refills this instance in place rather than replacing it, so no property
        /// change is raised for Range itself during that refill.
        /// </summary>
        private KeyboardUnitRange _Range = new KeyboardUnitRange();
        public KeyboardUnitRange Range
        {
            get
            {
                return _Range;
            }
            set
            {
                SetProperty(ref _Range, value);
            }
        }

        /// <summary>
        /// Starts null and is replaced by a new collection on each GetAutoStepInfo call.
        /// RefreshAutoStep reads its Count in one case, so the settings must be loaded first.
        /// </summary>
        private ObservableCollection<StepPointInformation> _PointList;
        public ObservableCollection<StepPointInformation> PointList
        {
            get
            {
                return _PointList;
            }
            set
            {
                SetProperty(ref _PointList, value);
            }
        }

        /// <summary>
        /// Enabled point values joined with "; "; for example, enabled values 10, 20 and 30 give
        /// "10; 20; 30".
        /// </summary>
        private string _PointListText = string.Empty;
        public string PointListText
        {
            get
            {
                return _PointListText;
            }
            set
            {
                SetProperty(ref _PointListText, value);
            }
        }

        public double CustomPointLower { get; set; }

        public double CustomPointUpper { get; set; }

        public PressureType PType { get; set; }

#pragma warning disable IDE1006
    }

    /// <summary>
    /// Selectable step-mode entry that pairs a StepMode with normal and selected icon sources.
    /// ToString returns the mode's Name, so text-based displays show that name.
    /// </summary>
    public class StepModeInfo : ObservableObject
    {
        private bool _IsSelected = false;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                SetProperty(ref _IsSelected, value);
            }
        }

        private string _IconSource = string.Empty;
        public string IconSource
        {
            get
            {
                return _IconSource;
            }
            set
            {
                SetProperty(ref _IconSource, value);
            }
        }

        private string _SelectedIconSource = string.Empty;
        public string SelectedIconSource
        {
            get
            {
                return _SelectedIconSource;
            }
            set
            {
                SetProperty(ref _SelectedIconSource, value);
            }
        }

        /// <summary>
        /// Starts at StepMode.Unknown and stays so when GetAutoStepInfo meets a stored mode that
        /// its switch does not map.
        /// </summary>
        private StepMode _StepMode = StepMode.Unknown;
        public StepMode StepMode
        {
            get
            {
                return _StepMode;
            }
            set
            {
                SetProperty(ref _StepMode, value);
            }
        }

        public override string ToString()
        {
            return StepMode.Name;
        }
#pragma warning restore IDE1006
    }

    /// <summary>
    /// One enabled point in the summary list, with display-ready strings. PointIndex keeps the
    /// point's 1-based position among all stored points, so gaps appear where points are disabled.
    /// </summary>
    public class StepPointInformation : ObservableObject
    {
        private bool _IsSelected = false;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                SetProperty(ref _IsSelected, value);
            }
        }

        private string _PointIndex = string.Empty;
        public string PointIndex
        {
            get
            {
                return _PointIndex;
            }
            set
            {
                SetProperty(ref _PointIndex, value);
            }
        }

        private string _PointValue = string.Empty;
        public string PointValue
        {
            get
            {
                return _PointValue;
            }
            set
            {
                SetProperty(ref _PointValue, value);
            }
        }

        /// <summary>
        /// Hex colour string for the value text, grey by default; nothing in this class changes it.
        /// </summary>
        private string _PointValueColor = "#666666";
        public string PointValueColor
        {
            get
            {
                return _PointValueColor;
            }
            set
            {
                SetProperty(ref _PointValueColor, value);
            }
        }

        public override string ToString()
        {
            return PointValue;
        }
#pragma warning restore IDE1006
    }

    /// <summary>
    /// View model behind the auto-step page. The buttons only send requests. IsInStop, IsInPause
    /// and the counters change when the next live-data report arrives, not when a command returns.
    /// </summary>
    public class AutoStepViewModel : UI.MasterStyle.WindowViewModelBase
    {
        #region 私有字段

        /// <summary>
        /// One instance is kept for the page's lifetime; ReceiveLiveData copies fields into it
        /// rather than replacing it.
        /// </summary>
        private LiveData _LiveData = new LiveData();
        public LiveData LiveData
        {
            get
            {
                return _LiveData;
            }
            set
            {
                SetProperty(ref _LiveData, value);
            }
        }

        private AutoStepModel _AutoStep = new AutoStepModel();
        public AutoStepModel AutoStep
        {
            get
            {
                return _AutoStep;
            }
            set
            {
                SetProperty(ref _AutoStep, value);
            }
        }

        private bool _IsInPause = false;
        public bool IsInPause
        {
            get
            {
                return _IsInPause;
            }
            set
            {
                SetProperty(ref _IsInPause, value);
            }
        }

        /// <summary>
        /// Starts true, so SelectUnit and the page exits treat the page as idle until a report says
        /// a sequence is running.
        /// </summary>
        private bool _IsInStop = true;
        public bool IsInStop
        {
            get
            {
                return _IsInStop;
            }
            set
            {
                SetProperty(ref _IsInStop, value);
            }
        }

        /// <summary>
        /// 1-based counter, set to 1 on a Stopped report and otherwise taken from the report's
        /// indices.
        /// </summary>
        private int _CurrentCycleNum = 1;
        public int CurrentCycleNum
        {
            get
            {
                return _CurrentCycleNum;
            }
            set
            {
                SetProperty(ref _CurrentCycleNum, value);
            }
        }

        private int _CurrentPointNum = 1;
        public int CurrentPointNum
        {
            get
            {
                return _CurrentPointNum;
            }
            set
            {
                SetProperty(ref _CurrentPointNum, value);
            }
        }

        /// <summary>
        /// Cycle total from the live reports, separate from AutoStep.CycleCount. A value of 0 is
        /// shown as "+∞" in CycleCountText.
        /// </summary>
        private int _CycleCount = 1;
        public int CycleCount
        {
            get
            {
                return _CycleCount;
            }
            set
            {
                SetProperty(ref _CycleCount, value);
            }
        }

        private string _CycleCountText = "1";
        public string CycleCountText
        {
            get
            {
                return _CycleCountText;
            }
            set
            {
                SetProperty(ref _CycleCountText, value);
            }
        }

        private int _PointCount = 1;
        public int PointCount
        {
            get
            {
                return _PointCount;
            }
            set
            {
                SetProperty(ref _PointCount, value);
            }
        }

        /// <summary>
        /// True when the report's IsUpProcess is false, and cleared on a Stopped report.
        /// </summary>
        private bool _IsShowDownArrow = false;
        public bool IsShowDownArrow
        {
            get
            {
                return _IsShowDownArrow;
            }
            set
            {
                SetProperty(ref _IsShowDownArrow, value);
            }
        }

        private string _AutoStepSettingText = string.Empty;
        public string AutoStepSettingText
        {
            get
            {
                return _AutoStepSettingText;
            }
            set
            {
                SetProperty(ref _AutoStepSettingText, value);
            }
        }

        private string _PreviousPointText = string.Empty;
        public string PreviousPointText
        {
            get
            {
                return _PreviousPointText;
            }
            set
            {
                SetProperty(ref _PreviousPointText, value);
            }
        }

        private string _NextPointText = string.Empty;
        public string NextPointText
        {
            get
            {
                return _NextPointText;
            }
            set
            {
                SetProperty(ref _NextPointText, value);
            }
        }

        /// <summary>
        /// NngClientHelper.GetExtendInfoList updates this list on the UI thread. The supply-alarm
        /// timer also reads it to find the S1 entry.
        /// </summary>
        private ObservableCollection<ExtendInfo> _ExtendInfoList = new ObservableCollection<ExtendInfo>();
        public ObservableCollection<ExtendInfo> ExtendInfoList
        {
            get { return _ExtendInfoList; }
            set { SetProperty(ref _ExtendInfoList, value); }
        }

        public System.Windows.Input.ICommand SettingCommand { get; set; }

        public System.Windows.Input.ICommand VentCommand { get; set; }

        public System.Windows.Input.ICommand ZeroCommand { get; set; }

        public System.Windows.Input.ICommand StartCommand { get; set; }

        public System.Windows.Input.ICommand PauseCommand { get; set; }

        public System.Windows.Input.ICommand StopCommand { get; set; }

        public System.Windows.Input.ICommand PreviousPointCommand { get; set; }

        public System.Windows.Input.ICommand NextPointCommand { get; set; }

        public System.Windows.Input.ICommand EditExtendInfoCommand { get; set; }

        public System.Windows.Input.ICommand SelectUnitCommand { get; set; }

        /// <summary>
        /// One-shot System.Threading.Timer that rearms itself from its own callback. It is created
        /// in the constructor and disposed when the page is left through GoBack or GoHomepage.
        /// </summary>
        private Timer _SupplyAlarmTimer;
        #endregion

        #region 构造函数

        public AutoStepViewModel()
        {
            #region 注册指令

            // RelayCommand<string> hands the bound command parameter to Setting as a string, and
            // Setting compares it with "False".
            SettingCommand = new RelayCommand<string>(Setting);
            VentCommand = new RelayCommand(Vent);
            ZeroCommand = new RelayCommand(Zero);
            StartCommand = new RelayCommand(Start);
            PauseCommand = new RelayCommand(Pause);
            StopCommand = new RelayCommand(Stop);
            PreviousPointCommand = new RelayCommand(PreviousPoint);
            NextPointCommand = new RelayCommand(NextPoint);
            EditExtendInfoCommand = new RelayCommand(EditExtendInfo);
            SelectUnitCommand = new RelayCommand(SelectUnit);
            #endregion
            // Runs before the settings are fetched and before subscribing. SelectUnit repeats this
            // call after a unit change, before it reloads.
            APPAPI.EnterAutoStep();

            // The handler is removed only in GoBack and GoHomepage. Until then the event holds a
            // reference to this view model.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;

            // Loading must come before the summary: in the custom case RefreshAutoStep reads
            // PointList.Count, and PointList is null until GetAutoStepInfo runs.
            GetAutoStepInfo();
            RefreshAutoStep();
            // Created disarmed (-1, -1) and armed on the next line. The callback calls
            // _SupplyAlarmTimer.Change, so the field must be assigned before the first tick; a
            // timer started in the constructor call could fire before that assignment.
            _SupplyAlarmTimer = new Timer(RefreshSupplyAlarm, null, -1, -1);
            // A due time of zero with an infinite period fires one tick at once; each tick then
            // schedules the next itself.
            _SupplyAlarmTimer.Change(TimeSpan.Zero, System.Threading.Timeout.InfiniteTimeSpan);
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// Runs on a thread-pool thread. Each tick flips the supply alarm flag of the S1
        /// readout, if that readout is in the list, and arms one more tick 500 ms later. The flag
        /// therefore toggles about twice a second.
        /// </summary>
        private void RefreshSupplyAlarm(object state)
        {
            // The entry is looked up on every tick, so the blinking follows an S1 entry that is
            // added or replaced later. With no such entry, the tick only rearms.
            ExtendInfo item = ExtendInfoList.FirstOrDefault(o=>o.Type == Common.Enum.ExtendInfoType.S1);
            if (item!= null)
            {
                item.IsShowSupplyAlarm = !item.IsShowSupplyAlarm;
            }
            // This is a one-shot rearm with no period. Without it the blinking stops after the
            // first tick. Once the page is left the timer is disposed and the rearm is skipped.
            try
            {
                _SupplyAlarmTimer.Change(500, -1);
            }
            catch (ObjectDisposedException)
            {
            }
        }
        /// <summary>
        /// Reads the stored settings through APPAPI.GetAutoStepOption and copies them into
        /// AutoStep, mapping the service's enums to UI step and trip modes and building each
        /// display text. Enum values that no case covers leave the previous mode in place.
        /// PointList is rebuilt from scratch on every call.
        /// </summary>
        private void GetAutoStepInfo()
        {
            NngComm.BusinessModel.APP.NngAutoStepSettting autoStepSettting = APPAPI.GetAutoStepOption();
            NngComm.BusinessModel.APP.NngAutoStepOption autoStepInfo = autoStepSettting.AutoStepOption;
            NngComm.BusinessModel.APP.NngAutoStepPointCollections pointsInfo = autoStepSettting.AutoStepPoints;
            switch (autoStepInfo.StepMode)
            {
                case Common.Enum.StepMode.Point:
                    {
                        AutoStep.StepModeInfo.StepMode = StepMode.StepPoint;
                    }
                    break;
                case Common.Enum.StepMode.Percent:
                    {
                        AutoStep.StepModeInfo.StepMode = StepMode.Percentage;
                    }
                    break;
                case Common.Enum.StepMode.Value:
                    {
                        AutoStep.StepModeInfo.StepMode = StepMode.EngineeringUnit;
                    }
                    break;
                case Common.Enum.StepMode.Custom:
                    {
                        AutoStep.StepModeInfo.StepMode = StepMode.Custom;
                    }
                    break;
            }
            // For a travel mode other than RoundTrip or OneWay, CurrentTripMode keeps its previous
            // value, and RefreshAutoStep adds a trip label only for Round or Single.
            switch (autoStepInfo.TravelMode)
            {
                case Common.Enum.TravelMode.RoundTrip:
                    {
                        AutoStep.CurrentTripMode = StepTripMode.Round;
                    }
                    break;
                case Common.Enum.TravelMode.OneWay:
                    {
                        AutoStep.CurrentTripMode = StepTripMode.Single;
                    }
                    break;
            }
            AutoStep.CycleCount = autoStepInfo.Cycles;
            // Zero cycles is shown as "+∞"; for example, 3 cycles shows "3".
            AutoStep.CycleCountText = autoStepInfo.Cycles == 0 ? "+∞" : autoStepInfo.Cycles.ToString();
            AutoStep.CycleInterval = autoStepInfo.CyclesIntervalTimeSeconds;
            AutoStep.CycleIntervalText = autoStepInfo.CyclesIntervalTimeSeconds.ToString() + " s";
            AutoStep.DwellTime = autoStepInfo.DwellTimeSeconds;
            AutoStep.DwellTimeText = autoStepInfo.DwellTimeSeconds.ToString() + " s";
            AutoStep.PointCount = autoStepInfo.PointCount;
            AutoStep.PercentageValue = autoStepInfo.PercentValue;
            AutoStep.PercentageValueText = autoStepInfo.PercentValue.ToString() + " %";
            AutoStep.StepValue = autoStepInfo.StepValue;
            // No separator is added; for example, a step of 0.5 with unit name "kPa" gives
            // "0.5kPa".
            AutoStep.StepValueText = autoStepInfo.StepValue.ToString() + autoStepInfo.PUnitName;
            // Lower, Upper and Symbol are all assigned before RefreshDesc is called.
            // RefreshAutoStep then reads Range.UnitRangDesc.
            AutoStep.Range.Lower = autoStepInfo.RangeLower;
            AutoStep.Range.Upper = autoStepInfo.RangeUpper;
            AutoStep.Range.Symbol= autoStepInfo.PUnitName;
            AutoStep.Range.RefreshDesc();

            // A new collection is assigned rather than the old one cleared, so the binding sees a
            // single property change and the old items are dropped.
            AutoStep.PointList = new ObservableCollection<StepPointInformation>();
            List<String> pointValues = new List<string>();
            for (int i = 0; i < pointsInfo.Points.Count; i++)
            {
                // Disabled points are skipped, but i still advances. For three stored points where
                // only the second is disabled, the list holds indices "1" and "3".
                if (!pointsInfo.Points[i].IsEnable) continue;
                AutoStep.PointList.Add(new StepPointInformation()
                {
                    PointIndex = (i + 1).ToString(),
                    PointValue = pointsInfo.Points[i].PointValue.ToString(),
                });
                pointValues.Add(pointsInfo.Points[i].PointValue.ToString());

            }

            // Only enabled values appear, in stored order; with none enabled, the text is empty.
            AutoStep.PointListText = string.Join("; ", pointValues.ToArray());
        }

        /// <summary>
        /// Builds AutoStepSettingText in this order: trip label, mode label, cycles, interval,
        /// dwell, one mode-specific item, range description, and then the point list. The items are
        /// joined with a full-width comma followed by a space.
        /// </summary>
        private void RefreshAutoStep()
        {
            AutoStepSettingText = string.Empty;
            List<string> autoStepSettings = new List<string>();
            LanguageResource resource = LanguageHelper.LanguageResource;
            if (AutoStep.CurrentTripMode == StepTripMode.Round)
            {
                autoStepSettings.Add(resource["LAN_RoundTrip"]);
            }
            else if (AutoStep.CurrentTripMode == StepTripMode.Single)
            {
                autoStepSettings.Add(resource["LAN_OneWay"]);
            }
            // Each case adds the mode label plus the same cycle, interval, dwell and range items.
            // Only one item differs: the point count, the percentage text, the step value text, or
            // the number of enabled points in PointList. An Id outside 1 to 4 adds nothing here.
            switch (AutoStep.StepModeInfo.StepMode.Id)
            {
                case 1:
                    {
                        autoStepSettings.Add(resource["LAN_StepPoint"]);
                        autoStepSettings.Add(AutoStep.CycleCountText);
                        autoStepSettings.Add(AutoStep.CycleIntervalText);
                        autoStepSettings.Add(AutoStep.DwellTimeText);
                        autoStepSettings.Add(AutoStep.PointCount.ToString());
                        autoStepSettings.Add(AutoStep.Range.UnitRangDesc);
                    }
                    break;
                case 2:
                    {
                        autoStepSettings.Add(resource["LAN_Percentage"]);
                        autoStepSettings.Add(AutoStep.CycleCountText);
                        autoStepSettings.Add(AutoStep.CycleIntervalText);
                        autoStepSettings.Add(AutoStep.DwellTimeText);
                        autoStepSettings.Add(AutoStep.PercentageValueText);
                        autoStepSettings.Add(AutoStep.Range.UnitRangDesc);
                    }
                    break;
                case 3:
                    {
                        autoStepSettings.Add(resource["LAN_EngineeringUnit"]);
                        autoStepSettings.Add(AutoStep.CycleCountText);
                        autoStepSettings.Add(AutoStep.CycleIntervalText);
                        autoStepSettings.Add(AutoStep.DwellTimeText);
                        autoStepSettings.Add(AutoStep.StepValueText);
                        autoStepSettings.Add(AutoStep.Range.UnitRangDesc);
                    }
                    break;
                case 4:
                    {
                        autoStepSettings.Add(resource["LAN_Custom"]);
                        autoStepSettings.Add(AutoStep.CycleCountText);
                        autoStepSettings.Add(AutoStep.CycleIntervalText);
                        autoStepSettings.Add(AutoStep.DwellTimeText);
                        autoStepSettings.Add(AutoStep.PointList.Count.ToString());
                        autoStepSettings.Add(AutoStep.Range.UnitRangDesc);
                    }
                    break;
            }
            // Example: a round trip with Id 1, cycles "3", interval "5 s", dwell "10 s" and 4
            // points reads trip label， mode label， 3， 5 s， 10 s， 4， range， point list. The point
            // list is appended even when it is empty.
            AutoStepSettingText = string.Join("， ", autoStepSettings.ToArray()) + "， " + AutoStep.PointListText;
        }

        /// <summary>
        /// Opens the settings dialog modally and reloads afterwards whatever the outcome. Editing
        /// is allowed unless the parameter is exactly "False"; null or any other string permits it.
        /// </summary>
        private void Setting(string strIsInProgress)
        {
            
            bool isInProgress = String.Equals(strIsInProgress, "False");
            AutoStepSettingWindow settingWin = new AutoStepSettingWindow();
            (settingWin._ViewModel as AutoStepSettingViewModel).IsCanSetting = !isInProgress;
            // ShowDialog blocks until the window closes, so the reload below sees any settings
            // saved in it.
            settingWin.ShowDialog();
            GetAutoStepInfo();
            RefreshAutoStep();
        }

        /// <summary>
        /// Handles each controller report. It copies display fields into LiveData, picks icons and
        /// the value colour from the report and the current theme, updates sequence state when the
        /// report carries AutoStepInfo, and finally refreshes the extend-info list on the UI
        /// thread.
        /// </summary>
        private void ReceiveLiveData(NngClient.Model.LiveData liveData)
        {
            this.LiveData.RangeText = liveData.RangeText;
            this.LiveData.SetPoint = liveData.TargetValue;
            this.LiveData.SetPointText = liveData.TargetValueText;
            this.LiveData.UnitID = liveData.UnitID;
            this.LiveData.UnitText = liveData.UnitText;
            this.LiveData.ValueText = liveData.ValueText;
            this.LiveData.ControlStatus = liveData.ControlStatus;
            this.LiveData.IsStabled = liveData.IsStabled;
            this.LiveData.ZeroEnable = liveData.ZeroEnable;
            // A range selection mode other than Manual or Auto keeps the previous icon.
            if (liveData.RangeSelectionMode == Common.Enum.RangeSelectionMode.Manual)
            {
                this.LiveData.RangeModeIconSource = "manualRange_AutoStep_DrawingImage";
            }
            else if (liveData.RangeSelectionMode == Common.Enum.RangeSelectionMode.Auto)
            {
                this.LiveData.RangeModeIconSource = "autoRange_AutoStep_DrawingImage";
            }
            this.LiveData.AutoZeroEnable = liveData.AutoZeroEnable;

            // The icon key depends on the module type and the theme; Controlling and Unknown share
            // one key with liquid PMH boards. Types not listed, and PMH boards that are neither
            // Gas nor Liquid, keep the previous icon.
            switch (liveData.ControllerPMType)
            {
                case Common.Enum.BoardPMType.Controlling:
                case Common.Enum.BoardPMType.Unknown:
                    {
                        this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme == Common.Enum.ThemeType.Light ? "intModule_White_Range_DrawingImage" : "intModule_Black_Range_DrawingImage";
                    }
                    break;
                case Common.Enum.BoardPMType.PMH:
                    {
                        if (liveData.BoardType == Common.Enum.ControllerBoardType.Gas)
                        {
                            this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme == Common.Enum.ThemeType.Light ? "pmhModule_White_Range_DrawingImage" : "pmhModule_Black_Range_DrawingImage";
                        }
                        else if (liveData.BoardType == Common.Enum.ControllerBoardType.Liquid)
                            this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme == Common.Enum.ThemeType.Light ? "intModule_White_Range_DrawingImage" : "intModule_Black_Range_DrawingImage";
                    }
                    break;
                case Common.Enum.BoardPMType.PML:
                    {
                        this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme == Common.Enum.ThemeType.Light ? "pmlModule_White_Range_DrawingImage" : "pmlModule_Black_Range_DrawingImage";
                    }
                    break;
                case Common.Enum.BoardPMType.ExtA:
                case Common.Enum.BoardPMType.ExtB:
                    {
                        this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme == Common.Enum.ThemeType.Light ? "extModule_White_Range_DrawingImage" : "extModule_Black_Range_DrawingImage";
                    }
                    break;
                case Common.Enum.BoardPMType.ATM:
                case Common.Enum.BoardPMType.BPM:
                    {
                        this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme == Common.Enum.ThemeType.Light ? "atmModule_White_Range_DrawingImage" : "atmModule_Black_Range_DrawingImage";
                    }
                    break;
            }
            // Over-range takes precedence over stability, so a stable reading that is over range
            // still gets #FF0000.
            if (liveData.IsOverRange)
            {
                this.LiveData.ValueTextColor = "#FF0000";
            }
            else
            {
                if (liveData.IsStabled)
                {
                    this.LiveData.ValueTextColor = UserConfig.Instance.Theme == Common.Enum.ThemeType.Light ? "#009143" : "#02803C";
                }
                else
                {
                    // Unstable in-range values use #FFFFFF on the light theme and #111111
                    // otherwise.
                    this.LiveData.ValueTextColor = UserConfig.Instance.Theme == Common.Enum.ThemeType.Light ? "#FFFFFF" : "#111111";
                }
            }
            // Reports without AutoStepInfo leave the run state, counters and point texts as they
            // were.
            if (liveData.AutoStepInfo != null)
            {
                switch (liveData.AutoStepInfo.RunningState)
                {
                    // A Stopped report clears pause and direction, marks the page idle, and makes
                    // Start send a fresh start.
                    case Common.Enum.AutoStepRunningState.Stopped:
                        {
                            IsInPause = false;
                            IsInStop = true;
                            IsShowDownArrow = false;
                            CurrentCycleNum = 1;
                            CurrentPointNum = 1;
                        }
                        break;
                    case Common.Enum.AutoStepRunningState.Running:
                        {
                            IsInStop = false;
                            IsInPause = false;
                        }
                        break;
                    // Pausing sets only IsInPause; IsInStop keeps its earlier value, and Start
                    // then sends a continue request instead of a start.
                    case Common.Enum.AutoStepRunningState.Pausing:
                        {
                            IsInPause = true;
                        }
                        break;
                }
                // Counters and neighbour-point texts are taken from every report that carries
                // AutoStepInfo, whatever its state.
                CurrentPointNum = liveData.AutoStepInfo.PointIndex;
                CurrentCycleNum = liveData.AutoStepInfo.CyclesIndex;
                PointCount = liveData.AutoStepInfo.PointCount;
                CycleCount = liveData.AutoStepInfo.CyclesCount;
                CycleCountText = CycleCount == 0 ? "+∞" : CycleCount.ToString();
                IsShowDownArrow = !liveData.AutoStepInfo.IsUpProcess;
                PreviousPointText = liveData.AutoStepInfo.PreviousPoint;
                NextPointText = liveData.AutoStepInfo.NextPoint;
            }
            // Invoke runs the extend-info update synchronously on the UI thread and blocks this
            // handler until it finishes, so the bound ExtendInfoList is changed on the thread that
            // owns it.
            Application.Current.Dispatcher.Invoke(() =>
            {
                NngClientHelper.GetExtendInfoList(liveData, this.ExtendInfoList, liveData.StatisticsInfo, liveData.RealTimeInfo);
            });
        }


        /// <summary>
        /// Sends the vent request and shows an information dialog only on failure; success is
        /// silent.
        /// </summary>
        private void Vent()
        {
            bool result = IXVOTRA.NngClient.API.ControllerAPI.SetVent();
            if (!result)
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                InformationDialog info = new InformationDialog(resource["LAN_Evacuate"], CombineMultiLanguage(new List<string>() { resource["LAN_Evacuate"], resource["LAN_Failed"] }), false);
                info.ShowDialog();
            }
        }

        /// <summary>
        /// Unlike Vent, this reports both outcomes. Failure passes false as the third dialog
        /// argument; success uses the two-argument form.
        /// </summary>
        private void Zero()
        {
            LanguageResource resource = LanguageHelper.LanguageResource;
            bool result = IXVOTRA.NngClient.API.ControllerAPI.SetZero();
            if (!result)
            {
                InformationDialog info = new InformationDialog(resource["LAN_ZeroClearing"], CombineMultiLanguage(new List<string>() { resource["LAN_ZeroClearing"], resource["LAN_Failed"] }), false);
                info.ShowDialog();
            }
            else
            {
                InformationDialog info = new InformationDialog(resource["LAN_ZeroClearing"], CombineMultiLanguage(new List<string>() { resource["LAN_ZeroClearing"], resource["LAN_Successful"] }));
                info.ShowDialog();
            }
        }

        /// <summary>
        /// Chooses between resuming and starting from IsInPause, which is only as current as the
        /// last live report. The new running state shows only once a later report arrives.
        /// </summary>
        private void Start()
        {
            NngComm.BusinessModel.NngResultModel autoStepStartResult = null;
            if (IsInPause)
            {
                autoStepStartResult = APPAPI.AutoStepContinue();
            }
            else
            {
                autoStepStartResult = APPAPI.AutoStepStart();
            }
            if (autoStepStartResult == null || !autoStepStartResult.IsSuccess)
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                // A null result falls back to a generic failure text. A failed result shows the
                // message looked up from its error code.
                string message = autoStepStartResult == null
                    ? CombineMultiLanguage(new List<string>() { resource["LAN_AutoStep"], resource["LAN_Failed"] })
                    : NngMutualInfoHelper.GetSystemErrorMessage(autoStepStartResult.Code);
                ErrorInfoDialog error = new ErrorInfoDialog(resource["LAN_AutoStep"], message);
                error.ShowDialog();
            }
        }

        /// <summary>
        /// The result only decides whether a failure dialog appears; IsInPause changes when a
        /// Pausing report arrives.
        /// </summary>
        private void Pause()
        {
            bool result = false;
            result = APPAPI.AutoStepPause();
            if (!result)
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                InformationDialog info = new InformationDialog(resource["LAN_Pause"], CombineMultiLanguage(new List<string>() { resource["LAN_Execute"], resource["LAN_Failed"] }), false);
                info.ShowDialog();
            }
        }

        /// <summary>
        /// Asks for confirmation first; declining sends nothing. The page shows the stop once a
        /// Stopped report resets the counters and flags.
        /// </summary>
        private void Stop()
        {
            LanguageResource resource = LanguageHelper.LanguageResource;
            QuestionDialog questionWin = new QuestionDialog(resource["LAN_Tip"], resource["LAN_StopOrNot"]);

            if (questionWin.ShowDialog().Value)
            {
                bool result = false;
                result = APPAPI.AutoStepStop();
                if (!result)
                {
                    InformationDialog info = new InformationDialog(resource["LAN_Stop"], CombineMultiLanguage(new List<string>() { resource["LAN_Execute"], resource["LAN_Failed"] }), false);
                    info.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Sends the request and shows a generic execute-failed dialog on failure. The new point
        /// arrives through the live reports as PreviousPointText, NextPointText and
        /// CurrentPointNum.
        /// </summary>
        private void PreviousPoint()
        {
            bool reult = APPAPI.AutoStepPrevious();
            if (!reult)
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                InformationDialog info = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>() { resource["LAN_Execute"], resource["LAN_Failed"] }), false);
                info.ShowDialog();
            }
        }
        /// <summary>
        /// Same as PreviousPoint, but for the next point.
        /// </summary>
        private void NextPoint()
        {
            bool reult = APPAPI.AutoStepNext();
            if (!reult)
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                InformationDialog info = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>() { resource["LAN_Execute"], resource["LAN_Failed"] }), false);
                info.ShowDialog();
            }
        }

        /// <summary>
        /// Nothing is reloaded after the dialog closes; ExtendInfoList is refreshed by the next
        /// live report through GetExtendInfoList.
        /// </summary>
        private void EditExtendInfo()
        {
            SelectExtendInfoWindow selectExtendInfoWin = new SelectExtendInfoWindow();
            selectExtendInfoWin.ShowDialog();
        }

        /// <summary>
        /// Ignored unless the last report left the sequence stopped. The chosen unit ID is read
        /// from the dialog's SelectUnitViewModel, and only after a confirmed close.
        /// </summary>
        private void SelectUnit()
        {
            if (!IsInStop)
                return;
            SelectUnitWindow selectUnitWindow = new SelectUnitWindow();
            if (selectUnitWindow.ShowDialog().Value)
            {
                bool result = IXVOTRA.NngClient.API.Module.ModuleAPI.SetCurrentRangeUnit((selectUnitWindow.DataContext as SelectUnitViewModel).SelectUnitID);
                if (!result)
                {
                    LanguageResource resource = LanguageHelper.LanguageResource;
                    InformationDialog info = new InformationDialog(resource["LAN_Setting"], CombineMultiLanguage(new List<string>() { resource["LAN_Setting"], resource["LAN_Failed"] }), false);
                    info.ShowDialog();
                }
                else
                {
                    // After a successful unit change, auto-step mode is entered again and the
                    // settings are reloaded, because StepValueText and Range.Symbol both come from
                    // the stored unit name.
                    APPAPI.EnterAutoStep();
                    GetAutoStepInfo();
                    RefreshAutoStep();
                }
            }
        }
        #endregion

        /// <summary>
        /// Leaving while a sequence runs needs confirmation: Yes stops the sequence and tears the
        /// page down, while No keeps the page open and does nothing.
        /// </summary>
        public override void GoBack()
        {
            if(!IsInStop)
            {
                LanguageResource lan = LanguageHelper.LanguageResource;
                QuestionDialog info = new QuestionDialog(lan["LAN_Tip"],lan["LAN_StopOrNot"]);
                if (info.ShowDialog().Value)
                {
                    IXVOTRA.NngClient.API.APPAPI.AutoStepStop();
                    IXVOTRA.NngClient.API.APPAPI.ExitAutoStep();
                    // Unsubscribing before navigating stops further reports from updating this
                    // view model. Disposing the timer ends the blinking, and the callback's catch
                    // absorbs a tick that races the dispose.
                    IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    _SupplyAlarmTimer.Dispose();
                    base.GoBack();
                }
                return;
            }
            // Idle path: no stop request is needed, but the teardown is the same in the same
            // order.
            IXVOTRA.NngClient.API.APPAPI.ExitAutoStep();
            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            _SupplyAlarmTimer.Dispose();
            base.GoBack();
        }

        /// <summary>
        /// Same confirmation and teardown rules as GoBack, ending in base.GoHomepage instead.
        /// </summary>
        public override void GoHomepage()
        {
            if (!IsInStop)
            {
                LanguageResource lan = LanguageHelper.LanguageResource;
                QuestionDialog info = new QuestionDialog(lan["LAN_Tip"], lan["LAN_StopOrNot"]);
                if (info.ShowDialog().Value)
                {
                    IXVOTRA.NngClient.API.APPAPI.AutoStepStop();
                    IXVOTRA.NngClient.API.APPAPI.ExitAutoStep();
                    IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    _SupplyAlarmTimer.Dispose();
                    base.GoHomepage();
                }
                return;
            }
            IXVOTRA.NngClient.API.APPAPI.ExitAutoStep();
            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            _SupplyAlarmTimer.Dispose();
            base.GoHomepage();
        }

        /// <summary>
        /// Tears nothing down, so the page stays subscribed and the timer keeps running while the
        /// modal window is open. The settings are reloaded after it closes.
        /// </summary>
        public override void SystemSettings()
        {
            SystemSettingWindow _systemSettingWindow = new SystemSettingWindow();
            _systemSettingWindow.ShowDialog();
            // 刷新页面数据
            GetAutoStepInfo();
            RefreshAutoStep();
        }
    }
}
