/*
 * Runs a multi-cycle pressure switch test and shows it live as a chart and a table. Start vents
 * the controller to the lower control limit. Once readings settle there, the board test runs
 * between the lower and upper limits, and each switching action reported in live data is plotted
 * and written into the current cycle's row. A cycle ends when the last three action values on the
 * configured side agree within a fifth of the accuracy value; then the next cycle vents again or,
 * after the last cycle, the results are shown. Timeouts, cycle control and display updates all run
 * in the LiveDataReceived handler on the UI thread, which shares the board state, run count and
 * per-run value lists.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Extensions;
using LiveChartsCore.SkiaSharpView.Painting;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Obdalio.Business;
using Obdalio.Core;
using Obdalio.Core.Switch;
using Obdalio.DotNetEx;
using IXVOTRA.NngComm.BusinessModel.Controller;

namespace IXVOTRA.UI.ViewModels;

public class PressureSwitchRunningViewModel : WindowViewModelBase
{
	/// <summary>
	/// Control limits in the test's unit, narrowed to the controller's own limits by InitParameter;
	/// the _kPa copies of the same limits are what the board test is started and stopped with.
	/// </summary>
	private double _ControlLower;

	private double _ControlUpper;

	private double _ControlLower_kPa;

	private double _ControlUpper_kPa;

	/// <summary>
	/// Largest difference allowed between successive action values in FitCondition: one fifth of
	/// the accuracy value over the test range.
	/// </summary>
	private double _CondicationValue;

	private int _TotalTestTimeLimit_Minute = 15;

	private TimeSpan _ActionTimeOffset = TimeSpan.FromSeconds(10.0);

	/// <summary>
	/// One-based number of the current cycle, incremented by Start_Board; SetpointDatas[_RunCount -
	/// 1] is the row the current run writes into.
	/// </summary>
	private int _RunCount;

	private Stopwatch _Stopwatch = new Stopwatch();

	/// <summary>
	/// Vent while the controller is driven to the lower limit, Running while the board test runs,
	/// Stop after Stop_Board; ReceiveLiveData branches on it.
	/// </summary>
	private SWTestBoardState _BoardState;

	/// <summary>
	/// All action values seen in the current run, one list per side; Start_Board clears them and
	/// FitCondition checks their last three.
	/// </summary>
	private List<double> _EachHighValues;

	private List<double> _EachLowValues;

	/// <summary>
	/// Last switching side reported by the board, where a change marks a new action. Start_Board
	/// sets it to LowSide, so a first LowSide report after a start is not taken as an action.
	/// </summary>
	private SwitchingValueType _SwitchingValueType;

	/// <summary>
	/// Samples seen near the lower limit while venting; the sixth starts the board.
	/// </summary>
	private int _AroundLowerCount;

	/// <summary>
	/// Consecutive out-of-range samples while running; the sixth ends the test.
	/// </summary>
	private int _OverRangeCount;

	private QuestionDialog _GoBackQuestionDialog;

	private const double _XAxesMaxLimit_Minutes_Default = 0.5;

	private double _XAxesMaxLimit_Minutes = 0.5;

	private const double _XAxesMinStep_Minutes_Default = 0.1;

	private double _XAxesMinStep_Minutes = 0.1;

	/// <summary>
	/// True until the first action of a started test has placed the Y axis around it.
	/// </summary>
	private bool _IsChartFirstActionPoint;

	private double _YAxesMinLimit;

	private double _YAxesMaxLimit;

	private SolidColorPaint _FrameStroke_Light;

	private SolidColorPaint _FrameStroke_Dark;

	private SolidColorPaint _SeparatorsPaint_Light;

	private SolidColorPaint _SeparatorsPaint_Dark;

	private SolidColorPaint _LabelPaint_Light;

	private SolidColorPaint _LabelPaint_Dark;

	private SolidColorPaint _LineStroke;

	/// <summary>
	/// Live pressure line, high-side action points and low-side action points, bound to the three
	/// series built in InitChart.
	/// </summary>
	private readonly ObservableCollection<TimeSpanPoint> _LiveDataValues = new ObservableCollection<TimeSpanPoint>();

	private readonly ObservableCollection<TimeSpanPoint> _HighActionValues = new ObservableCollection<TimeSpanPoint>();

	private readonly ObservableCollection<TimeSpanPoint> _LowActionValues = new ObservableCollection<TimeSpanPoint>();

	private bool _IsRunning;

	public bool _IsShowData = false;

	public LiveData _LiveData;

	private string _SwitchOpenValue;

	private string _SwitchCloseValue;

	public PressureSwitchRunningViewModel(PressureSwitchTestInfo testInfo)
	{
		// TestInfo is set before InitChart and InitTable because ResetChart and ResetTable read
		// its RunInfo and TestData.
		TestInfo = testInfo;
		LiveData = new LiveData();
		_EachHighValues = new List<double>();
		_EachLowValues = new List<double>();
		// The same paints as the leak test chart, plus the live line.
		_FrameStroke_Light = new SolidColorPaint { Color = SKColors.Green.WithAlpha(0), StrokeThickness = 2 };
		// Both frame strokes have alpha 0, so the draw-margin border stays transparent in either
		// theme.
		_FrameStroke_Dark = new SolidColorPaint { Color = SKColors.Goldenrod.WithAlpha(0), StrokeThickness = 2 };
		_SeparatorsPaint_Light = new SolidColorPaint { Color = SKColors.SlateGray, StrokeThickness = 2 };
		_SeparatorsPaint_Dark = new SolidColorPaint { Color = SKColors.Gray, StrokeThickness = 2 };
		_LabelPaint_Light = new SolidColorPaint { Color = SKColors.Black, StrokeThickness = 2 };
		_LabelPaint_Dark = new SolidColorPaint { Color = SKColors.White, StrokeThickness = 2 };
		_LineStroke = new SolidColorPaint { Color = SKColors.DodgerBlue, StrokeThickness = 2 };

		ZeroCommand = new RelayCommand(Zero);
		StartCommand = new RelayCommand(Start);
		StopCommand = new RelayCommand(Stop);
		ShowDataCommand = new RelayCommand(ShowData);
		ShowChartCommand = new RelayCommand(ShowChart);

		InitChart();
		InitTable();

		RefreshThemeAction = RefreshTheme;
	}

	public ICommand ZeroCommand { get; private set; }

	public ICommand StartCommand { get; private set; }

	public ICommand StopCommand { get; private set; }

	public ICommand ShowDataCommand { get; private set; }

	public ICommand ShowChartCommand { get; private set; }

	public PressureSwitchTestInfo TestInfo { get; set; }

	public bool IsRunning
	{
		get
		{
			return _IsRunning;
		}
		set
		{
			SetProperty(ref _IsRunning, value, "IsRunning");
		}
	}

	public bool IsShowData
	{
		get
		{
			return _IsShowData;
		}
		set
		{
			SetProperty(ref _IsShowData, value, "IsShowData");
		}
	}

	public LiveData LiveData
	{
		get
		{
			return _LiveData;
		}
		set
		{
			SetProperty(ref _LiveData, value, "LiveData");
		}
	}

	public string SwitchOpenValue
	{
		get
		{
			return _SwitchOpenValue;
		}
		set
		{
			SetProperty(ref _SwitchOpenValue, value, "SwitchOpenValue");
		}
	}

	public string SwitchCloseValue
	{
		get
		{
			return _SwitchCloseValue;
		}
		set
		{
			SetProperty(ref _SwitchCloseValue, value, "SwitchCloseValue");
		}
	}

	public PressureSwitchRunningWindow RunningWindow { get; set; }

	public ObservableCollection<ISeries> Series { get; set; }

	public Axis[] XAxes { get; set; }

	public Axis[] YAxes { get; set; }

	public DrawMarginFrame Frame { get; set; }

	public Margin DrawMargin { get; set; }

	/// <summary>
	/// While a test runs, leaving needs confirmation, and declining keeps the test running on this
	/// page. The handler is removed on both paths, so no live data reaches this view model after it
	/// is left.
	/// </summary>
	public override void GoBack()
	{
		if (IsRunning)
		{
			LanguageResource languageResource = LanguageHelper.LanguageResource;
			_GoBackQuestionDialog = new QuestionDialog(languageResource["LAN_Tip"], languageResource["LAN_DiagnoseReturnTip"], "", "");
			// ShowDialog keeps dispatching, so the live data handler can end the test while this
			// dialog is open; StopTest then closes it through CloseGoBackQuestionDialog.
			bool? flag = _GoBackQuestionDialog.ShowDialog();
			_GoBackQuestionDialog = null;
			if (flag.HasValue && flag.Value)
			{
				StopTest();
				RegisterEvents(value: false);
				base.GoBack();
			}
		}
		else
		{
			RegisterEvents(value: false);
			base.GoBack();
		}
	}

	private void Zero()
	{
		LanguageResource languageResource = LanguageHelper.LanguageResource;
		// Zeroing goes through the controller; the outcome is only reported in a dialog and no
		// test state changes.
		if (!ControllerAPI.SetZero())
		{
			new InformationDialog(languageResource["LAN_ZeroClearing"], CombineMultiLanguage(new List<string>
			{
				languageResource["LAN_ZeroClearing"],
				languageResource["LAN_Failed"]
			})).ShowDialog();
			return;
		}
		new InformationDialog(languageResource["LAN_ZeroClearing"], CombineMultiLanguage(new List<string>
		{
			languageResource["LAN_ZeroClearing"],
			languageResource["LAN_Successful"]
		}), isSuccess: true).ShowDialog();
	}

	private void Start()
	{
		StartTest();
	}

	/// <summary>
	/// Stopping by hand still opens the results when the first cycle row has any value (see
	/// SaveData).
	/// </summary>
	private void Stop()
	{
		StopTest();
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

	public override void OnLoaded()
	{
		Init();
	}

	/// <summary>
	/// The test range is clipped to the controller's range only when the two overlap: a test range
	/// of 0..1000 with a controller range of -100..700 gives 0..700, while a controller range of
	/// 2000..3000 leaves 0..1000 as is.
	/// </summary>
	private void InitParameter()
	{
		Unit unit = TestInfo.RunInfo.GetUnit();
		NngTargetInfo targetInfo = ControllerAPI.GetTargetInfo();
		Unit unitById = Units.GetUnitById(targetInfo.UnitId);
		double controllerLower = Units.Convert(targetInfo.LrvWithoutSetpointLimit, unitById, unit);
		double controllerUpper = Units.Convert(targetInfo.UrvWithouSetpointLimit, unitById, unit);
		_ControlLower = TestInfo.RunInfo.GetLRV();
		_ControlUpper = TestInfo.RunInfo.GetURV();
		if (XMath.IsLess(controllerLower, _ControlUpper) && XMath.IsGreater(controllerUpper, _ControlLower))
		{
			_ControlLower = Math.Max(controllerLower, _ControlLower);
			_ControlUpper = Math.Min(controllerUpper, _ControlUpper);
		}
		_ControlLower_kPa = Unit.Convert(_ControlLower, unit, PressureUnit.kPa);
		_ControlUpper_kPa = Unit.Convert(_ControlUpper, unit, PressureUnit.kPa);
		// For example, an accuracy value of 0.5 in the test unit lets successive actions differ by
		// up to 0.1.
		_CondicationValue = ((TAccuracy)TestInfo.RunInfo.Accuracy).GetAccuracyAbsValue(TestInfo.RunInfo.GetRange()) / 5.0;
	}

	private void Init()
	{
		ModuleAPI.SetCurrentRangeUnit(TestInfo.RunInfo.UnitId);
		ControllerAPI.SetPressureType(TestInfo.RunInfo.PType);
		InitParameter();
		// Events are registered last, so no live sample is handled before the limits above are
		// computed.
		RegisterEvents(value: true);
	}

	/// <summary>
	/// Removing before adding keeps a repeated registration from subscribing the handler twice.
	/// </summary>
	private void RegisterEvents(bool value)
	{
		if (value)
		{
			ControllerAPI.LiveDataReceived -= ReceiveLiveData;
			ControllerAPI.LiveDataReceived += ReceiveLiveData;
		}
		else
		{
			ControllerAPI.LiveDataReceived -= ReceiveLiveData;
		}
	}

	private void InitChart()
	{
		// Series order: the live line without markers, then high and low action points drawn as
		// markers only, with no stroke joining them.
		Series = new ObservableCollection<ISeries>
		{
			new LineSeries<TimeSpanPoint>
			{
				Values = _LiveDataValues,
				Fill = null,
				Stroke = _LineStroke,
				GeometryFill = null,
				GeometryStroke = null,
				LineSmoothness = 0.0,
				IsHoverable = false
			},
			new LineSeries<TimeSpanPoint>
			{
				Values = _HighActionValues,
				Fill = null,
				Stroke = null,
				GeometryFill = new SolidColorPaint(SKColors.Lime),
				GeometryStroke = _LineStroke,
				GeometrySize = 12.0,
				LineSmoothness = 0.0,
				IsHoverable = false
			},
			new LineSeries<TimeSpanPoint>
			{
				Values = _LowActionValues,
				Fill = null,
				Stroke = null,
				GeometryFill = new SolidColorPaint(SKColors.Blue),
				GeometryStroke = _LineStroke,
				GeometrySize = 12.0,
				LineSmoothness = 0.0,
				IsHoverable = false
			}
		};
		XAxes = new Axis[1]
		{
			new Axis
			{
				// X values are TimeSpan ticks, so the limits and the labeler work in ticks and
				// labels read as minutes and seconds.
				Labeler = (double value) => TimeSpan.FromTicks((long)value).ToString("mm\\:ss"),
				TextSize = 26.0,
				MinLimit = TimeSpan.FromMinutes(0.0).Ticks
			}
		};
		YAxes = new Axis[1]
		{
			new Axis
			{
				TextSize = 26.0
			}
		};
		Frame = new DrawMarginFrame();
		ResetChart();
		RefreshTheme();
	}

	/// <summary>
	/// Returns the chart to its starting view: half a minute wide with 0.1 minute steps, and a Y
	/// axis spanning the test LRV to URV until the first action.
	/// </summary>
	private void ResetChart()
	{
		_IsChartFirstActionPoint = true;
		_LiveDataValues.Clear();
		_HighActionValues.Clear();
		_LowActionValues.Clear();
		_XAxesMaxLimit_Minutes = 0.5;
		_XAxesMinStep_Minutes = 0.1;
		SetChartXAxes();
		_YAxesMinLimit = TestInfo.RunInfo.GetLRV();
		_YAxesMaxLimit = TestInfo.RunInfo.GetURV();
		SetChartYAxes();
	}

	private void SetChartXAxes()
	{
		XAxes[0].MaxLimit = TimeSpan.FromMinutes(_XAxesMaxLimit_Minutes).Ticks;
		XAxes[0].MinStep = TimeSpan.FromMinutes(_XAxesMinStep_Minutes).Ticks;
	}

	private void SetChartYAxes()
	{
		YAxes[0].MinLimit = _YAxesMinLimit;
		YAxes[0].MaxLimit = _YAxesMaxLimit;
	}

	private void InitTable()
	{
		ResetTable();
	}

	/// <summary>
	/// One empty row per configured cycle, numbered from 1; the live data handler fills row
	/// _RunCount - 1, so the rows must exist before a test starts.
	/// </summary>
	private void ResetTable()
	{
		TestInfo.TestData.Reset();
		for (ushort cycleIndex = 0; cycleIndex < TestInfo.RunInfo.CycleCount; cycleIndex++)
		{
			TestInfo.TestData.SetpointDatas.Add(new PressureSwitchSetpointData
			{
				CycleNumber = (ushort)(cycleIndex + 1)
			});
		}
	}

	private void RefreshTheme()
	{
		if (UserConfig.Instance.Theme == ThemeType.Dark)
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

	/// <summary>
	/// The stopwatch restarts before venting begins, so vent time also counts toward the 15 minute
	/// limit.
	/// </summary>
	private void StartTest()
	{
		IsRunning = true;
		ResetChart();
		ResetTable();
		_RunCount = 0;
		ControllerAPI.SetControllerMode_NotSave(ControlWorkingPattern.Target_Vent);
		ControllerAPI.SetVentSlewRate_Max_NotSave();
		_Stopwatch.Restart();
		SetLower_Board();
	}

	/// <summary>
	/// Ends the board test if it is running and restores the controller setup through
	/// RestoreControlSetupInfo. It clears IsRunning, so later samples only refresh the display.
	/// </summary>
	private void StopTest()
	{
		Stop_Board();
		_Stopwatch.Reset();
		ControllerAPI.RestoreControlSetupInfo();
		IsRunning = false;
		CloseGoBackQuestionDialog();
	}

	/// <summary>
	/// Begins one cycle: the per-run lists and counters are cleared, the board test is started with
	/// the kPa limits only if not already running, and the cycle number advances.
	/// </summary>
	private void Start_Board()
	{
		_EachHighValues.Clear();
		_EachLowValues.Clear();
		_SwitchingValueType = SwitchingValueType.LowSide;
		_OverRangeCount = 0;
		if (_BoardState != SWTestBoardState.Running)
		{
			ControllerAPI.SetMeasure();
			APPAPI.PressureSwitchTestStart(_ControlLower_kPa, _ControlUpper_kPa);
		}
		_RunCount++;
		_BoardState = SWTestBoardState.Running;
	}

	/// <summary>
	/// Sends the stop only when the board test is running, but always leaves the state at Stop, so
	/// ReceiveLiveData ignores samples until SetLower_Board sets Vent.
	/// </summary>
	private void Stop_Board()
	{
		if (_BoardState == SWTestBoardState.Running)
		{
			APPAPI.PressureSwitchTestStop(_ControlLower_kPa, _ControlUpper_kPa);
			ControllerAPI.SetMeasure();
		}
		_BoardState = SWTestBoardState.Stop;
	}

	/// <summary>
	/// Drives the controller to the lower limit and resets the settle counter; ReceiveLiveData
	/// starts the board once readings stay near that limit.
	/// </summary>
	private void SetLower_Board()
	{
		_AroundLowerCount = 0;
		ControllerAPI.SetTarget(_ControlLower, TestInfo.RunInfo.UnitId, false);
		_BoardState = SWTestBoardState.Vent;
	}

	private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
	{
		// Invoke runs the whole handler synchronously on the UI thread, since it updates bound
		// properties and the chart collections.
		Application.Current.Dispatcher.Invoke(delegate
		{
			LiveData.RangeText = liveData.RangeText;
			LiveData.ValueText = liveData.ValueText;
			LiveData.ExpansionInterfaceStatus.Switch = liveData.ExtendInterfaceStatus.Switch;
			switch (liveData.RangeSelectionMode)
			{
			case RangeSelectionMode.Manual:
				LiveData.RangeModeIconSource = "manualRange_AutoStep_DrawingImage";
				break;
			case RangeSelectionMode.Auto:
				LiveData.RangeModeIconSource = "autoRange_AutoStep_DrawingImage";
				break;
			}
			// Controller PM types not listed here, and a type-2 board that is neither Gas nor
			// Liquid, leave the previous icon unchanged.
			switch ((int)liveData.ControllerPMType)
			{
			case -1:
			case 1:
				LiveData.RangeSelectIconSource = ((UserConfig.Instance.Theme != ThemeType.Dark) ? "intModule_Black_Range_DrawingImage" : "intModule_White_Range_DrawingImage");
				break;
			case 2:
				if (liveData.BoardType == ControllerBoardType.Gas)
				{
					LiveData.RangeSelectIconSource = ((UserConfig.Instance.Theme != ThemeType.Dark) ? "pmhModule_Black_Range_DrawingImage" : "pmhModule_White_Range_DrawingImage");
				}
				else if (liveData.BoardType == ControllerBoardType.Liquid)
				{
					LiveData.RangeSelectIconSource = ((UserConfig.Instance.Theme != ThemeType.Dark) ? "intModule_Black_Range_DrawingImage" : "intModule_White_Range_DrawingImage");
				}
				break;
			case 3:
				LiveData.RangeSelectIconSource = ((UserConfig.Instance.Theme != ThemeType.Dark) ? "pmlModule_Black_Range_DrawingImage" : "pmlModule_White_Range_DrawingImage");
				break;
			case 4:
			case 5:
				LiveData.RangeSelectIconSource = ((UserConfig.Instance.Theme != ThemeType.Dark) ? "extModule_Black_Range_DrawingImage" : "extModule_White_Range_DrawingImage");
				break;
			case 6:
			case 7:
				LiveData.RangeSelectIconSource = ((UserConfig.Instance.Theme != ThemeType.Dark) ? "atmModule_Black_Range_DrawingImage" : "atmModule_White_Range_DrawingImage");
				break;
			}
			// The switch open and close texts update even when no test runs.
			IXVOTRA.NngClient.Model.ExtendInfo extendInfo = liveData.RealTimeInfo?.FirstOrDefault((IXVOTRA.NngClient.Model.ExtendInfo t) => t.Type == ExtendInfoType.Switch);
			if (extendInfo != null)
			{
				SwitchOpenValue = extendInfo.SwitchOpenValueText;
				SwitchCloseValue = extendInfo.SwitchCloseValueText;
			}
			if (!IsRunning)
			{
				return;
			}
			if (_BoardState == SWTestBoardState.Running)
			{
				// A value below the lower limit only counts after a high-side action in this run,
				// since each run begins at the lower limit. Any in-range sample resets the count,
				// so only six out-of-range samples in a row end the test.
				if (liveData.Value >= _ControlUpper || (_EachHighValues.Count > 0 && liveData.Value <= _ControlLower))
				{
					_OverRangeCount++;
					if (_OverRangeCount > 5)
					{
						_OverRangeCount = 0;
						StopTest();
						LanguageResource languageResource = LanguageHelper.LanguageResource;
						new InformationDialog(languageResource["LAN_Tip"].ToString(), languageResource["LAN_SetpointNotFound"].ToString(), isSuccess: true).ShowDialog();
						SaveData();
						return;
					}
				}
				else
				{
					_OverRangeCount = 0;
				}
				// The time limit counts from StartTest across all cycles.
				TimeSpan elapsed = _Stopwatch.Elapsed;
				if (elapsed.TotalMinutes >= (double)_TotalTestTimeLimit_Minute)
				{
					StopTest();
					LanguageResource languageResource2 = LanguageHelper.LanguageResource;
					new InformationDialog(languageResource2["LAN_Tip"].ToString(), languageResource2["LAN_TestTimeout"].ToString(), isSuccess: true).ShowDialog();
					SaveData();
					return;
				}
				// The X axis doubles its width and step when time passes its end: 0.5, 1, 2, 4
				// minutes, and so on.
				if (elapsed.TotalMinutes > _XAxesMaxLimit_Minutes)
				{
					_XAxesMaxLimit_Minutes *= 2.0;
					_XAxesMinStep_Minutes *= 2.0;
					SetChartXAxes();
				}
				_LiveDataValues.Add(new TimeSpanPoint(elapsed, liveData.Value));
				IXVOTRA.NngClient.Model.ExtendInfo extendInfo2 = liveData.RealTimeInfo.FirstOrDefault((IXVOTRA.NngClient.Model.ExtendInfo t) => t.Type == ExtendInfoType.Switch);
				// Only a change of the reported side counts as an action; repeated samples on the
				// same side are ignored.
				if (extendInfo2 == null || _SwitchingValueType == extendInfo2.SwitchingValueType)
				{
					return;
				}
				_SwitchingValueType = extendInfo2.SwitchingValueType;
				// A NaN action value leaves the Y axis as is.
				if (!double.IsNaN(extendInfo2.SwitchActionValue))
				{
					// The first action centres the Y axis on it with 10 % either side, so an
					// action at 200 gives 180..220. Later actions only widen the side they fall
					// outside of.
					if (_IsChartFirstActionPoint)
					{
						_IsChartFirstActionPoint = false;
						_YAxesMinLimit = extendInfo2.SwitchActionValue - Math.Abs(extendInfo2.SwitchActionValue) * 0.1;
						_YAxesMaxLimit = extendInfo2.SwitchActionValue + Math.Abs(extendInfo2.SwitchActionValue) * 0.1;
						SetChartYAxes();
					}
					else if (extendInfo2.SwitchActionValue > _YAxesMaxLimit)
					{
						_YAxesMaxLimit = extendInfo2.SwitchActionValue + Math.Abs(extendInfo2.SwitchActionValue) * 0.1;
						SetChartYAxes();
					}
					else if (extendInfo2.SwitchActionValue < _YAxesMinLimit)
					{
						_YAxesMinLimit = extendInfo2.SwitchActionValue - Math.Abs(extendInfo2.SwitchActionValue) * 0.1;
						SetChartYAxes();
					}
				}
				// Decimals only grows; when it does, all rows are reformatted so earlier values
				// show the new count.
				bool flag = false;
				if (extendInfo2.SwitchOpenValueDecimals > TestInfo.TestData.Decimals)
				{
					flag = true;
					TestInfo.TestData.Decimals = extendInfo2.SwitchOpenValueDecimals;
				}
				if (extendInfo2.SwitchCloseValueDecimals > TestInfo.TestData.Decimals)
				{
					flag = true;
					TestInfo.TestData.Decimals = extendInfo2.SwitchCloseValueDecimals;
				}
				if (_SwitchingValueType == SwitchingValueType.HighSide)
				{
					_EachHighValues.Add(extendInfo2.SwitchActionValue);
					// A run can report several actions per side, and each overwrites this row's
					// value, so the row keeps the last one while the lists keep all of them for
					// FitCondition.
					TestInfo.TestData.SetpointDatas[_RunCount - 1].HighSwitchingValue = extendInfo2.SwitchActionValue;
					TestInfo.TestData.SetpointDatas[_RunCount - 1].FormatHighSwitchingValue(TestInfo.RunInfo, TestInfo.TestData);
				}
				else
				{
					_EachLowValues.Add(extendInfo2.SwitchActionValue);
					TestInfo.TestData.SetpointDatas[_RunCount - 1].LowSwitchingValue = extendInfo2.SwitchActionValue;
					TestInfo.TestData.SetpointDatas[_RunCount - 1].FormatLowSwitchingValue(TestInfo.RunInfo, TestInfo.TestData);
				}
				if (flag)
				{
					TestInfo.TestData.FormatSetpointData(TestInfo.RunInfo);
				}
				ObservableCollection<TimeSpanPoint> observableCollection = ((_SwitchingValueType == SwitchingValueType.HighSide) ? _HighActionValues : _LowActionValues);
				// Action points are drawn 10 seconds before the sample that reported them: a
				// report at 01:30 is plotted at 01:20.
				observableCollection.Add(new TimeSpanPoint(elapsed - _ActionTimeOffset, extendInfo2.SwitchActionValue));
				// When the configured side has three agreeing values, the run ends. If cycles
				// remain, the controller vents again and a null point breaks the live line between
				// cycles.
				if (FitCondition())
				{
					Stop_Board();
					if (_RunCount < TestInfo.RunInfo.CycleCount)
					{
						SetLower_Board();
						_LiveDataValues.Add(null);
					}
					else
					{
						StopTest();
						SaveData();
					}
				}
			}
			else
			{
				if (_BoardState != SWTestBoardState.Vent)
				{
					return;
				}
				// The settle band is 1 % of the control span, so with 0..700 readings within 7 of
				// the lower limit count. Readings outside the band do not reset the counter, so
				// the sixth reading inside it starts the board.
				double settleBand = Math.Abs(_ControlUpper - _ControlLower) * 0.01;
				double offsetFromLower = liveData.Value - _ControlLower;
				if (Math.Abs(offsetFromLower) < settleBand)
				{
					_AroundLowerCount++;
					if (_AroundLowerCount > 5)
					{
						_AroundLowerCount = 0;
						Start_Board();
					}
				}
			}
		});
	}

	/// <summary>
	/// Uses the side chosen by SwitchActionType, and fewer than three values means no match yet.
	/// Otherwise each neighbouring pair among the last three must differ by no more than
	/// _CondicationValue, as judged by XMath.IsGreater: with 0.1, the values 100.02, 100.08, 100.05
	/// differ by 0.06 and 0.03 and pass.
	/// </summary>
	private bool FitCondition()
	{
		List<double> list;
		if (TestInfo.RunInfo.SwitchActionType == SwitchActionTypeByValue.High)
		{
			list = _EachHighValues;
		}
		else
		{
			list = _EachLowValues;
		}
		if (list == null || list.Count < 3)
		{
			return false;
		}
		int index = list.Count - 3;
		double firstDifference = Math.Abs(list[index] - list[index + 1]);
		if (XMath.IsGreater(firstDifference, _CondicationValue))
		{
			return false;
		}
		double secondDifference = Math.Abs(list[index + 1] - list[index + 2]);
		if (XMath.IsGreater(secondDifference, _CondicationValue))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Nothing is shown when the first row has no value. Otherwise live data stops reaching this
	/// view model while the result window is open.
	/// </summary>
	private void SaveData()
	{
		if (TestInfo.TestData.SetpointDatas.Count == 0 || (!TestInfo.TestData.SetpointDatas[0].HighSwitchingValue.HasValue && !TestInfo.TestData.SetpointDatas[0].LowSwitchingValue.HasValue))
		{
			return;
		}
		RegisterEvents(value: false);
		// The result window opens from a dispatcher callback about 100 ms later, so the handler
		// that called SaveData has returned by then.
		Task.Run(delegate
		{
			Thread.Sleep(100);
			Application.Current.Dispatcher.BeginInvoke(new Action(delegate
			{
				TestInfo.CalculateResultData();
				TestInfo.TestData.ChartImage = RunningWindow.GetChartImage();
				PressureSwitchResultInfoViewModel pressureSwitchResultInfoViewModel = new PressureSwitchResultInfoViewModel(TestInfo);
				PressureSwitchResultInfoWindow pressureSwitchResultInfoWindow = new PressureSwitchResultInfoWindow(pressureSwitchResultInfoViewModel);
				// Accepted and saved closes this window with true. Accepted without saving clears
				// the result and listens to live data again so another test can run. Any other
				// close returns false.
				bool? flag = pressureSwitchResultInfoWindow.ShowDialog();
				if (flag.HasValue && flag.Value)
				{
					if (pressureSwitchResultInfoViewModel.IsSaved)
					{
						RaiseCloseRequest(true);
						return;
					}
					TestInfo.ResultData = new PressureSwitchResultData();
					RegisterEvents(value: true);
				}
				else
				{
					RaiseCloseRequest(false);
				}
			}));
		});
	}

	/// <summary>
	/// Called from StopTest, so a test that ends while the leave question is open also dismisses
	/// that question.
	/// </summary>
	private void CloseGoBackQuestionDialog()
	{
		if (_GoBackQuestionDialog != null)
		{
			_GoBackQuestionDialog.Close();
		}
	}
}
