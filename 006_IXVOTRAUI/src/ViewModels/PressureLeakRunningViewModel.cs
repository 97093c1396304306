/*
 * Runs a timed pressure-leak test against a controller and plots the pressure live. Controller
 * packets arrive through ReceiveLiveData, which updates the display fields and keeps the latest
 * reading in _LiveDataValue. A one-second timer samples that reading in Timer_Elapsed, adds it to
 * the chart and moves RunningState through Prepare, Waiting, Testing and Complete. StopTest halts
 * the timer and vents but leaves RunningState as it was, and SaveData relies on that state to
 * decide whether a result exists. Per-second test points are buffered and written to the database
 * in batches, and a finished test opens a result window whose answer closes this view or lets it
 * run again.
 */
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter.Data.DB;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Timers;
using System.Windows;
using Axis = LiveChartsCore.SkiaSharpView.Axis;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// SetProperty, GoBack, OnLoaded, RefreshThemeAction, RaiseCloseRequest and
    /// CombineMultiLanguage are not declared here and are used as inherited from
    /// WindowViewModelBase.
    /// </summary>
    public class PressureLeakRunningViewModel : WindowViewModelBase
    {
        /// <summary>
        /// The same step sets the timer period, each countdown decrement and the chart's X spacing,
        /// so the countdowns follow the number of ticks, not the wall clock.
        /// </summary>
        private const double TIMER_INTERVAL_SECONDS = 1;
        private readonly TimeSpan _TimerInterval = TimeSpan.FromSeconds(TIMER_INTERVAL_SECONDS);

        # region 参数
        /// <summary>
        /// Created once in InitTimer and reused for every run. StartTest starts it and StopTest
        /// stops it. Its Elapsed event is raised off the UI thread, so Timer_Elapsed hands its work
        /// to the dispatcher.
        /// </summary>
        private System.Timers.Timer _Timer;
        /// <summary>
        /// 等待时间倒计时
        /// </summary>
        private TimeSpan _WaitTimeSpan;
        /// <summary>
        /// 测试时间倒计时
        /// </summary>
        private TimeSpan _TestTimeSpan;
        /// <summary>
        /// 每秒的保压压力值
        /// </summary>
        private List<DBPressureLeakTestPointData> _TestTimeDatas = new List<DBPressureLeakTestPointData>();

        /// <summary>
        /// Set only while GoBack is showing the confirmation, so that StopTest can close it if the
        /// test ends while the user is still deciding; it is cleared as soon as ShowDialog returns.
        /// </summary>
        private Framework.QuestionDialog _GoBackQuestionDialog;
        #endregion

        #region 构造
        public PressureLeakRunningViewModel(PressureLeakTestInfo testInfo)
        {
            TestInfo = testInfo;

            ZeroCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(Zero);
            StartCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(Start);
            StopCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(Stop);
            ShowDataCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ShowData);
            ShowChartCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(ShowChart);

            // InitChart must create the axes and frame before its own ResetChart and RefreshTheme
            // calls use them. InitTable and InitProgress read TestInfo.TestData and
            // TestInfo.RunInfo, so a testInfo without them throws here.
            InitChart();
            InitTable();
            InitProgress();
            InitTimer();

            // RefreshTheme has already run once inside InitChart; exposing it through
            // RefreshThemeAction lets it be invoked again without rebuilding the chart.
            RefreshThemeAction = RefreshTheme;
        }
        #endregion

        #region 绑定

        public System.Windows.Input.ICommand ZeroCommand { get; private set; }

        public System.Windows.Input.ICommand StartCommand { get; private set; }

        public System.Windows.Input.ICommand StopCommand { get; private set; }

        public System.Windows.Input.ICommand ShowDataCommand { get; private set; }

        public System.Windows.Input.ICommand ShowChartCommand { get; private set; }

        #endregion

        #region 属性
        public PressureLeakTestInfo TestInfo { get; set; }
        private PressureLeakTestRunningState _RunningState = PressureLeakTestRunningState.Stop;
        /// <summary>
        /// Stop on a new run, Prepare after SetTarget is sent, Waiting during the wait countdown,
        /// Testing during the test countdown, Complete after a normal finish. StopTest never
        /// changes this value.
        /// </summary>
        public PressureLeakTestRunningState RunningState
        {
            get => _RunningState;
            set => SetProperty(ref _RunningState, value);
        }
        private bool _IsRunning = false;
        /// <summary>
        /// True from StartTest until StopTest. GoBack asks for confirmation while it is true, and
        /// ReceiveLiveData skips its decimal handling while it is false.
        /// </summary>
        public bool IsRunning
        {
            get => _IsRunning;
            set => SetProperty(ref _IsRunning, value);
        }

        public bool _IsShowData = false;
        public bool IsShowData
        {
            get => _IsShowData;
            set => SetProperty(ref _IsShowData, value);
        }

        /// <summary>
        /// ReceiveLiveData updates this object's fields in place instead of replacing it, and
        /// Timer_Elapsed reads its IsStabled flag to leave Prepare.
        /// </summary>
        public LiveData _LiveData = new LiveData();
        public LiveData LiveData
        {
            get => _LiveData;
            set => SetProperty(ref _LiveData, value);
        }

        public double _WaitTimeProgress = 0;
        public double WaitTimeProgress
        {
            get => _WaitTimeProgress;
            set => SetProperty(ref _WaitTimeProgress, value);
        }

        public string _WaitTimeCountDownStr = "";
        public string WaitTimeCountDownStr
        {
            get => _WaitTimeCountDownStr;
            set => SetProperty(ref _WaitTimeCountDownStr, value);
        }

        public double _TestTimeProgress = 0;
        public double TestTimeProgress
        {
            get => _TestTimeProgress;
            set => SetProperty(ref _TestTimeProgress, value);
        }

        public string _TestTimeCountDownStr = "";
        public string TestTimeCountDownStr
        {
            get => _TestTimeCountDownStr;
            set => SetProperty(ref _TestTimeCountDownStr, value);
        }

        /// <summary>
        /// Must be assigned before a test reaches SaveData, which calls GetChartImage on it to
        /// capture the chart.
        /// </summary>
        public PressureLeakRunningWindow RunningWindow { get; set; }

        public ObservableCollection<ISeries> Series { get; set; }
        public Axis[] XAxes { get; set; }
        public Axis[] YAxes { get; set; }

        public DrawMarginFrame Frame { get; set; }
        public LiveChartsCore.Measure.Margin DrawMargin { get; set; }

        #endregion

        #region 图表相关及参数
        /// <summary>
        /// Backing values for the three series. Each split-line collection holds either no points
        /// or two points with the same X, which draw a vertical line where a phase began.
        /// </summary>
        readonly ObservableCollection<TimeSpanPoint> _LiveDataValues = new ObservableCollection<TimeSpanPoint>();
        readonly ObservableCollection<TimeSpanPoint> _WaitTimeSplitLineValues = new ObservableCollection<TimeSpanPoint>();
        readonly ObservableCollection<TimeSpanPoint> _TestTimeSplitLineValues = new ObservableCollection<TimeSpanPoint>();
        /// <summary>
        /// X轴上限, 单位：分钟
        /// </summary>
        private const double _XAxesMaxLimit_Minutes_Default = 0.5;
        /// <summary>
        /// Doubled together with _XAxesMinStep_Minutes each time the chart time passes it. It only
        /// acts as that threshold, because the X axis never gets a MaxLimit and receives only the
        /// step.
        /// </summary>
        private double _XAxesMaxLimit_Minutes = _XAxesMaxLimit_Minutes_Default;
        /// <summary>
        /// X轴单刻度, 单位：分钟
        /// </summary>
        private const double _XAxesMinStep_Minutes_Default = 0.1;
        /// <summary>
        /// The default 0.1 is also the margin factor that SetYAxesLimit applies to the Y range.
        /// </summary>
        private double _XAxesMinStep_Minutes = _XAxesMinStep_Minutes_Default;
        /// <summary>
        /// Y轴下限值
        /// </summary>
        private double? _YAxesMinLimit = null;
        /// <summary>
        /// Y轴上限值
        /// </summary>
        private double? _YAxesMaxLimit = null;

        /// <summary>
        /// Both frame paints have alpha 0, so the draw-margin border is transparent in either
        /// theme.
        /// </summary>
        private SolidColorPaint _FrameStroke_Light = new SolidColorPaint { Color = SkiaSharp.SKColors.Green.WithAlpha(0), StrokeThickness = 2 };
        private SolidColorPaint _FrameStroke_Dark = new SolidColorPaint { Color = SkiaSharp.SKColors.Goldenrod.WithAlpha(0), StrokeThickness = 2 };
        private SolidColorPaint _SeparatorsPaint_Light = new SolidColorPaint { Color = SkiaSharp.SKColors.SlateGray, StrokeThickness = 2 };
        private SolidColorPaint _SeparatorsPaint_Dark = new SolidColorPaint { Color = SkiaSharp.SKColors.Gray, StrokeThickness = 2 };
        private SolidColorPaint _LabelPaint_Light = new SolidColorPaint { Color = SkiaSharp.SKColors.Black, StrokeThickness = 2 };
        private SolidColorPaint _LabelPaint_Dark = new SolidColorPaint { Color = SkiaSharp.SKColors.White, StrokeThickness = 2 };
        private SolidColorPaint _LineStroke = new SolidColorPaint { Color = SkiaSharp.SKColors.DodgerBlue, StrokeThickness = 2 };
        /// <summary>
        /// Split lines use the same colour as the data line and differ only in being vertical.
        /// </summary>
        private SolidColorPaint _SplitLineStroke = new SolidColorPaint { Color = SkiaSharp.SKColors.DodgerBlue, StrokeThickness = 2 };

        /// <summary>
        /// 当前图表数据展示时间轴
        /// </summary>
        private TimeSpan _ChartTimeSpan;

        /// <summary>
        /// Latest reading from ReceiveLiveData, sampled once per tick by Timer_Elapsed. ResetChart
        /// sets it back to NaN, and it stays NaN until the next packet arrives.
        /// </summary>
        private double _LiveDataValue = double.NaN;
        /// <summary>
        /// Smallest and largest values sampled in this run. The max stays null until a second,
        /// different value arrives, and until then the Y axis has no fixed limits.
        /// </summary>
        private double? _LiveDataValueMin = null;
        private double? _LiveDataValueMax = null;
        #endregion

        #region Override

        /// <summary>
        /// A confirmed exit stops the test and goes back without calling SaveTestTimeDatas or
        /// SaveData. Without a running test it only unsubscribes from live data before going back.
        /// </summary>
        public override void GoBack()
        {
            if (IsRunning == true)
            {
                var lanRes = Configuration.LanguageHelper.LanguageResource;
                _GoBackQuestionDialog = new Framework.QuestionDialog(lanRes["LAN_Tip"], lanRes["LAN_DiagnoseReturnTip"], "", "");
                var result = _GoBackQuestionDialog.ShowDialog();
                _GoBackQuestionDialog = null;
                // A dialog result of false or null leaves the test running and the view open.
                if(result.HasValue == true && result.Value == true)
                {
                    StopTest();
                    RegisterEvents(false);
                    base.GoBack();
                }
            }
            else
            {
                RegisterEvents(false);
                base.GoBack();
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Sends SetZero to the controller and reports the outcome in a dialog; the dialog's last
        /// argument is true only on success. The call waits until the dialog closes.
        /// </summary>
        private void Zero()
        {
            var lanRes = Configuration.LanguageHelper.LanguageResource;
            var ok = IXVOTRA.NngClient.API.ControllerAPI.SetZero();
            if (ok == false)
            {
                new Framework.InformationDialog(lanRes["LAN_ZeroClearing"], CombineMultiLanguage(new List<string> { lanRes["LAN_ZeroClearing"], lanRes["LAN_Failed"] }), false).ShowDialog();
            }
            else
            {
                new Framework.InformationDialog(lanRes["LAN_ZeroClearing"], CombineMultiLanguage(new List<string> { lanRes["LAN_ZeroClearing"], lanRes["LAN_Successful"] }), true).ShowDialog();
            }
        }

        private void Start()
        {
            StartTest();
        }

        /// <summary>
        /// StopTest leaves RunningState unchanged, so a stop during Testing still reaches the
        /// result window in SaveData. A stop during Prepare or Waiting finds the point buffer
        /// empty, because StartTest clears it and StartTestTime first fills it, and SaveData
        /// returns at once.
        /// </summary>
        private void Stop()
        {
            StopTest();
            SaveTestTimeDatas();
            SaveData();
        }

        private void ShowData()
        {
            IsShowData = true;
        }
        private void ShowChart()
        {
            IsShowData = false;
        }
        #endregion

        #region Init

        /// <summary>
        /// Runs Init each time the view loads, which subscribes to live data again.
        /// </summary>
        public override void OnLoaded()
        {
            Init();
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitParameter()
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Applies the run's unit and pressure type to the module and controller before
            // subscribing, so incoming readings come in that configuration.
            ModuleAPI.SetCurrentRangeUnit(TestInfo.RunInfo.UnitId);
            ControllerAPI.SetPressureType(TestInfo.RunInfo.PType);
            InitParameter();
            RegisterEvents(true);
        }

        /// <summary>
        /// 运行时，监听控制器数据
        /// </summary>
        /// <param name="value"></param>
        private void RegisterEvents(bool value)
        {
            // Subscribed by Init and when the result window closes without saving; unsubscribed by
            // GoBack and at the start of SaveData.
            if (value == true)
            {
                // 避免重复添加
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                ControllerAPI.LiveDataReceived += ReceiveLiveData;
            }
            else
            {
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            }
        }

        /// <summary>
        /// 初始化图表
        /// </summary>
        private void InitChart()
        {
            // Series order is fixed: index 0 is the pressure trace, 1 the wait-phase split line
            // and 2 the test-phase split line.
            Series = new ObservableCollection<ISeries>
            {
                new LineSeries<TimeSpanPoint>
                {
                    Values = _LiveDataValues,
                    Fill = null,
                    Stroke = _LineStroke,
                    GeometryFill = null,
                    GeometryStroke = null,
                    LineSmoothness = 0,
                    IsHoverable = false,
                },
                new LineSeries<TimeSpanPoint>
                {
                    Values = _WaitTimeSplitLineValues,
                    Fill = null,
                    Stroke = _SplitLineStroke,
                    GeometryFill = null,
                    GeometryStroke = null,
                    LineSmoothness = 0,
                    IsHoverable = false,
                },
                new LineSeries<TimeSpanPoint>
                {
                    Values = _TestTimeSplitLineValues,
                    Fill = null,
                    Stroke = _SplitLineStroke,
                    GeometryFill = null,
                    GeometryStroke = null,
                    LineSmoothness = 0,
                    IsHoverable = false,
                },
            };

            XAxes = new Axis[]
            {
                new Axis
                {
                    // X values are TimeSpan ticks, so 60,000,000 is labelled 00:00:06.
                    Labeler = (value) => new TimeSpan((long)value).ToString(),
                    TextSize = 26,
                    MinLimit = TimeSpan.FromMinutes(0).Ticks,
                },
            };

            YAxes = new Axis[]
            {
                new Axis
                {
                    TextSize = 26,
                }
            };

            Frame = new DrawMarginFrame();

            // ResetChart writes to XAxes[0] and YAxes[0], so it must come after both arrays are
            // assigned.
            ResetChart();

            RefreshTheme();
        }

        /// <summary>
        /// 重置图表
        /// </summary>
        private void ResetChart()
        {
            // Chart time restarts at zero, all points are removed, the X step returns to 0.1
            // minute (6 s) and the Y limits become null so the axis scales itself.
            _ChartTimeSpan = new TimeSpan();

            _LiveDataValue = double.NaN;
            _LiveDataValueMin = null;
            _LiveDataValueMax = null;

            _LiveDataValues.Clear();
            _WaitTimeSplitLineValues.Clear();
            _TestTimeSplitLineValues.Clear();

            _XAxesMaxLimit_Minutes = _XAxesMaxLimit_Minutes_Default;
            _XAxesMinStep_Minutes = _XAxesMinStep_Minutes_Default;

            SetChartXAxes();

            _YAxesMinLimit = null;
            _YAxesMaxLimit = null;

            SetChartYAxes();
        }

        /// <summary>
        /// 设置Y轴上下限
        /// </summary>
        private void SetYAxesLimit()
        {
            // Needs both extremes; until two different samples have arrived the axis keeps no
            // fixed limits.
            if (_LiveDataValueMin.HasValue == false || _LiveDataValueMax.HasValue == false)
            {
                return;
            }

            // 取10%作为上下限余量
            var step = Math.Abs(_LiveDataValueMax.Value - _LiveDataValueMin.Value) * _XAxesMinStep_Minutes_Default;
            // The margin is the range times 0.1; for example min 100 and max 110 give a margin of
            // 1 and limits 99 to 111.
            _YAxesMinLimit = _LiveDataValueMin.Value - step;
            _YAxesMaxLimit = _LiveDataValueMax.Value + step;
            SetChartYAxes();

            // 阶段开始时间线，随着Y轴上下限而变化
            if (_WaitTimeSplitLineValues.Count > 1)
            {
                // Stretches the existing split lines to the new limits so they keep spanning the
                // full plot height.
                _WaitTimeSplitLineValues[0].Value = _YAxesMinLimit;
                _WaitTimeSplitLineValues[1].Value = _YAxesMaxLimit;
            }
            if (_TestTimeSplitLineValues.Count > 1)
            {
                _TestTimeSplitLineValues[0].Value = _YAxesMinLimit;
                _TestTimeSplitLineValues[1].Value = _YAxesMaxLimit;
            }
        }

        private void SetChartXAxes()
        {
            // 0.1 minute is 6 s; each doubling in Timer_Elapsed makes it 12 s, 24 s and so on.
            XAxes[0].MinStep = TimeSpan.FromMinutes(_XAxesMinStep_Minutes).Ticks;
        }

        private void SetChartYAxes()
        {
            // Null limits leave the axis to scale itself to the data.
            YAxes[0].MinLimit = _YAxesMinLimit;
            YAxes[0].MaxLimit = _YAxesMaxLimit;
        }

        private void InitTable()
        {
            ResetTable();
        }

        private void ResetTable()
        {
            TestInfo.TestData.Reset();
        }

        private void InitProgress()
        {
            ResetProgress();
        }

        private void ResetProgress()
        {
            // The countdowns work on copies, so RunInfo keeps the full spans used as progress
            // denominators; the strings show as, for example, 00:05:00.
            _WaitTimeSpan = TestInfo.RunInfo.WaitTimeSpan;
            _TestTimeSpan = TestInfo.RunInfo.TestTimeSpan;
            WaitTimeProgress = 0;
            WaitTimeCountDownStr = _WaitTimeSpan.ToString();
            TestTimeProgress = 0;
            TestTimeCountDownStr = _TestTimeSpan.ToString();
        }

        private void InitTimer()
        {
            // Fires every 1000 ms and, with AutoReset, keeps firing until StopTest stops it.
            _Timer = new System.Timers.Timer(TimeSpan.FromSeconds(TIMER_INTERVAL_SECONDS).TotalMilliseconds);
            _Timer.AutoReset = true;
            _Timer.Elapsed += Timer_Elapsed;
        }
        #endregion

        #region Theme
        private void RefreshTheme()
        {
            // Any theme other than Dark uses the light paints.
            if (Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark)
            {
                Frame.Stroke = _FrameStroke_Dark;
                XAxes[0].SeparatorsPaint = _SeparatorsPaint_Dark;
                YAxes[0].SeparatorsPaint = _SeparatorsPaint_Dark;
                XAxes[0].LabelsPaint = _LabelPaint_Dark;
                YAxes[0].LabelsPaint = _LabelPaint_Dark;
            }
            else
            {
                Frame.Stroke = _FrameStroke_Light;
                XAxes[0].SeparatorsPaint = _SeparatorsPaint_Light;
                YAxes[0].SeparatorsPaint = _SeparatorsPaint_Light;
                XAxes[0].LabelsPaint = _LabelPaint_Light;
                YAxes[0].LabelsPaint = _LabelPaint_Light;
            }
        }
        #endregion

        #region 压力设置

        private void StartTest()
        {
            IsRunning = true;
            // Holding Stop here makes any tick between _Timer.Start and StartRunning return early,
            // so no sample is taken before the chart and table are reset.
            RunningState = PressureLeakTestRunningState.Stop;
            ResetChart();
            ResetTable();
            ResetProgress();
            _TestTimeDatas.Clear();
            // The timer starts before SetTarget is sent, so sampling covers the approach to the
            // target pressure.
            _Timer.Start();

            StartRunning();
        }

        private void StopTest()
        {
            // Order matters: switch to measure, stop sampling, clear IsRunning, vent, then close
            // any open exit confirmation.
            StopRunning();
            _Timer.Stop();
            IsRunning = false;
            IXVOTRA.NngClient.API.ControllerAPI.SetVent();
            CloseGoBackQuestionDialog();
        }

        private void StartRunning()
        {
            // The controller is driven to the test pressure in the run's unit. Prepare ends on the
            // first tick where the latest packet reports a stable value.
            IXVOTRA.NngClient.API.ControllerAPI.SetTarget(TestInfo.RunInfo.GetTestPressureValue(), TestInfo.RunInfo.UnitId, false);
            RunningState = PressureLeakTestRunningState.Prepare;
        }

        private void StartWaitTime()
        {
            // Switches the controller to measuring at the start of the wait phase.
            IXVOTRA.NngClient.API.ControllerAPI.SetMeasure();
            RunningState = PressureLeakTestRunningState.Waiting;
        }

        private void StartTestTime(double liveDataValue)
        {
            // Records this tick's sample as the start pressure with the current UTC time. The
            // point table is created or emptied, and the start pressure becomes the first buffered
            // point.
            TestInfo.TestData.InitPressure(liveDataValue, DateTime.UtcNow);
            DBPressureLeakTestPointData.CreatOrClearTable();
            _TestTimeDatas.Add(new DBPressureLeakTestPointData(liveDataValue));
            RunningState = PressureLeakTestRunningState.Testing;
        }

        private void StopRunning()
        {
            IXVOTRA.NngClient.API.ControllerAPI.SetMeasure();
        }
        #endregion

        #region Timer

        /// <summary>
        /// The state check runs on the timer thread. Dispatcher.Invoke blocks that thread until the
        /// UI-thread work finishes, so ticks for one timer run do not overlap their chart updates.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if(RunningState == PressureLeakTestRunningState.Stop ||
                RunningState == PressureLeakTestRunningState.Complete)
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Copied once so that every step of this tick uses the same sample.
                double tempLiveDataValue = _LiveDataValue;

                // With the defaults, once chart time reaches 31 s (over 0.5 minute) the threshold
                // becomes 1 minute and the step 12 s; at 61 s they become 2 minutes and 24 s.
                if (_ChartTimeSpan.TotalMinutes > _XAxesMaxLimit_Minutes)
                {
                    _XAxesMaxLimit_Minutes *= 2;
                    _XAxesMinStep_Minutes *= 2;
                    SetChartXAxes();
                }

                // The first sample sets only the min. A later larger sample becomes the max, and a
                // smaller one swaps places with the min; an equal sample changes nothing. After
                // both exist, the limits are recomputed only when a new extreme passes the current
                // axis limit. With limits 99 to 111, a max of 110.5 is stored but leaves the axis
                // alone, while 112 gives range 12, margin 1.2 and limits 98.8 to 113.2.
                if(_LiveDataValueMin.HasValue == false)
                {
                    _LiveDataValueMin = tempLiveDataValue;
                }
                else if(_LiveDataValueMax.HasValue == false)
                {
                    if(tempLiveDataValue > _LiveDataValueMin.Value)
                    {
                        _LiveDataValueMax = tempLiveDataValue;
                        SetYAxesLimit();
                    }
                    else if(tempLiveDataValue < _LiveDataValueMin.Value)
                    {
                        _LiveDataValueMax = _LiveDataValueMin.Value;
                        _LiveDataValueMin = tempLiveDataValue;
                        SetYAxesLimit();
                    }
                }
                else
                {
                    if(tempLiveDataValue > _LiveDataValueMax.Value)
                    {
                        _LiveDataValueMax = tempLiveDataValue;
                        if (_LiveDataValueMax > _YAxesMaxLimit)
                        {
                            SetYAxesLimit();
                        }
                    }
                    else if (tempLiveDataValue < _LiveDataValueMin.Value)
                    {
                        _LiveDataValueMin = tempLiveDataValue;
                        if (_LiveDataValueMin < _YAxesMinLimit)
                        {
                            SetYAxesLimit();
                        }
                    }
                }

                // Added before the phase logic, so a sample that triggers a phase change sits at
                // the same X as the new split line.
                _LiveDataValues.Add(new TimeSpanPoint(_ChartTimeSpan, tempLiveDataValue));

                if (RunningState == PressureLeakTestRunningState.Prepare)
                {
                    if (LiveData.IsStabled == true)
                    {
                        // The split line takes the current Y limits; SetYAxesLimit moves it
                        // whenever they change later.
                        _WaitTimeSplitLineValues.Add(new TimeSpanPoint(_ChartTimeSpan, _YAxesMinLimit));
                        _WaitTimeSplitLineValues.Add(new TimeSpanPoint(_ChartTimeSpan, _YAxesMaxLimit));
                        StartWaitTime();
                    }
                }
                else if (RunningState == PressureLeakTestRunningState.Waiting)
                {
                    var waitTimeProgress = 0.0;
                    // For example, with a 10 s wait, three ticks leave 7 s and a progress of (10 -
                    // 7) / 10 = 0.3. A zero wait reports 1 and starts the test on the first
                    // Waiting tick.
                    if (TestInfo.RunInfo.WaitTimeSpan.TotalSeconds > 0)
                    {
                        _WaitTimeSpan = _WaitTimeSpan.Subtract(_TimerInterval);
                        waitTimeProgress = (TestInfo.RunInfo.WaitTimeSpan - _WaitTimeSpan).TotalMilliseconds / TestInfo.RunInfo.WaitTimeSpan.TotalMilliseconds;
                    }
                    else
                    {
                        waitTimeProgress = 1;
                    }
                    WaitTimeProgress = waitTimeProgress;
                    WaitTimeCountDownStr = _WaitTimeSpan.ToString();
                    if (_WaitTimeSpan.TotalSeconds <= 0)
                    {
                        _TestTimeSplitLineValues.Add(new TimeSpanPoint(_ChartTimeSpan, _YAxesMinLimit));
                        _TestTimeSplitLineValues.Add(new TimeSpanPoint(_ChartTimeSpan, _YAxesMaxLimit));
                        // This tick's sample becomes the start pressure.
                        StartTestTime(tempLiveDataValue);
                    }
                }
                else if (RunningState == PressureLeakTestRunningState.Testing)
                {
                    // For example, with a 60 s test, fifteen ticks leave 45 s and a progress of
                    // 0.25.
                    _TestTimeSpan = _TestTimeSpan.Subtract(_TimerInterval);
                    var testTimeProgress = (TestInfo.RunInfo.TestTimeSpan - _TestTimeSpan).TotalMilliseconds / TestInfo.RunInfo.TestTimeSpan.TotalMilliseconds;
                    TestTimeProgress = testTimeProgress;
                    TestTimeCountDownStr = _TestTimeSpan.ToString();
                    // The end time moves forward one interval from its previous value instead of
                    // reading the clock, so it grows by exactly one second per tick.
                    var endPressureDateTime = TestInfo.TestData.EndPressure.DateTime.Add(_TimerInterval);
                    TestInfo.TestData.SetEndPressure(tempLiveDataValue, endPressureDateTime);
                    TestInfo.TestData.CalculateData(TestInfo.RunInfo);

                    // One point per Testing tick, after the start point that StartTestTime added.
                    _TestTimeDatas.Add(new DBPressureLeakTestPointData(tempLiveDataValue));
                    if (_TestTimeSpan.TotalSeconds <= 0)
                    {
                        // The state is set to Complete after StopTest and before SaveData, which
                        // is what lets SaveData open the result window.
                        StopTest();
                        SaveTestTimeDatas();
                        RunningState = PressureLeakTestRunningState.Complete;
                        SaveData();
                    }
                    // 每3600条数据保存一次
                    else if(_TestTimeDatas.Count >= 3600)
                    {
                        // At one point per second this writes about an hour of data at a time and
                        // empties the buffer.
                        SaveTestTimeDatas();
                    }
                }

                // Advanced after all uses, so a run's first sample sits at X = 0.
                _ChartTimeSpan = _ChartTimeSpan.Add(_TimerInterval);
            });
        }

        #endregion
        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke, the same thread as the timer's work, so
        /// _LiveDataValue is written and read there. The display fields update even when no test is
        /// running.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                LiveData.RangeText = liveData.RangeText;
                LiveData.ValueText = liveData.ValueText;
                _LiveDataValue = liveData.Value;
                LiveData.IsStabled = liveData.IsStabled;
                // 获取传感器图标
                if (liveData.RangeSelectionMode == RangeSelectionMode.Manual)
                {
                    // Range selection modes other than Manual and Auto leave the current icon
                    // unchanged.
                    LiveData.RangeModeIconSource = "manualRange_AutoStep_DrawingImage";
                }
                else if (liveData.RangeSelectionMode == RangeSelectionMode.Auto)
                {
                    LiveData.RangeModeIconSource = "autoRange_AutoStep_DrawingImage";
                }

                // DPI 量程模块
                switch (liveData.ControllerPMType)
                {
                    // Black icons are used for every theme except Dark, white ones for Dark.
                    // Module types not listed leave the icon unchanged.
                    case BoardPMType.Unknown:
                    case BoardPMType.Controlling:
                        {
                            LiveData.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ?
                                "intModule_Black_Range_DrawingImage" :
                                "intModule_White_Range_DrawingImage";
                        }
                        break;
                    case BoardPMType.PMH:
                        {
                            // A PMH module uses its own icon for gas boards and the
                            // internal-module icon for liquid boards; other board types leave it
                            // unchanged.
                            if (liveData.BoardType == ControllerBoardType.Gas)
                            {
                                LiveData.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ?
                                    "pmhModule_Black_Range_DrawingImage" :
                                    "pmhModule_White_Range_DrawingImage";
                            }
                            else if (liveData.BoardType == ControllerBoardType.Liquid)
                            {
                                LiveData.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ?
                                    "intModule_Black_Range_DrawingImage" :
                                    "intModule_White_Range_DrawingImage";
                            }
                        }
                        break;
                    case BoardPMType.PML:
                        LiveData.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ?
                            "pmlModule_Black_Range_DrawingImage" :
                            "pmlModule_White_Range_DrawingImage";
                        break;
                    case BoardPMType.ExtA:
                    case BoardPMType.ExtB:
                        LiveData.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ?
                            "extModule_Black_Range_DrawingImage" :
                            "extModule_White_Range_DrawingImage";
                        break;
                    case BoardPMType.ATM:
                    case BoardPMType.BPM:
                        LiveData.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ?
                            "atmModule_Black_Range_DrawingImage" :
                            "atmModule_White_Range_DrawingImage";
                        break;
                }


                // 运行状态
                if (IsRunning == false) return;

                // Precision only increases, and only during Testing. For example, data at 2
                // decimals and a packet at 3 switch the table to 3, reformat it and recalculate.
                if (liveData.Decimals > TestInfo.TestData.Decimals)
                {
                    var testInfo = TestInfo.TestData;
                    if (RunningState == PressureLeakTestRunningState.Testing)
                    {
                        testInfo.Decimals = liveData.Decimals;
                        testInfo.Format();
                        TestInfo.TestData.CalculateData(TestInfo.RunInfo);
                    }
                }
            });
        }

        private void SaveTestTimeDatas()
        {
            // An empty buffer makes no database call. Clearing after the insert means the next
            // flush writes only newer points.
            if(_TestTimeDatas.Count > 0)
            {
                DBPressureLeakTestPointData.Insert(_TestTimeDatas);
                _TestTimeDatas.Clear();
            }
        }

        private void SaveData()
        {
            // Only states other than these three continue, such as Testing after a manual stop or
            // Complete after a normal finish.
            if (RunningState == PressureLeakTestRunningState.Stop || 
                RunningState == PressureLeakTestRunningState.Prepare ||
                RunningState == PressureLeakTestRunningState.Waiting)
            {
                return;
            }

            // Live data stays off while the result window is open and is turned back on only if
            // that window closes with true without saving.
            RegisterEvents(false);
            // hack：因为图表当前存在异步绘制，后期绘制像素值不为空时需要缓冲
            System.Threading.Tasks.Task.Run(() =>
            {
                // The pause and the later BeginInvoke run the capture on the UI thread after the
                // current dispatcher work has finished.
                Thread.Sleep(100);
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    // Results are calculated before the chart image is taken, and both go into
                    // TestInfo for the result window.
                    TestInfo.CalculateResultData();
                    TestInfo.TestData.ChartImage = RunningWindow.GetChartImage();
                    PressureLeakResultInfoViewModel viewModel = new PressureLeakResultInfoViewModel(TestInfo);
                    PressureLeakResultInfoWindow window = new PressureLeakResultInfoWindow(viewModel);
                    var result = window.ShowDialog();
                    // True and saved closes this view with true. True and unsaved clears the
                    // result and resumes live data for another run. False or null closes it with
                    // false.
                    if (result != null && result == true)
                    {
                        if (viewModel.IsSaved == true)
                        {
                            RaiseCloseRequest(true);
                        }
                        else
                        {
                            TestInfo.ResultData = new PressureLeakResultData();
                            RegisterEvents(true);
                        }
                    }
                    else
                    {
                        RaiseCloseRequest(false);
                    }
                });
            });
        }

        private void CloseGoBackQuestionDialog()
        {
            if(_GoBackQuestionDialog != null)
            {
                // Closing the dialog ends the pending ShowDialog call in GoBack.
                _GoBackQuestionDialog.Close();
            }
        }
    }
}
