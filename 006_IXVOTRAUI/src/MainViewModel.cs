/*
 * Acts as the main window's view model: each live-data packet from ControllerAPI.LiveDataReceived
 * is copied into the bound LiveData, ManualCustomStep and ExtendInfoList objects, with text colors
 * and icon resource keys chosen from the packet and the current theme. The same packet also drives
 * dialogs: a module-changing dialog, and a chain of booster (load volume expander) dialogs that
 * open, close, reset and restore the previous control mode. SystemAPI events open and close the
 * pressure relief, diagnostic and cloud verification windows, each guarded by paired flags so one
 * start event yields one window until the matching stop. Bound commands call ControllerAPI or
 * module APIs and show an information or error dialog when the call reports failure. A one-shot
 * timer, re-armed by its own callback every 500 ms, toggles the supply alarm flag of the S1 extend
 * item.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using LiveChartsCore.VisualElements;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.Helper;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.ViewModels;
using IXVOTRA.UI.Views;
using IXVOTRA.UI.Views.Backup;
using IXVOTRA.UI.Views.Diglog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Obdalio.Core;

namespace IXVOTRA.UI
{
    /// <summary>
    /// Main window view model: bound commands are created and the controller and system events are
    /// subscribed in the constructor, and key presses reach KeyDown through the base class's
    /// KeyDownAction; the base class's SystemSettings, ControlCenter and AppSettings hooks are
    /// overridden further down to open their windows.
    /// </summary>
    class MainViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Last auto-zero execution count seen in live data. Starting at -1 makes the first packet
        /// with any other count store its value.
        /// </summary>
        private int _AutoZeroExecutedCount = -1;
        /// <summary>
        /// One-shot timer driving the supply alarm blink; RefreshSupplyAlarm re-arms it after every
        /// tick instead of using a period.
        /// </summary>
        private Timer _SupplyAlarmTimer;

        #region 变量

        /// <summary>
        /// Bound live reading object. ReceiveLiveData changes its properties in place on every
        /// packet; the instance itself is not replaced there.
        /// </summary>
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
        private LiveData _LiveData = new LiveData();

        /// <summary>
        /// Extend info rows shown under the reading. NngClientHelper.GetExtendInfoList fills this
        /// existing collection on the UI dispatcher, and RefreshSupplyAlarm reads it there as well.
        /// </summary>
        public ObservableCollection<ExtendInfo> ExtendInfoList
        {
            get
            {
                return _ExtendInfoList;
            }
            set
            {
                SetProperty(ref _ExtendInfoList, value);
            }
        }
        private ObservableCollection<ExtendInfo> _ExtendInfoList = new ObservableCollection<ExtendInfo>();
        /// <summary>
        /// False only when a packet reports 7 digits, true for any other digit count; starts true
        /// before the first packet.
        /// </summary>
        public bool IsZoomValue
        {
            get
            {
                return _IsZoomValue;
            }
            set
            {
                SetProperty(ref _IsZoomValue, value);
            }
        }
        private bool _IsZoomValue = true;

        /// <summary>
        /// True while the controller's manual step mode is Value. SetStepValue uses it to choose
        /// between the single step value keyboard and the custom step points editor.
        /// </summary>
        public bool IsStepMode
        {
            get
            {
                return _IsStepMode;
            }
            set
            {
                SetProperty(ref _IsStepMode, value);
            }
        }
        private bool _IsStepMode = true;

        /// <summary>
        /// Holds the previous/next custom step point texts plus index and count texts, where "---"
        /// stands in for a missing index or count.
        /// </summary>
        public ManualCustomStep ManualCustomStep
        {
            get
            {
                return _ManualCustomStep;
            }
            set
            {
                SetProperty(ref _ManualCustomStep, value);
            }
        }
        private ManualCustomStep _ManualCustomStep = new ManualCustomStep();

        /// <summary>
        /// Window passed to the constructor. The local named mainWindow inside the module-changing
        /// close code hides this field within that lambda.
        /// </summary>
        private MainWindow mainWindow;

        /// <summary>
        /// Non-null while a reciprocation dialog is shown. It is set and cleared on the UI
        /// dispatcher, and the live-data handler checks it before queuing a new one.
        /// </summary>
        private IXVOTRA.UI.Views.Diglog.ReciprocationDialog _ReciprocationDialog { get; set; } = null;
        /// <summary>
        /// Non-null while the reciprocation error chain of dialogs runs, so later error packets do
        /// not stack another error dialog on top.
        /// </summary>
        private ErrorInfoDialog _ReciprocationErrorDialog { get; set; } = null;

        /// <summary>
        /// Cloud service verification window opened by OpenCloudServiceVirify;
        /// CloseCloudServiceVirify closes it and resets this to null.
        /// </summary>
        private IXVOTRA.UI.Views.Diglog.CloudServiceVerifyWindow CloudServiceVirifyWindow;

        private bool _IsEnterReciprocation = false;
        /// <summary>
        /// Control or Vent state the controller was in when an expander error arrived. After a
        /// successful expander reset that state is restored; any other value leads to Measure.
        /// </summary>
        ControllerRunningStatus LoadVolumeExpanderErrorControlStatus = ControllerRunningStatus.Unkown;

        /// <summary>
        /// Pressure relief window state: the "first opened" flag lets only the first start event
        /// create a window, the "opened" flag lets the stop event close it, and the stop event
        /// resets both.
        /// </summary>
        private IXVOTRA.UI.Views.MaintenancePressureReliefRemoteWindow maintenancePressureReliefRemoteWindow;
        private bool _IsPressureReliefOpened = false;
        private bool _IsPressureReliefFirstOpened = true;

        /// <summary>
        /// Diagnostic window state, handled with the same pair of flags as the pressure relief
        /// window.
        /// </summary>
        private IXVOTRA.UI.Views.DiagnoseStartWindow diagnoseStartWindow;
        private bool _IsProcessDiagnosticOpened = false;
        private bool _IsProcessDiagnosticFirstOpened = true;

        /// <summary>
        /// Module-changing dialog shown while the controller reports CtrlModuleChanging. The flag
        /// is true when a new dialog may be opened, false once one is shown, and true again after
        /// the state ends.
        /// </summary>
        private IXVOTRA.UI.Views.ModuleChangingDialog moduleChangingDialog;
        private bool isModuleChangingProcess = true;

        /// <summary>
        /// Dialog used for the automatic reset after the first expander error. The field is not
        /// cleared after that dialog closes.
        /// </summary>
        private IXVOTRA.UI.Views.Diglog.LoadVolumeExpanderResetingDialog loadVolumeExpanderResetingDialog;
        /// <summary>
        /// True until the first expander error triggers an automatic reset that the controller
        /// accepted. Nothing in this class sets it back to true, so every later error goes to the
        /// error dialog path that asks the user.
        /// </summary>
        private bool IsFirstLoadVolumeExpanderError = true;

        #region Command
        /// <summary>
        /// Commands bound from the main view; each wraps one private method from the function
        /// region below.
        /// </summary>
        public ICommand EditSetPointCommand { get; set; }
        public ICommand SelectUnitCommand { get; set; }
        public ICommand EditValueCommand { get; set; }
		public ICommand VentCommand { get; set; }
		public ICommand MeasureCommand { get; set; }
		public ICommand ControlCommand { get; set; }
		public ICommand ZeroCommand { get; set; }
		public ICommand EditExtendInfoCommand { get; set; }
        public ICommand ControlSettingCommand { get; set; }
        public ICommand MeasureSettingCommand { get; set; }
        public ICommand SetMoveToThePreviousCommand { get; set; }
        public ICommand SetMoveToTheNextCommand { get; set; }
        public ICommand SetStepValueCommand { get; set; }

        #endregion

        #endregion
        
        #region 构造
        /// <summary>
        /// Builds the commands, subscribes to controller and system events and starts the supply
        /// alarm timer. The handlers themselves move window work onto the UI dispatcher.
        /// </summary>
        public MainViewModel(MainWindow window)
        {
            this.mainWindow = window;
            

            this.EditSetPointCommand = new RelayCommand(EditSetPoint);
            this.SelectUnitCommand = new RelayCommand(SelectUnit);
            this.EditValueCommand = new RelayCommand(EditValue);
			this.VentCommand = new RelayCommand(Vent);
			this.MeasureCommand = new RelayCommand(Measure);
			this.ControlCommand = new RelayCommand(Control);
            this.ZeroCommand = new RelayCommand(Zero);
			this.EditExtendInfoCommand = new RelayCommand(EditExtendInfo);
            this.ControlSettingCommand = new RelayCommand(ControlSetting);
            this.MeasureSettingCommand = new RelayCommand(MeasureSetting);
            this.SetMoveToThePreviousCommand = new RelayCommand(SetMoveToThePrevious);
            this.SetMoveToTheNextCommand = new RelayCommand(SetMoveToTheNext);
            this.SetStepValueCommand = new RelayCommand(SetStepValue);

            ControllerAPI.LiveDataReceived += ReceiveLiveData;
            SystemAPI.ProcessDiagnosticUIOpenEvent += SystemAPI_ProcessDiagnosticUIOpenEvent;
            SystemAPI.ProcessDiagnosticUICloseEvent += SystemAPI_ProcessDiagnosticUICloseEvent;
            SystemAPI.SCPIProcessUIStartEvent += SystemAPI_SCPIProcessUIStartEvent;
            SystemAPI.SCPIProcessUIStopEvent += SystemAPI_SCPIProcessUIStopEvent;
            SystemAPI.OpenCloudServiceVirifyWindowEvent += OpenCloudServiceVirify;
            SystemAPI.CloseCloudServiceVirifyWindowEvent += CloseCloudServiceVirify;

            // The timer is created disabled and only then started, so _SupplyAlarmTimer is already
            // assigned when RefreshSupplyAlarm first runs and calls Change on it. Due time zero
            // with an infinite period fires one immediate tick, and every later tick comes from
            // the callback's own re-arm.
            _SupplyAlarmTimer = new Timer(RefreshSupplyAlarm, null, Timeout.Infinite, Timeout.Infinite);
            _SupplyAlarmTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);

            // Routes key presses from the base window view model to KeyDown below.
            this.KeyDownAction = KeyDown;
        }



        /// <summary>
        /// Closes the verification window on the UI thread and clears the field, so a later close
        /// event with no open window does nothing.
        /// </summary>
        private void CloseCloudServiceVirify()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (CloudServiceVirifyWindow != null)
                {
                    CloudServiceVirifyWindow.Close();
                    CloudServiceVirifyWindow = null;
                }
            }));
        }

        /// <summary>
        /// The info string is comma separated: the first part is the validation code, the optional
        /// second part the countdown number. For example "X,30" gives code "X" and countdown 30,
        /// while "X" or "X,abc" keeps the default 60.
        /// </summary>
        private void OpenCloudServiceVirify(string info)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                var strInfos = info.Split(',');
                // String.Split returns at least one element, so this branch is always taken; an
                // empty info string shows an empty code.
                if (strInfos.Length > 0)
                {
                    int countDownNumber = 60;
                    var validCode = strInfos[0];
                    if (strInfos.Length > 1)
                    {
                        if (int.TryParse(strInfos[1], out int count))
                            countDownNumber = count;
                    }
                    LanguageResource LangRes = LanguageHelper.LanguageResource;
                    // A second open event replaces this reference, so CloseCloudServiceVirify can
                    // only reach the most recent window.
                    CloudServiceVirifyWindow = new Views.Diglog.CloudServiceVerifyWindow(LangRes["LAN_CloudService"], validCode, countDownNumber, true);
                    CloudServiceVirifyWindow.Show();
                }

            }));
        }

        /// <summary>
        /// 执行器压力释放UI
        /// </summary>
        private void SystemAPI_SCPIProcessUIStartEvent(ProcessItem arg1, NngCalibrationRole arg2)
        {
            // Only the first start event opens a window; repeated start events are ignored until a
            // stop event resets the flags.
            if (_IsPressureReliefFirstOpened)
            {
                _IsPressureReliefOpened = true;
                _IsPressureReliefFirstOpened = false;

                // Task.Run lets this handler return at once; the pool thread then waits on
                // Dispatcher.Invoke while the window is created on the UI thread.
                Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        LanguageResource LangRes = LanguageHelper.LanguageResource;
                        maintenancePressureReliefRemoteWindow = new Views.MaintenancePressureReliefRemoteWindow(arg1, arg2);
                        var title = string.Empty;
                        // The title depends on the process item; any item not listed leaves an
                        // empty title.
                        switch (arg1)
                        {
                            case ProcessItem.CalibrationAuto:
                                title = LangRes["LAN_ValvesSelfCalibration"];
                                break;
                            case ProcessItem.CalibrationSourceModule:
                                title = LangRes["LAN_LiquidSourceModuleCalibration"];
                                break;
                            case ProcessItem.Exhaust:
                                title = LangRes["LAN_SystemPressureRelief"];
                                break;
                            default:
                                break;
                        }

                        (maintenancePressureReliefRemoteWindow._ViewModel as MaintenancePressureReliefRemoteViewModel).Title = title;
                        maintenancePressureReliefRemoteWindow.Show();
                    }));
                });
            }
        }

        /// <summary>
        /// 执行器压力释放UI关闭
        /// </summary>
        private void SystemAPI_SCPIProcessUIStopEvent(ProcessItem arg1, NngCalibrationRole arg2)
        {
            // Closes only when a start event actually opened the window, then re-arms both flags
            // so the next start event opens a new one.
            if (_IsPressureReliefOpened)
            {
                if (maintenancePressureReliefRemoteWindow != null)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        maintenancePressureReliefRemoteWindow.Close();
                    }));
                }
                _IsPressureReliefOpened = false;
                _IsPressureReliefFirstOpened = true;
            }
        }

        /// <summary>
        /// 诊断UI打开
        /// </summary>
        private void SystemAPI_ProcessDiagnosticUIOpenEvent(byte obj)
        {
            // The byte from the event is cast straight to the test type enum. Types without a case
            // below keep an empty diagnose type string, but a window is still opened for them.
            if (_IsProcessDiagnosticFirstOpened)
            {
                _IsProcessDiagnosticOpened = true;
                _IsProcessDiagnosticFirstOpened = false;
                ControllerProcessTestType processType = (ControllerProcessTestType)obj;
                string strDiagnoseType = string.Empty;

                switch (processType)
                {
                    case ControllerProcessTestType.BoosterCylinderTest:
                        break;
                    case ControllerProcessTestType.LowLeakAndEmpty_101:
                        strDiagnoseType = "LowPressureModulePressureLeakAndDrainTest";
                        break;
                    case ControllerProcessTestType.HighLeakAndEmpty_102:
                        strDiagnoseType = "HighPressureModulePressureLeakAndDrainTest";
                        break;
                    case ControllerProcessTestType.LiquidPumpEfficiency_103:
                        strDiagnoseType = "LiquidPumpEfficiencyTest";
                        break;
                    case ControllerProcessTestType.LiquidPumpAdjustSpeed_104:
                        strDiagnoseType = "SpeedRegulationTestOfLiquidPumpMotor";
                        break;
                    case ControllerProcessTestType.AccumulatorChargingPressure_105:
                        strDiagnoseType = "AccumulatorChargingPressureTest";
                        break;
                    case ControllerProcessTestType.GridRulerMeasurement_106:
                        strDiagnoseType = "CapacitanceDeletionRulerMeasurement";
                        break;
                    case ControllerProcessTestType.SafetyValveTest:
                        break;
                    case ControllerProcessTestType.RPAValveTest:
                        break;
                    case ControllerProcessTestType.ManualValveLeakTest:
                        break;
                    case ControllerProcessTestType.BoosterCylinderPistonRunningIn_114:
                        strDiagnoseType = "RunningInOfBoosterCylinderPiston";
                        break;
                    case ControllerProcessTestType.BoosterCylinderMotorSpeed_115:
                        strDiagnoseType = "BoosterCylinderMotorSpeedTest";
                        break;
                    case ControllerProcessTestType.PressureControl_130:
                        strDiagnoseType = "PressureControl";
                        break;
                    case ControllerProcessTestType.SensorZeroPointDetection_150:
                        strDiagnoseType = "SensorZeroDetection";
                        break;
                    case ControllerProcessTestType.ComponentInitialTest_120:
                        strDiagnoseType = "InitialInspectionOfComponents";
                        break;
                    case ControllerProcessTestType.LiquidSelfDiagnosis_121:
                        strDiagnoseType = "HydraulicPlateSelfDiagnosis";
                        break;
                    case ControllerProcessTestType.PumpTest_200:
                        strDiagnoseType = "PumpTest";
                        break;
                    case ControllerProcessTestType.PressureAccumulatorCapacityTest:
                        break;
                    default:
                        break;
                }

                // The same Task.Run plus Dispatcher.Invoke pattern as the pressure relief window:
                // the event thread is not held while the window is built.
                Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        diagnoseStartWindow = new Views.DiagnoseStartWindow(strDiagnoseType);
                        diagnoseStartWindow.Show();
                    }));
                });
            }
        }

        /// <summary>
        /// 诊断UI关闭
        /// </summary>
        private void SystemAPI_ProcessDiagnosticUICloseEvent()
        {
            // Runs only after an open event, and re-arms the flags so the next open event creates
            // a new diagnostic window.
            if (_IsProcessDiagnosticOpened)
            {
                if (diagnoseStartWindow != null)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (diagnoseStartWindow._ViewModel != null)
                        {
                            // The window's view model is unsubscribed from the start/stop event
                            // before closing, so the closed window stops receiving it. Removing by
                            // method group works because delegates compare by target and method.
                            SystemAPI.ProcessDiagnosticUIStartOrStopEvent -= (diagnoseStartWindow._ViewModel as DiagnoseStartViewModel).SystemAPI_ProcessDiagnosticUIStartOrStopEvent;
                        }
                        diagnoseStartWindow.Close();
                    }));
                }
                _IsProcessDiagnosticOpened = false;
                _IsProcessDiagnosticFirstOpened = true;
            }
        }

        /// <summary>
        /// Handles each controller packet. Plain LiveData properties are set directly, the bound
        /// collection and every window action go through the UI dispatcher, and the last part of
        /// the method decides which module-change and booster dialogs to open or close.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            this.LiveData.IsLiquid = liveData.BoardType == ControllerBoardType.Liquid;
            this.LiveData.RangeText = liveData.RangeText;
            this.LiveData.SetPoint = liveData.TargetValue;
            this.LiveData.SetPointText = liveData.TargetValueText;
            this.LiveData.UnitID = liveData.UnitID;
            this.LiveData.UnitText = liveData.UnitText;
            this.LiveData.ValueText = liveData.ValueText;
            this.LiveData.ControlStatus = liveData.ControlStatus;
            this.LiveData.ManualStepMode = liveData.ManualStepInfo.ManualStepMode;
            this.LiveData.ManualStepValueText = liveData.ManualStepInfo.ValueStep.ValueStepText;
            // Value means value-step mode. Any other manual step mode is treated as custom step
            // points in SetStepValue.
            IsStepMode = this.LiveData.ManualStepMode == Common.Enum.StepMode.Value;

            this.ManualCustomStep.NextPointText = liveData.ManualStepInfo.CustomStep.NextPointText;
            this.ManualCustomStep.PreviousPointText = liveData.ManualStepInfo.CustomStep.PreviousPointText;
            // An index of zero or below shows "---", and a count of exactly zero shows "---". For
            // example index 0 with count 5 gives "---" and "5".
            this.ManualCustomStep.IndexText = liveData.ManualStepInfo.CustomStep.Index <= 0 ? "---" : liveData.ManualStepInfo.CustomStep.Index.ToString();
            this.ManualCustomStep.CountText = liveData.ManualStepInfo.CustomStep.Count == 0 ? "---" : liveData.ManualStepInfo.CustomStep.Count.ToString();

            // Only exactly 7 digits turn zoom off; for example 6 or 8 digits keep it on.
            if (liveData.Digits == 7)
            {
                IsZoomValue = false;
            }
            else
            {
                IsZoomValue = true;
            }

            #region 测量值颜色
            // Color precedence for the reading: over-range red first, then stable green. Otherwise
            // a theme-dependent neutral color is used, light for the Dark theme and dark for the
            // rest.
            if (liveData.IsOverRange)
            {
                this.LiveData.ValueTextColor = "#FF0000";
            }
            else
            {
                if (liveData.IsStabled)
                {
                    this.LiveData.ValueTextColor = "#02803C";
                }
                else
                {
                    if (UserConfig.Instance.Theme != ThemeType.Dark)
                        this.LiveData.ValueTextColor = "#111111";
                    else
                        this.LiveData.ValueTextColor = "#CCCCCC";
                }
            }
            #endregion

            #region 自定义单位字体颜色
            // Custom units are shown in the same green used for a stable reading; other units get
            // a theme-dependent gray.
            if (liveData.IsCustomUnit)
            {
                this.LiveData.UnitTextColor = "#02803C";
            }
            else
            {
                if (UserConfig.Instance.Theme != ThemeType.Dark)
                    this.LiveData.UnitTextColor = "#333333";
                else
                    this.LiveData.UnitTextColor = "#BBBBBB";
            }
            #endregion

            #region 自动调零
            // Only remembers the latest count; no other action follows a change here.
            if (_AutoZeroExecutedCount != liveData.AutoZeroExecutedCount)
            {
                _AutoZeroExecutedCount = liveData.AutoZeroExecutedCount;
                
            }
            #endregion

            //扩展数据
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // The helper fills the existing collection, so bindings to ExtendInfoList stay
                // attached. It runs inside Dispatcher.Invoke because a WPF-bound
                // ObservableCollection has to be changed on its dispatcher thread.
                NngClientHelper.GetExtendInfoList(liveData, ExtendInfoList, liveData.StatisticsInfo, liveData.RealTimeInfo);
            }));
            #region 控制模式
            // The icon value is a resource key name. A mode without a case keeps the previous icon
            // key.
            this.LiveData.ControllerMode = liveData.ControllerMode;
            switch (this.LiveData.ControllerMode)
            {
                case ControlWorkingPattern.Fast:
                    this.LiveData.ControlModeIconSource = "highSpeedControlMode_ControlSetting_DrawingImage";
                    break;
                case ControlWorkingPattern.Standard:
                    this.LiveData.ControlModeIconSource = "standardControlMode_ControlSetting_DrawingImage";
                    break;
                case ControlWorkingPattern.Custom:
                    this.LiveData.ControlModeIconSource = "customControlMode_ControlSetting_DrawingImage";
                    break;
                default:
                    break;
            }
            #endregion


            #region 静音控制
            // Mute control enabled selects the passive icon, disabled the active icon.
            if (liveData.MuteControlEnable)
            {
                this.LiveData.MuteControlconSource = "passive_Control_DrawingImage";
            }
            else
            {
                this.LiveData.MuteControlconSource = "active_Control_DrawingImage";
            }
            #endregion

            //真空单位定型
            this.LiveData.VolumeTypeIsFixed = liveData.VolumeTypeIsFixed;
            // The fixed-volume-type indicator is shown only on gas boards, even though the flag
            // itself is copied for every board type.
            this.LiveData.ShowVolumeTypeIsFixed = liveData.VolumeTypeIsFixed && liveData.BoardType == ControllerBoardType.Gas;

            this.LiveData.SetPointLimitsEnable = liveData.SetPointLimitsEnable;   
            this.LiveData.AutoZeroEnable = liveData.AutoZeroEnable;   
            this.LiveData.ZeroEnable = liveData.ZeroEnable;
            this.LiveData.HeightCorrectionEnable = liveData.HeightCorrectionEnable;
            this.LiveData.TareEnable = liveData.TareEnable;
            this.LiveData.FilterEnable = liveData.FilterEnable;
            // The view property names differ from the packet's: control pressure rate comes from
            // SlewRateLimitEnable and vent rate from VentSlewRateLimitEnable.
            this.LiveData.ControlPressureRateEnable = liveData.SlewRateLimitEnable;
            this.LiveData.VentRateEnable = liveData.VentSlewRateLimitEnable;

            #region 量程选择模式
            // Any range selection mode other than Manual or Auto keeps the previous icon key.
            if (liveData.RangeSelectionMode == RangeSelectionMode.Manual)
            {
                this.LiveData.RangeModeIconSource = "manualRange_AutoStep_DrawingImage";
            }
            else if (liveData.RangeSelectionMode == RangeSelectionMode.Auto)
            {
                this.LiveData.RangeModeIconSource = "autoRange_AutoStep_DrawingImage";
            }
            #endregion
            #region 模块类型
            // Each module icon has a Black key for non-Dark themes and a White key for the Dark
            // theme. PMH uses its own icon only on gas boards and the int icon on liquid boards;
            // on any other board type it keeps the previous key.
            switch (liveData.ControllerPMType)
            {
                case BoardPMType.Unknown:
                case BoardPMType.Controlling:
                    this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme != ThemeType.Dark ? "intModule_Black_Range_DrawingImage" : "intModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.PMH:
                    if (liveData.BoardType == ControllerBoardType.Gas) //气体控制板
                    {
                        this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme != ThemeType.Dark ? "pmhModule_Black_Range_DrawingImage" : "pmhModule_White_Range_DrawingImage";
                    }
                    else if (liveData.BoardType == ControllerBoardType.Liquid) //液体控制板
                    {
                        this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme != ThemeType.Dark ? "intModule_Black_Range_DrawingImage" : "intModule_White_Range_DrawingImage";
                    }
                    break;
                case BoardPMType.PML:
                    this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme != ThemeType.Dark ? "pmlModule_Black_Range_DrawingImage" : "pmlModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.ExtA:
                case BoardPMType.ExtB:
                    this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme != ThemeType.Dark ? "extModule_Black_Range_DrawingImage" : "extModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.ATM:
                case BoardPMType.BPM:
                    this.LiveData.RangeSelectIconSource = UserConfig.Instance.Theme != ThemeType.Dark ? "atmModule_Black_Range_DrawingImage" : "atmModule_White_Range_DrawingImage";
                    break;
                default:
                    break;
            }
            #endregion
            //液体模块切换
            if(liveData.ControlStatus == ControllerRunningStatus.CtrlModuleChanging && liveData.ControlExecutinngProgress < 100)
            {
                if (isModuleChangingProcess)
                {
                    isModuleChangingProcess = false;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // Show is non-modal, so Invoke returns and packet handling continues while
                        // the dialog is up.
                        moduleChangingDialog = new ModuleChangingDialog();
                        moduleChangingDialog.Show();
                    }));
                }
            }
            else
            {
                // Runs for every packet that is not a change in progress, but only does work when
                // a dialog is actually open.
                if(moduleChangingDialog != null)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        moduleChangingDialog.Close();
                        // The owner of the closed dialog is activated, if there is one, so focus
                        // goes back to it.
                        Window mainWindow = Window.GetWindow(moduleChangingDialog).Owner;
                        if (mainWindow != null)
                        {
                            mainWindow.Activate();
                        }
                        moduleChangingDialog = null;
                    }));
                }
                // CtrlModuleChanging at 100 % progress means the change has finished. Measure is
                // sent so the controller does not stay in that combined state.
                if (liveData.ControlStatus == ControllerRunningStatus.CtrlModuleChanging)
                {
                    // Sent on every packet that reports CtrlModuleChanging at 100 % or above,
                    // until the reported status changes.
                    ControllerAPI.SetMeasure();
                }



                // Re-armed so the next module change opens a new dialog.
                isModuleChangingProcess = true;
            }

            // Booster dialog logic. A reciprocation dialog opens only while the expander is in the
            // Executing stage with error code 0. Any other expander report closes that dialog. A
            // positive error code then starts reset or error handling. When LoadVolumeExpanderInfo
            // is null, this whole block is skipped and no dialog changes state.
            if (liveData.LoadVolumeExpanderInfo != null && liveData.LoadVolumeExpanderInfo.ExecuteStage == ReciprocationExecuteStage.Executing && liveData.LoadVolumeExpanderInfo.ExpanderErrorCode == 0)
            {
                // This check runs on the receiving thread and is repeated inside the dispatcher
                // call. Several packets can be queued before the UI thread creates the dialog, and
                // only the first queued call should create it.
                if (this._ReciprocationDialog == null)
                {
                    // The control status of this packet is passed as an argument so the dialog
                    // gets the value from when the packet arrived. No dialog is opened while a
                    // window whose type name is FluidCircuitInfoWindow is open.
                    Application.Current.Dispatcher.Invoke(new Action<ControllerRunningStatus>((controlStatus) => {
                        Window fluidCircuitInfoWindow = Application.Current.Windows.Cast<System.Windows.Window>().FirstOrDefault(o => o.GetType().Name == "FluidCircuitInfoWindow");
                        if (fluidCircuitInfoWindow == null && this._ReciprocationDialog == null)
                        {
                            this._ReciprocationDialog = new IXVOTRA.UI.Views.Diglog.ReciprocationDialog(controlStatus);
                            this._ReciprocationDialog.Show();
                        }
                    }), liveData.ControlStatus);
                }
            }
            else if (liveData.LoadVolumeExpanderInfo != null )
            {
                // The expander info is present but not executing cleanly, so any open
                // reciprocation dialog is closed here. Its view model's choices then decide
                // whether to reset the expander or vent.
                if(this._ReciprocationDialog != null)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        (this._ReciprocationDialog?._ViewModel as IXVOTRA.UI.ViewModels.Dialog.ReciprocationDialogViewModel)?.Exist(true);
                        var vm = this._ReciprocationDialog?.DataContext as IXVOTRA.UI.ViewModels.Dialog.ReciprocationDialogViewModel;
                        // The field is cleared before acting on the choice, so a later executing
                        // packet can open a fresh dialog.
                        this._ReciprocationDialog = null;
                        // A null view model counts as no choice for both reset and vent.
                        if (vm != null ? vm.ExecuteResetLoad : false)
                        {
                            if (SystemAPI.LoadVolumeExpanderReset())
                            {
                                // BeginInvoke queues the modal resetting dialog, so the current
                                // Invoke returns before that dialog's message loop starts. Measure
                                // is sent whether the reset succeeded or failed.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    var dialog = new LoadVolumeExpanderResetingDialog();
                                    if (!dialog.ShowDialog().GetValueOrDefault())
                                    {
                                        LanguageResource LangRes = LanguageHelper.LanguageResource;
                                        InformationDialog dlg = new Framework.InformationDialog(LangRes["LAN_ReciprocatingPressureControl"], LangRes["LAN_LoadVolumeExpanderResetFail"], false);
                                        dlg.ShowDialog();
                                    }

                                    ControllerAPI.SetMeasure();
                                }));
                            }
                        }
                        else if (vm != null ? vm.ExecuteVent : false)
                        {
                            ControllerAPI.SetVent();
                        }
                    }));

                }
                // Only a positive error code starts error handling; a code of 0 here just means
                // the dialog above was closed. In this branch the info is not null.
                if (liveData.LoadVolumeExpanderInfo?.ExpanderErrorCode > 0)
                {
                    // Control or Vent is remembered so it can be restored after a successful
                    // reset; other states leave the last remembered value unchanged.
                    if(liveData.ControlStatus == ControllerRunningStatus.Control || liveData.ControlStatus == ControllerRunningStatus.Vent)
                    {
                        this.LoadVolumeExpanderErrorControlStatus = liveData.ControlStatus;
                    }
                    // Measure is sent on every packet that carries a positive error code, before
                    // any dialog logic.
                    ControllerAPI.SetMeasure();
                    

                    // The first error uses an automatic reset. The flag is cleared only after the
                    // controller accepts the reset, so a rejected reset leaves it true and the
                    // next error packet tries the automatic path again.
                    if (IsFirstLoadVolumeExpanderError)
                    {
                        if (loadVolumeExpanderResetingDialog == null)
                        {
                            // Queued with BeginInvoke so the modal dialog does not block the
                            // live-data thread. The inner null check stops queued copies from
                            // opening a second dialog, because the field is set before ShowDialog
                            // starts its message loop.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (SystemAPI.LoadVolumeExpanderReset())
                                {
                                    if (loadVolumeExpanderResetingDialog == null)
                                    {
                                        loadVolumeExpanderResetingDialog = new LoadVolumeExpanderResetingDialog();
                                        // A false or null dialog result counts as a failed reset:
                                        // an information message is shown and Measure is sent.
                                        if (!loadVolumeExpanderResetingDialog.ShowDialog().GetValueOrDefault())
                                        {
                                            LanguageResource LangRes = LanguageHelper.LanguageResource;
                                            InformationDialog dlg = new Framework.InformationDialog(LangRes["LAN_ReciprocatingPressureControl"], LangRes["LAN_LoadVolumeExpanderResetFail"], false);
                                            dlg.ShowDialog();
                                            ControllerAPI.SetMeasure();

                                        }
                                        else
                                        {
                                            // On a successful reset the remembered state is
                                            // restored; anything other than Control or Vent ends
                                            // in Measure.
                                            if (this.LoadVolumeExpanderErrorControlStatus == ControllerRunningStatus.Control)
                                            {
                                                ControllerAPI.SetControl();
                                            }
                                            else if (this.LoadVolumeExpanderErrorControlStatus == ControllerRunningStatus.Vent)
                                            {
                                                ControllerAPI.SetVent();
                                            }
                                            else
                                            {
                                                ControllerAPI.SetMeasure();
                                            }
                                            
                                        }
                                        IsFirstLoadVolumeExpanderError = false;
                                    }
                                }
                            }));
                        }
                    }
                    else
                    {
                        // Later errors show an error dialog, then ask whether to reset. Confirming
                        // and succeeding restores the remembered state, a failed reset falls back
                        // to Measure, and declining the question also sends Measure.
                        if (_ReciprocationErrorDialog == null)
                        {
                            // The nullable error code is passed as a dispatcher argument. It holds
                            // a value here because it is greater than 0, so it boxes to an int
                            // that matches Action<int>.
                            Application.Current.Dispatcher.BeginInvoke((Action<int>)((statecod) => {
                                // The expander code is first mapped to a system error code; for
                                // example 3 becomes 2007.
                                var error = NngMutualInfoHelper.GetSystemErrorMessage(ConvertReciprocationErrorCode(statecod));

                                // Checked again on the UI thread. While the modal chain below
                                // runs, packets queued behind it see a non-null field and skip, so
                                // only one chain runs at a time.
                                if (_ReciprocationErrorDialog == null)
                                {
                                    Configuration.LanguageResource LangRes = Configuration.LanguageHelper.LanguageResource;
                                    // The message is shown as the expander code, two spaces, then
                                    // the mapped text; for example code 3 shows "3  " followed by
                                    // the message for 2007.
                                    _ReciprocationErrorDialog = new Framework.ErrorInfoDialog(LangRes["ErrorMessage_1001"], $"{statecod}  {error}");

                                    if (_ReciprocationErrorDialog.ShowDialog().GetValueOrDefault())
                                    {
                                        var dialog = new QuestionDialog(LangRes["LAN_Tip"], LangRes["LAN_IsLoadVolumeExpanderReset"], "", "");
                                        if (dialog.ShowDialog().GetValueOrDefault())
                                        {
                                            if (SystemAPI.LoadVolumeExpanderReset())
                                            {
                                                // This local dialog is separate from the field of
                                                // the same name, so the automatic-reset guard above
                                                // is not affected.
                                                var loadVolumeExpanderResetingDialog = new LoadVolumeExpanderResetingDialog();
                                                if (!loadVolumeExpanderResetingDialog.ShowDialog().GetValueOrDefault())
                                                {
                                                    InformationDialog dlg = new Framework.InformationDialog(LangRes["LAN_ReciprocatingPressureControl"], LangRes["LAN_LoadVolumeExpanderResetFail"], false);
                                                    dlg.ShowDialog();
                                                    ControllerAPI.SetMeasure();
                                                }
                                                else
                                                {
                                                    if (this.LoadVolumeExpanderErrorControlStatus == ControllerRunningStatus.Control)
                                                    {
                                                        ControllerAPI.SetControl();
                                                    }
                                                    else if (this.LoadVolumeExpanderErrorControlStatus == ControllerRunningStatus.Vent)
                                                    {
                                                        ControllerAPI.SetVent();
                                                    }
                                                    else
                                                    {
                                                        ControllerAPI.SetMeasure();
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ControllerAPI.SetMeasure();
                                        }
                                    }

                                    // Cleared only after the whole chain of dialogs finishes,
                                    // which allows a new error dialog on a later packet.
                                    _ReciprocationErrorDialog = null;
                                }
                            }), liveData.LoadVolumeExpanderInfo?.ExpanderErrorCode);

                        }
                    }
                    
                }
            }

        }

        /// <summary>
        /// Runs on a timer thread. The S1 item is looked up on the UI dispatcher, and its supply
        /// alarm flag is flipped on each tick, so it alternates every 500 ms, for example shown at
        /// one tick and hidden at the next.
        /// </summary>
        private void RefreshSupplyAlarm(object state)
        {
            // If the list has no S1 entry, FirstOrDefault returns null. The toggle is then
            // skipped, but the timer is still re-armed.
            ExtendInfo extendInfo = new ExtendInfo();
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                extendInfo = ExtendInfoList.FirstOrDefault(o => o.Type == ExtendInfoType.S1);
            }));
            if (extendInfo != null)
            {
                extendInfo.IsShowSupplyAlarm = !extendInfo.IsShowSupplyAlarm;
            }
            // Re-armed as one-shot with a 500 ms due time and no period. The next tick is counted
            // from the end of this one, so callbacks never overlap.
            _SupplyAlarmTimer.Change(500, -1);
        }

        /// <summary>
        /// Opens the system settings window modally; its result triggers no further action.
        /// </summary>
        public override void SystemSettings()
        {
            SystemSettingWindow window = new SystemSettingWindow();
            if (window.ShowDialog().GetValueOrDefault())
            {
                
            }
        }

        /// <summary>
        /// Plays the key tone first when button tones are enabled in the user config, then opens
        /// the control center modally.
        /// </summary>
        public override void ControlCenter()
        {
            if(UserConfig.Instance.IsEnableButtonTone)
                SoundHelper.PlayKeyTone();
            ControlCenterWindow window = new ControlCenterWindow();
            window.ShowDialog();
        }

        /// <summary>
        /// Opens the application window modally.
        /// </summary>
        public override void AppSettings()
        {
            ApplicationWindow window = new ApplicationWindow();
            window.ShowDialog();
        }
        #endregion

        #region 功能函数
        /// <summary>
        /// Reads the current target info, lets the user enter a set point limited to Lrv..Urv, and
        /// sends it in the controller's current unit and pressure type. For example UnitText "kPa"
        /// is shown with a leading space as " kPa".
        /// </summary>
        private void EditSetPoint()
        {
            LanguageResource LangRes = LanguageHelper.LanguageResource;

            var controlInfo = ControllerAPI.GetTargetInfo();

            string strUnit = " " + controlInfo.UnitText;

            // 0 is passed when zero input is enabled and NaN otherwise; the keyboard range object
            // receives it as its zero value.
            double zero = controlInfo.InputZeroEnable ? 0 : double.NaN;

            SetpointKeyboard dlg = new Views.SetpointKeyboard(LangRes["LAN_SetPoint"], new MaterialDesignThemesBase.ValueRangeType(controlInfo.Lrv, controlInfo.Urv, strUnit, true, true, zero), controlInfo.TargetValueText);
            if (dlg.ShowDialog().Value)
            {
                // The keyboard returns text, parsed with double.Parse under the current culture.
                // The unit id and pressure type come from the target info read before the dialog
                // opened.
                var returnModel = ControllerAPI.SetTarget(double.Parse(dlg.ReturnValue), controlInfo.UnitId, controlInfo.PType, true);
                if (!returnModel.IsSuccess)
                {
                    // A failed set shows the system message that belongs to the returned code.
                    ErrorInfoDialog errDlg = new Framework.ErrorInfoDialog(LangRes["LAN_SetPoint"], NngMutualInfoHelper.GetSystemErrorMessage(returnModel.Code));
                    errDlg.ShowDialog();
                }
            }
            return;
        }

        /// <summary>
        /// After the unit window is confirmed, its view model's selected unit id is sent to the
        /// module API. A false result shows a "setting failed" message built from two language
        /// entries.
        /// </summary>
        private void SelectUnit()
        {
            LanguageResource LangRes = LanguageHelper.LanguageResource;
            SelectUnitWindow window = new SelectUnitWindow("", int.MinValue, true);
            if (window.ShowDialog().Value)
            {
                var result = IXVOTRA.NngClient.API.Module.ModuleAPI.SetCurrentRangeUnit((window.DataContext as ViewModels.SelectUnitViewModel).SelectUnitID);
                if (!result)
                {
                    InformationDialog dlg = new InformationDialog(LangRes["LAN_Setting"], CombineMultiLanguage(new List<string>() { LangRes["LAN_Setting"], LangRes["LAN_Failed"] }), false);
                    dlg.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Editing the value opens the same set point keyboard as EditSetPoint.
        /// </summary>
        private void EditValue()
        {
            EditSetPoint();
        }

        /// <summary>
        /// Requests vent; a false result shows the evacuate failure message.
        /// </summary>
        private void Vent()
        {
            var result = IXVOTRA.NngClient.API.ControllerAPI.SetVent();
            if (!result)
            {
                LanguageResource LangRes = LanguageHelper.LanguageResource;
                InformationDialog dlg = new InformationDialog(LangRes["LAN_Evacuate"], CombineMultiLanguage(new List<string>() { LangRes["LAN_Evacuate"], LangRes["LAN_Failed"] }), false);
                dlg.ShowDialog();
            }

        }

        /// <summary>
        /// Requests measure; a false result shows the measure failure message.
        /// </summary>
        private void Measure()
        {
            var result = IXVOTRA.NngClient.API.ControllerAPI.SetMeasure();
            if (!result)
            {
                LanguageResource LangRes = LanguageHelper.LanguageResource;
                InformationDialog dlg = new InformationDialog(LangRes["LAN_Measure"], CombineMultiLanguage(new List<string>() { LangRes["LAN_Measure"], LangRes["LAN_Failed"] }), false);
                dlg.ShowDialog();
            }

        }

        /// <summary>
        /// Requests control; this call returns a result with a code, and on failure the system
        /// message for that code is shown.
        /// </summary>
        private void Control()
        {
            var result = IXVOTRA.NngClient.API.ControllerAPI.SetControl();
            if (!result.IsSuccess)
            {
                LanguageResource LangRes = LanguageHelper.LanguageResource;
                ErrorInfoDialog dlg = new Framework.ErrorInfoDialog(LangRes["LAN_Control"], NngMutualInfoHelper.GetSystemErrorMessage(result.Code));
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Does nothing when zeroing is disabled in the last packet. If the controller reports that
        /// venting is needed first, only a tip with the current value and unit is shown, for
        /// example value "12.3" and unit "kPa" give "(12.3 kPa)" in the tip. Otherwise the zero
        /// dialog runs, and a false or null result shows the failure message.
        /// </summary>
        private void Zero()
        {
            if (!this.LiveData.ZeroEnable)
                return;
            string value = string.Empty;
            string unit = string.Empty;
            var result = IXVOTRA.NngClient.API.ControllerAPI.GetVentBeforeZero(out value, out unit);
            if (result)
            {
                LanguageResource LangRes = LanguageHelper.LanguageResource;
                string content = string.Format(LangRes["LAN_ZeroHighPressureTip"], "(" + value + " " + unit + ")");
                InformationDialog dlg = new InformationDialog(LangRes["LAN_Tip"], content, false);
                dlg.ShowDialog();
            }
            else
            {
                IXVOTRA.UI.Views.Diglog.ZeroDialog dialog = new IXVOTRA.UI.Views.Diglog.ZeroDialog();

                if (!dialog.ShowDialog().GetValueOrDefault())
                {
                    LanguageResource LangRes = LanguageHelper.LanguageResource;
                    InformationDialog dlg = new InformationDialog(LangRes["LAN_ZeroClearing"], CombineMultiLanguage(new List<string>() { LangRes["LAN_ZeroClearing"], LangRes["LAN_Failed"] }), false);
                    dlg.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Opens the extend info selection window modally.
        /// </summary>
        private void EditExtendInfo()
        {
            SelectExtendInfoWindow window = new SelectExtendInfoWindow();
            window.ShowDialog();
        }

        /// <summary>
        /// Opens the parameter preview window modally.
        /// </summary>
        private void ControlSetting()
        {
            ParamsPreviewWindow window = new ParamsPreviewWindow();
            window.ShowDialog();
        }

        /// <summary>
        /// Opens the measure settings window modally with an empty string argument.
        /// </summary>
        private void MeasureSetting()
        {
            MeasureSettingWindow window = new MeasureSettingWindow("");
            window.ShowDialog();
        }

        /// <summary>
        /// Steps the set point back. Code 2011 opens the over-range tip, where the returned
        /// parameters are joined with ", " (for example "a" and "b" give "a, b"); any other failure
        /// code shows its system message.
        /// </summary>
        private void SetMoveToThePrevious()
        {
            var result = IXVOTRA.NngClient.API.ControllerAPI.SetMoveToThePrevious();
            if (!result.IsSuccess)
            {
                LanguageResource LangRes = LanguageHelper.LanguageResource;
                if (result.Code == 2011)
                {
                    string unit = string.Join(", ", result.Parameters);
                    string strTip = string.Format(LangRes["LAN_SetPointOverRangeTip"], unit);
                    SetPointOverRangeTipWindow window = new SetPointOverRangeTipWindow();
                    window.SetPointOverRangeTip = strTip;
                    window.ShowDialog();
                }
                else
                {
                    string msg = NngMutualInfoHelper.GetSystemErrorMessage(result.Code);
                    ErrorInfoDialog dlg = new ErrorInfoDialog(LangRes["LAN_Tip"], msg);
                    dlg.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Steps the set point forward; failures are handled the same way as for the previous step,
        /// with code 2011 going to the over-range tip.
        /// </summary>
        private void SetMoveToTheNext()
        {
            var result = IXVOTRA.NngClient.API.ControllerAPI.SetMoveToTheNext();
            if (!result.IsSuccess)
            {
                LanguageResource LangRes = LanguageHelper.LanguageResource;
                if (result.Code == 2011)
                {
                    string unit = string.Join(", ", result.Parameters);
                    string strTip = string.Format(LangRes["LAN_SetPointOverRangeTip"], unit);
                    SetPointOverRangeTipWindow window = new SetPointOverRangeTipWindow();
                    window.SetPointOverRangeTip = strTip;
                    window.ShowDialog();
                }
                else
                {
                    string msg = NngMutualInfoHelper.GetSystemErrorMessage(result.Code);
                    ErrorInfoDialog dlg = new ErrorInfoDialog(LangRes["LAN_Tip"], msg);
                    dlg.ShowDialog();
                }
            }
        }

        /// <summary>
        /// In value-step mode a keyboard limited to the controller's LRV..URV edits the step, and
        /// the current step text is shown first. The parsed value is sent with the unit id from the
        /// latest packet.
        /// </summary>
        private void SetStepValue()
        {
            if (IsStepMode)
            {
                LanguageResource LangRes = LanguageHelper.LanguageResource;
                var rangeInfo = ControllerAPI.GetValueStepModeRange();
                Framework.DigitalKeyboard dlg = new Framework.DigitalKeyboard(LangRes["LAN_StepValue"], new MaterialDesignThemesBase.ValueRangeType(rangeInfo.LRV, rangeInfo.URV), this.LiveData.ManualStepValueText);
                if (dlg.ShowDialog().Value)
                {
                    bool result = ControllerAPI.SetValueStepModeStep(double.Parse(dlg.ReturnValue), this.LiveData.UnitID);
                    if (!result)
                    {
                        InformationDialog InfoDlg = new InformationDialog(LangRes["LAN_Tip"], CombineMultiLanguage(new List<string>() { LangRes["LAN_Setting"], LangRes["LAN_Failed"] }), false);
                        InfoDlg.ShowDialog();
                    }
                }
            }
            else
            {
                // In custom-step mode the current points are turned into strings for the editor.
                // The unit id and pressure type are captured before the window opens and sent back
                // with the edited points.
                var stepPointsSetting = ControllerAPI.GetCustomStepPointsSetting();
                List<string> stepPoints = new List<string>();
                int unitId = stepPointsSetting.UnitId;
                PressureType pType = stepPointsSetting.PType;
                for (int i = 0; i < stepPointsSetting.Points.Count; i++)
                {
                    stepPoints.Add(stepPointsSetting.Points[i].PointValue.ToString());
                }
                SetPointsWindow window = new SetPointsWindow(stepPoints, stepPointsSetting.LRV, stepPointsSetting.URV, stepPointsSetting.UnitText);
                if (window.ShowDialog().Value)
                {
                    // The edited points come back as strings and are parsed with double.Parse,
                    // keeping the order in which the editor lists them.
                    var pointsList = (window.DataContext as ViewModels.SetPointsViewModel)._DataInfos;

                    IXVOTRA.NngComm.BusinessModel.Controller.NngCustomStepPoints customPoints = new IXVOTRA.NngComm.BusinessModel.Controller.NngCustomStepPoints();
                    customPoints.UnitId = unitId;
                    customPoints.PType = pType;
                    foreach (var item in pointsList)
                    {
                        customPoints.Points.Add(double.Parse(item));
                    }
                    ControllerAPI.SetCustomStepPoints(customPoints);

                }
            }
        }

        /// <summary>
        /// 往复增压转换错误码
        /// </summary>
        private int ConvertReciprocationErrorCode(int statecode)
        {
            // Maps the expander error code to a system error code; any code without a case, for
            // example 0 or 9, keeps 2009, while 5 becomes 2010.
            var code = 2009;
            switch (statecode)
            {
                //蓄气罐未达到目标压力
                case 1:
                    code = 2005;
                    break;
                //蓄气罐超压释放时间
                case 2:
                    code = 2006;
                    break;
                //控压超时
                case 3:
                    code = 2007;
                    break;
                //放空超时
                case 4:
                    code = 2008;
                    break;
                //执行器维护未接上
                case 5:
                    code = 2010;
                    break;
                default:
                    break;
            }
            return code;
        }

        /// <summary>
        /// Enter sends Vent, Left or Up steps to the previous point, Right or Down steps to the
        /// next point, and every other key is ignored.
        /// </summary>
        private void KeyDown(Key key)
        {
            switch (key)
            {
                case Key.Enter:
                    this.Vent();
                    break;

                case Key.Left:
                case Key.Up:
                    this.SetMoveToThePrevious();
                    break;

                case Key.Right:
                case Key.Down:
                    this.SetMoveToTheNext();
                    break;

                default:
                    break;

            }
        }

        #endregion
    }
}
