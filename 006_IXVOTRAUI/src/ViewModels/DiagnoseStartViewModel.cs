/*
 * A WPF view model for a page that runs one controller process diagnostic, picked by a text key
 * given to the constructor. The key sets the page title and the test type sent to the controller.
 * Start, the external start/stop event and the navigation overrides drive the controller's
 * diagnostic mode. Live data from ControllerAPI updates the bound LiveData and LiquidCircuitInfo.
 * IsValidateProgress and IsInProgress mark a running test, and when the reported progress reaches
 * 100 or more the result is shown in a dialog.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.UI.MasterStyle;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class DiagnoseStartViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Kept so that titles and dialog captions can use the raw key as a resource key later.
        /// </summary>
        string _DiagnoseTypeText = string.Empty;
        ControllerProcessTestType _DiagnoseType = ControllerProcessTestType.Unknow;
        LiveData _LiveData = new LiveData();
        LiquidCircuitInfo _LiquidCircuitInfo = new LiquidCircuitInfo();
        string _Title;
        bool _IsInProgress;
        /// <summary>
        /// Starts true and is set to false by the external start/stop event, never back to true
        /// here, so after that event the completion dialog is no longer shown for this page.
        /// </summary>
        bool isShowSuccess = true;
        /// <summary>
        /// True from the moment a test is started until its completion has been handled; only while
        /// it is set does ReceiveLiveData look for a finished test.
        /// </summary>
        bool IsValidateProgress = false;

        public DiagnoseStartViewModel(string param)
        {
            StartCommand = new RelayCommand(Start);
            StopCommand = new RelayCommand(Stop);
            _DiagnoseTypeText = param;
            // InitData must run before any start path, because both Start and the external event
            // send _DiagnoseType to the controller.
            InitData(param);

            ControllerAPI.LiveDataReceived += ReceiveLiveData;
            // Resets the shown progress so the page opens at 0 rather than whatever the LiveData
            // instance held.
            LiveData.ControlExecutinngProgress = 0;

            // This and LiveDataReceived stay subscribed until GoBack or GoHomepage removes them.
            SystemAPI.ProcessDiagnosticUIStartOrStopEvent += SystemAPI_ProcessDiagnosticUIStartOrStopEvent;
        }
        /// <summary>
        /// 流程诊断启动或终止界面
        /// </summary>
        public void SystemAPI_ProcessDiagnosticUIStartOrStopEvent()
        {
            // A test started or stopped through this event finishes without a result dialog.
            isShowSuccess = false;
            // Removing before adding keeps the handler from being attached twice when it is
            // already subscribed once.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
            if (IsInProgress)
            {
                StopTest();
            }
            else
            {
                // Same controller calls as Start, but with no SetMeasure and no confirmation
                // dialog.
                IsValidateProgress = true;
                IsInProgress = true;
                ControllerAPI.EntryProcessDiagnostic();
                ControllerAPI.SetProcessDiagnosticItem((byte)_DiagnoseType);
            }
        }
        /// <summary>
        /// Maps the page key to a localized title and a controller test type; for example
        /// "PumpTest" gives the "LAN_PumpTest" title and PumpTest_200.
        /// </summary>
        private void InitData(string diagnoseType)
        {
            LanguageResource language = LanguageHelper.LanguageResource;
            switch (diagnoseType)
            {
                case "SensorZeroDetection":
                    Title = language["LAN_SensorZeroDetection"];
                    _DiagnoseType = ControllerProcessTestType.SensorZeroPointDetection_150;
                    break;
                case "SpeedRegulationTestOfLiquidPumpMotor":
                    Title = language["LAN_SpeedRegulationTestOfLiquidPumpMotor"];
                    _DiagnoseType = ControllerProcessTestType.LiquidPumpAdjustSpeed_104;
                    break;
                case "BoosterCylinderMotorSpeedTest":
                    Title = language["LAN_BoosterCylinderMotorSpeedTest"];
                    _DiagnoseType = ControllerProcessTestType.BoosterCylinderMotorSpeed_115;
                    break;
                case "AccumulatorChargingPressureTest":
                    Title = language["LAN_AccumulatorChargingPressureTest"];
                    _DiagnoseType = ControllerProcessTestType.AccumulatorChargingPressure_105;
                    break;
                case "LiquidPumpEfficiencyTest":
                    Title = language["LAN_LiquidPumpEfficiencyTest"];
                    _DiagnoseType = ControllerProcessTestType.LiquidPumpEfficiency_103;
                    break;
                case "InitialInspectionOfComponents":
                    Title = language["LAN_InitialInspectionOfComponents"];
                    _DiagnoseType = ControllerProcessTestType.ComponentInitialTest_120;
                    break;
                case "CapacitanceDeletionRulerMeasurement":
                    Title = language["LAN_CapacitanceDeletionRulerMeasurement"];
                    _DiagnoseType = ControllerProcessTestType.GridRulerMeasurement_106;
                    break;
                case "PumpTest":
                    Title = language["LAN_PumpTest"];
                    _DiagnoseType = ControllerProcessTestType.PumpTest_200;
                    break;
                case "LowPressureModulePressureLeakAndDrainTest":
                    Title = language["LAN_LowPressureModulePressureLeakAndDrainTest"];
                    _DiagnoseType = ControllerProcessTestType.LowLeakAndEmpty_101;
                    break;
                case "HighPressureModulePressureLeakAndDrainTest":
                    Title = language["LAN_HighPressureModulePressureLeakAndDrainTest"];
                    _DiagnoseType = ControllerProcessTestType.HighLeakAndEmpty_102;
                    break;
                case "HydraulicPlateSelfDiagnosis":
                    Title = language["LAN_HydraulicPlateSelfDiagnosis"];
                    _DiagnoseType = ControllerProcessTestType.LiquidSelfDiagnosis_121;
                    break;
                case "RunningInOfBoosterCylinderPiston":
                    Title = language["LAN_RunningInOfBoosterCylinderPiston"];
                    _DiagnoseType = ControllerProcessTestType.BoosterCylinderPistonRunningIn_114;
                    break;
                case "PressureControl":
                    Title = language["LAN_PressureControl"];
                    _DiagnoseType = ControllerProcessTestType.PressureControl_130;
                    break;
                default:
                    // An unknown key is used as the resource key itself, and the type stays
                    // Unknow.
                    Title = language[diagnoseType];
                    _DiagnoseType = ControllerProcessTestType.Unknow;
                    break;
            }
        }

        /// <summary>
        /// Copies the incoming sample into the bound LiveData, checks whether a started test has
        /// finished, then forwards any liquid circuit data.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            LiveData.UnitID = liveData.UnitID;
            LiveData.UnitText = liveData.UnitText;
            LiveData.ControlStatus = liveData.ControlStatus;
            // Progress is only copied while the controller is in ProcessTest, so in other states
            // the last shown progress remains.
            if (LiveData.ControlStatus == ControllerRunningStatus.ProcessTest)
                LiveData.ControlExecutinngProgress = liveData.ControlExecutinngProgress;

            if (IsValidateProgress)
            {
                // A finished test is reported as a progress of 100 or more while in ProcessTest.
                if (LiveData.ControlStatus == ControllerRunningStatus.ProcessTest
                && LiveData.ControlExecutinngProgress >= 100)
                {
                    // Runs on the UI dispatcher because it creates dialogs and sets bound
                    // properties; the modal dialog keeps this call waiting until it is closed.
                    App.Current.Dispatcher.Invoke(() =>
                    {
                        LanguageResource language = LanguageHelper.LanguageResource;
                        string title = language[_DiagnoseTypeText];
                        string message = string.Empty;
                        bool isSuccess = true;
                        // Exactly 100 counts as success; any higher value counts as failure, and
                        // its text comes from the controller.
                        if (LiveData.ControlExecutinngProgress == 100)
                        {
                            // The messages are requested here, but only the localized success tip
                            // is shown.
                            ControllerAPI.GetNngProcessDiagnosticMessages((byte)_DiagnoseType);
                            message = language["LAN_DiagnoseSuccessTip"];
                            // For the accumulator test only, the success text gets an extra line
                            // with the Accumulator value and unit from the sample's RealTimeInfo,
                            // if that entry exists.
                            if (_DiagnoseType == ControllerProcessTestType.AccumulatorChargingPressure_105)
                            {
                                var info = liveData.RealTimeInfo.FirstOrDefault(o => o.Type == ExtendInfoType.Accumulator);
                                if (info != null)
                                {
                                    message += "\r\n" + language["LAN_RunningInfo_Ac"] + language["LAN_Colon"] + " " + info.ValueText + info.UnitText;
                                }
                            }
                            isSuccess = true;

                        }
                        else if (LiveData.ControlExecutinngProgress > 100)
                        {
                            message = ControllerAPI.GetNngProcessDiagnosticMessages((byte)_DiagnoseType).DiagnosticMessage;
                            isSuccess = false;
                        }
                        // Cleared before the dialog opens, so the Start/Stop bindings change even
                        // while the result is still on screen.
                        IsInProgress = false;
                        if (isShowSuccess)
                        {
                            InformationDialog infoDialog = new InformationDialog(title, message, isSuccess);
                            infoDialog.ShowDialog();
                        }
                        // Cleared last, once the dialog has closed, so this sample's result is
                        // handled once.
                        IsValidateProgress = false;
                    });
                }
            }

            if (liveData.LiquidCircuitInfo != null)
            {

                ReceiveLiquidCircuitInfo(liveData.LiquidCircuitInfo);
            }
        }

        /// <summary>
        /// Copies the controller's circuit values, mostly their text forms, into the bound
        /// LiquidCircuitInfo one field at a time.
        /// </summary>
        private void ReceiveLiquidCircuitInfo(IXVOTRA.NngComm.BusinessModel.Controller.LiquidCircuitInfo info)
        {
            // PistonOut is filled from the piston output text.
            LiquidCircuitInfo.PistonOut = info.PistonOutText;
            LiquidCircuitInfo.PistonPos = info.PistonPosText;
            LiquidCircuitInfo.PistonRpm = info.PistonRpm;
            LiquidCircuitInfo.PumpOut = info.PumpOutText;
            LiquidCircuitInfo.PumpRpm = info.PumpRpm;
            LiquidCircuitInfo.PumpCurrent = info.PumpCurrentText;
            LiquidCircuitInfo.Viso = info.Viso;
            // The boolean is shown as the text "on" or "off" next to the raw value.
            LiquidCircuitInfo.VisoText = info.Viso ? "on" : "off";
            LiquidCircuitInfo.VinH = info.VinHText;
            LiquidCircuitInfo.VoutH = info.VoutHText;
            LiquidCircuitInfo.VinL = info.VinLText;
            LiquidCircuitInfo.VoutL = info.VoutLText;
            LiquidCircuitInfo.Pctl = info.PctlText;
            LiquidCircuitInfo.PMH = info.PMHText;
            LiquidCircuitInfo.PML = info.PMLText;
            LiquidCircuitInfo.Pin = info.PinText;
        }

        /// <summary>
        /// 退回
        /// </summary>
        public override void GoBack()
        {
            // While a test runs, the user must confirm leaving; declining keeps the page, the test
            // and both subscriptions as they are.
            if (IsInProgress)
            {
                LanguageResource language = LanguageHelper.LanguageResource;
                QuestionDialog questionDialog = new QuestionDialog(language["LAN_DiagnoseTest"], language["LAN_DiagnoseReturnTip"]);
                // Confirming stops the test in the controller first, then removes both handlers so
                // the page gets no more events.
                if (questionDialog.ShowDialog().Value)
                {
                    StopTest();
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    SystemAPI.ProcessDiagnosticUIStartOrStopEvent -= SystemAPI_ProcessDiagnosticUIStartOrStopEvent;
                    base.GoBack();
                }
            }
            else
            {
                // With no test running, the handlers are removed and StopTest is still sent before
                // leaving.
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                SystemAPI.ProcessDiagnosticUIStartOrStopEvent -= SystemAPI_ProcessDiagnosticUIStartOrStopEvent;
                StopTest();
                base.GoBack();
            }
        }
        /// <summary>
        /// 退回首页
        /// </summary>
        public override void GoHomepage()
        {
            // Same flow as GoBack, but it ends on the home page.
            if (IsInProgress)
            {
                LanguageResource language = LanguageHelper.LanguageResource;
                QuestionDialog questionDialog = new QuestionDialog(language["LAN_DiagnoseTest"], language["LAN_DiagnoseReturnTip"]);
                if (questionDialog.ShowDialog().Value)
                {
                    StopTest();
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    SystemAPI.ProcessDiagnosticUIStartOrStopEvent -= SystemAPI_ProcessDiagnosticUIStartOrStopEvent;
                    base.GoHomepage();
                }
            }
            else
            {
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                SystemAPI.ProcessDiagnosticUIStartOrStopEvent -= SystemAPI_ProcessDiagnosticUIStartOrStopEvent;
                StopTest();
                base.GoHomepage();
            }
        }
        /// <summary>
        /// 启动
        /// </summary>
        private void Start()
        {
            // Start puts the controller in measure mode before asking; a cancelled dialog leaves
            // that call sent but starts no test.
            LanguageResource language = LanguageHelper.LanguageResource;
            ControllerAPI.SetMeasure();
            WarningInfoDialog infoDialog = new WarningInfoDialog(language[_DiagnoseTypeText], language["LAN_SelfCalibrationStartTip"], true);
            if (infoDialog.ShowDialog().Value)
            {
                // Enter diagnostic mode first, then choose the item; the flags are set only after
                // both calls.
                ControllerAPI.EntryProcessDiagnostic();
                ControllerAPI.SetProcessDiagnosticItem((byte)_DiagnoseType);
                IsValidateProgress = true;
                IsInProgress = true;
            }
        }
        /// <summary>
        /// 停止
        /// </summary>
        private void Stop()
        {
            StopTest();
        }
        /// <summary>
        /// Leaves diagnostic mode by way of measure mode and clears IsInProgress, but
        /// IsValidateProgress stays as it was.
        /// </summary>
        private void StopTest()
        {
            IsInProgress = false;
            ControllerAPI.SetMeasure();
            ControllerAPI.ExitProcessDiagnostic();
        }

        public ICommand StartCommand { get; private set; }
        public ICommand StopCommand { get; private set; }

        public string Title { get => _Title; set => SetProperty(ref _Title, value); }
        public bool IsInProgress { get => _IsInProgress; set => SetProperty(ref _IsInProgress, value); }

        /// <summary>
        /// 数据
        /// </summary>
        public LiveData LiveData { get => _LiveData; set => SetProperty(ref _LiveData, value); }

        public LiquidCircuitInfo LiquidCircuitInfo
        {
            get { return _LiquidCircuitInfo; }
            set { SetProperty(ref _LiquidCircuitInfo, value); }
        }
    }
}
