/*
 * Drives the gas-circuit valve self-calibration screen. The constructor loads the last calibration
 * date, pump support, board category and the air-supply and vacuum hint texts from ServiceAPI and
 * ControllerAPI, enters self-calibration mode and attaches ReceiveLiveData to the controller's
 * live data. Start re-arms the isFirstFinish latch and starts auto-tune; ReceiveLiveData clears
 * the latch once it has handled a finished run or an open front door, so each started run is
 * reported at most once. GoBack and GoHomepage are the exits: each leaves self-calibration mode,
 * detaches the handler and navigates, but a running job is first stopped only after the user
 * confirms.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using IXVOTRA.NngClient.Model;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// View model for the gas-valve self-calibration screen. It puts the controller into
    /// self-calibration mode on construction and leaves it when the user navigates
    /// away.
    /// </summary>
    public class GasAutoCalibrationViewModel : WindowViewModelMainBase
    {
        #region properties
        public ICommand StartCommand { get; private set; }
        public ICommand StopCommand { get; private set; }
        public ICommand RestoreFactoryCommand { get; private set; }

        /// <summary>
        /// Calibration role passed to the constructor; every ServiceAPI call here that starts,
        /// stops or dates a calibration is scoped by it.
        /// </summary>
        private NngCalibrationRole _Role;
        private string _DateTipText;
        /// <summary>
        /// Label shown before the date, built from the last-calibration-date resource followed by
        /// the colon resource.
        /// </summary>
        public string DateTipText
        {
            get => _DateTipText;
            set
            {
                SetProperty(ref _DateTipText, value);
            }
        }

        private string _DateText = "2022/11/05";
        /// <summary>
        /// Displayed calibration date, overwritten in the constructor and re-read after a run
        /// finishes or a factory restore succeeds.
        /// </summary>
        public string DateText
        {
            get => _DateText;
            set
            {
                SetProperty(ref _DateText, value);
            }
        }

        bool _IsInProgress;
        /// <summary>
        /// Set by Start and cleared by StopCalibration; the navigation overrides use it to decide
        /// whether to ask before leaving, and ReceiveLiveData uses it to stop when the front door
        /// opens.
        /// </summary>
        public bool IsInProgress
        {
            get => _IsInProgress;
            set
            {
                SetProperty(ref _IsInProgress, value);
            }
        }

        private LiveData _LiveData = new LiveData();
        /// <summary>
        /// ReceiveLiveData copies values into this instance field by field instead of assigning a
        /// new object, so the setter does not run for live updates.
        /// </summary>
        public LiveData LiveData
        {
            get => _LiveData;
            set
            {
                SetProperty(ref _LiveData, value);
            }
        }

        private GasCircuitInfo _GasCircuitInfo = new GasCircuitInfo();
        /// <summary>
        /// Like LiveData, this instance is updated in place by ReceiveGasCircuitInfo.
        /// </summary>
        public GasCircuitInfo GasCircuitInfo
        {
            get => _GasCircuitInfo;
            set
            {
                SetProperty(ref _GasCircuitInfo, value);
            }
        }

        private bool _IsPumpAssemblySupport;
        /// <summary>
        /// Read once from live data in the constructor; when false, Start shows a warning that must
        /// be accepted before auto-tune begins.
        /// </summary>
        public bool IsPumpAssemblySupport
        {
            get => _IsPumpAssemblySupport;
            set
            {
                SetProperty(ref _IsPumpAssemblySupport, value);
            }
        }

        private bool _IsShowAirSupplyTip;
        /// <summary>
        /// True only when the service returns a non-empty supply range; otherwise the air-supply
        /// hint stays hidden.
        /// </summary>
        public bool IsShowAirSupplyTip
        {
            get => _IsShowAirSupplyTip;
            set => SetProperty(ref _IsShowAirSupplyTip, value);
        }

        string _AirSupplyTipText = string.Empty;
        public string AirSupplyTipText
        {
            get => _AirSupplyTipText;
            set => SetProperty(ref _AirSupplyTipText, value);
        }

        string _VacuumTipText = string.Empty;
        /// <summary>
        /// Unlike the air-supply hint, this is formatted even when the vacuum range is empty, so
        /// the placeholder is filled with an empty string.
        /// </summary>
        public string VacuumTipText
        {
            get => _VacuumTipText;
            set => SetProperty(ref _VacuumTipText, value);
        }

        ControlBoardCategory _ControlBoardCategory = ControlBoardCategory.Unkown;
        public ControlBoardCategory ControlBoardCategory
        {
            get => _ControlBoardCategory;
            set => SetProperty(ref _ControlBoardCategory, value);
        }

        private bool _IsUserRole;
        public bool IsUserRole
        {
            get => _IsUserRole;
            set => SetProperty(ref _IsUserRole, value);
        }
        #endregion


        /// <summary>
        /// Fields the live-data handler reads, such as _Role and LiveData, are all set before the
        /// handler is attached at the end.
        /// </summary>
        public GasAutoCalibrationViewModel(NngCalibrationRole role)
        {
            StartCommand = new RelayCommand(Start);
            StopCommand = new RelayCommand(Stop);
            RestoreFactoryCommand = new RelayCommand(RestoreFatory);
            _Role = role;
            IsUserRole = role == NngCalibrationRole.User;

            var res = LanguageHelper.LanguageResource;
            DateTipText = CombineMultiLanguage(new List<string>() { res["LAN_LastSelfCalibrationDate"], res["LAN_Colon"] });
            // A null date means no calibration is recorded and shows the placeholder; otherwise
            // yyyy/MM/dd pads month and day to two digits.
            DateTime? date = ServiceAPI.GetAutoTuningTime(_Role);
            DateText = date == null ? "----/--/--" : date.Value.ToString("yyyy/MM/dd");

            var liveData = ControllerAPI.GetLiveData();
            IsPumpAssemblySupport = liveData.IsPumpAssemblySupport;
            ControlBoardCategory = liveData.ControlBoardCategory;

            // A null or empty range hides the air-supply hint rather than showing it with an empty
            // value.
            string airSupplyRange = ServiceAPI.GetAutoTuneSupplyRange();
            if (!string.IsNullOrEmpty(airSupplyRange))
            {
                AirSupplyTipText = string.Format(res["LAN_AutoCalibrationAirSupplyTip"], airSupplyRange);
                IsShowAirSupplyTip = true;
            }
            else
            {
                IsShowAirSupplyTip = false;
            }

            string vacuumRange = ServiceAPI.GetAutoTuneVaccumRange();
            VacuumTipText = string.Format(res["LAN_AutoCalibrationVacuumTip"], vacuumRange);
            //进入气路自校准
            ControllerAPI.EntrySelfCalibration();

            // The handler stays attached until GoBack or GoHomepage removes it.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;


        }

        /// <summary>
        /// Latch so a finished status that repeats in later live-data frames triggers only one
        /// dialog and one stop; Start sets it back to true.
        /// </summary>
        bool isFirstFinish = true;
        /// <summary>
        /// Copies the status into LiveData, checks for completion or an open front door, then
        /// forwards gas circuit values on every frame.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            LiveData.ValueText = liveData.ValueText;
            LiveData.UnitID = liveData.UnitID;
            LiveData.UnitText = liveData.UnitText;
            LiveData.ControlStatus = liveData.ControlStatus;
            LiveData.ControlExecutinngProgress = liveData.ControlExecutinngProgress;

            // Completion is the valve calibration (auto-tune) status with a progress of at least 100.
            // Exactly 100 means success; a value above 100 is an error code, for example 131
            // selects LAN_AutoTuneError131.
            if (isFirstFinish && LiveData.ControlStatus == ControllerRunningStatus.CtrlValveCalibration && LiveData.ControlExecutinngProgress >= 100)
            {
                // Dispatcher.Invoke runs the dialog work on the UI thread and returns only after
                // the modal dialog closes.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var res = LanguageHelper.LanguageResource;
                    string title = res["LAN_ValvesSelfCalibration"];
                    string msg = string.Empty;
                    bool iscorrect = true;
                    if (LiveData.ControlExecutinngProgress == 100)
                    {
                        msg = res["LAN_SelfCalibrationEnd"];
                        iscorrect = true;
                        // The date is saved before it is re-read below, so DateText shows the new
                        // date after a successful run.
                        ServiceAPI.SetAutoTuningTime(_Role, DateTime.Now);
                    }
                    else if (LiveData.ControlExecutinngProgress > 100)
                    {
                        // Error code 125, for example, has no dedicated resource and gets the
                        // generic LAN_SelfCalibrationError text.
                        msg = $"{res["LAN_ErrorCode"]} {LiveData.ControlExecutinngProgress} {GetAutoTuneErrorText(LiveData.ControlExecutinngProgress)}";
                        // Valve failure lines come from the raw liveData flags and are appended V6
                        // first, then V2.
                        if (liveData.V6Error)
                            msg += "\r\n" + string.Format(res["LAN_ValveFailureTip"], "V6");
                        if (liveData.V2Error)
                            msg += "\r\n" + string.Format(res["LAN_ValveFailureTip"], "V2");

                        iscorrect = false;
                    }

                    // Runs for both outcomes; the date is re-read afterwards, so a failed run
                    // leaves the previous date on screen.
                    StopCalibration();
                    DateTime? date = ServiceAPI.GetAutoTuningTime(_Role);
                    DateText = date == null ? "----/--/--" : date.Value.ToString("yyyy/MM/dd");
                    InformationDialog dialog = new InformationDialog(title, msg, iscorrect);
                    // Cleared before ShowDialog, so handlers that run while the modal dialog is
                    // open already see it false.
                    isFirstFinish = false;
                    dialog.ShowDialog();
                });

            }
            else if (IsInProgress && isFirstFinish && liveData.FrontDoorIsOpened)
            {
                // A run interrupted by the open front door stops without a dialog, and the latch
                // prevents a second stop.
                StopCalibration();
                isFirstFinish = false;
            }
            // Gas circuit values are refreshed regardless of which branch above ran.
            if (liveData.GasControlInfo != null)
            {
                ReceiveGasCircuitInfo(liveData.GasControlInfo);
            }
        }
        private void ReceiveGasCircuitInfo(GasControlInfo info)
        {
            GasCircuitInfo.S1Text = info.S1Text;
            GasCircuitInfo.S2Text = info.S2Text;
            GasCircuitInfo.VInText = info.VInText;
            GasCircuitInfo.VOutText = info.VOutText;
        }

        /// <summary>
        /// Codes 110, 111, 120, 131, 132 and 133 map to their own resources; any other code gets
        /// the generic self-calibration error text.
        /// </summary>
        private string GetAutoTuneErrorText(int errorCode)
        {
            string text = string.Empty;
            var rd = LanguageHelper.LanguageResource;
            switch (errorCode)
            {
                case 110:
                    text = rd["LAN_AutoTuneError110"];
                    break;
                case 111:
                    text = rd["LAN_AutoTuneError111"];
                    break;
                case 120:
                    text = rd["LAN_AutoTuneError120"];
                    break;
                case 131:
                    text = rd["LAN_AutoTuneError131"];
                    break;
                case 132:
                    text = rd["LAN_AutoTuneError132"];
                    break;
                case 133:
                    text = rd["LAN_AutoTuneError133"];
                    break;
                default:
                    text = rd["LAN_SelfCalibrationError"];
                    break;
            }
            return text;
        }

        /// <summary>
        /// Without pump assembly support, declining the warning leaves IsInProgress and the latch
        /// unchanged and nothing is started.
        /// </summary>
        private void Start()
        {
            var rd = LanguageHelper.LanguageResource;
            if (!IsPumpAssemblySupport)
            {
                string title = rd["LAN_ValvesSelfCalibration"];
                WarningInfoDialog dialog = new WarningInfoDialog(title, rd["LAN_SelfCalibrationStartTip_Gas"], true);
                if (dialog.ShowDialog().Value)
                {
                    IsInProgress = true;
                    isFirstFinish = true;
                    ServiceAPI.StartAutoTune(_Role);
                }
            }
            else
            {
                IsInProgress = true;
                isFirstFinish = true;
                ServiceAPI.StartAutoTune(_Role);
            }

        }

        private void Stop()
        {
            StopCalibration();
        }
        /// <summary>
        /// Clears IsInProgress, stops auto-tune, optionally stamps the current time as the
        /// calibration date when isSetDate is true, then returns the controller to measure mode.
        /// </summary>
        private void StopCalibration(bool isSetDate = false)
        {
            IsInProgress = false;
            ServiceAPI.StopAutoTune(_Role);
            if (isSetDate)
                ServiceAPI.SetAutoTuningTime(_Role, DateTime.Now);
            ControllerAPI.SetMeasure();
        }

        /// <summary>
        /// While a run is active, leaving needs confirmation. Declining stays on the screen with
        /// the run continuing. Self-calibration mode is exited whenever the screen is left.
        /// </summary>
        public override void GoBack()
        {
            if (IsInProgress)
            {
                var rd = LanguageHelper.LanguageResource;
                QuestionDialog dialog = new QuestionDialog(rd["LAN_Tip"], rd["LAN_StopOrNot"], rd["LAN_Yes"], rd["LAN_No"]);
                if (dialog.ShowDialog().Value)
                {
                    // Order on leaving: stop the run, leave self-calibration mode, detach the
                    // handler, then navigate.
                    StopCalibration();
                    ControllerAPI.ExitSelfCalibration();
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    base.GoBack();
                }
            }
            else
            {
                ControllerAPI.ExitSelfCalibration();
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                base.GoBack();
            }

        }

        /// <summary>
        /// Same rules as GoBack: a running job needs confirmation, and declining stays on the
        /// screen with the run continuing.
        /// </summary>
        public override void GoHomepage()
        {
            if (IsInProgress)
            {
                var rd = LanguageHelper.LanguageResource;
                QuestionDialog dialog = new QuestionDialog(rd["LAN_Tip"], rd["LAN_StopOrNot"], rd["LAN_Yes"], rd["LAN_No"]);
                if (dialog.ShowDialog().Value)
                {
                    StopCalibration();
                    ControllerAPI.ExitSelfCalibration();
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    base.GoHomepage();
                }
            }
            else
            {
                ControllerAPI.ExitSelfCalibration();
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                base.GoHomepage();
            }

        }

        /// <summary>
        /// On failure DateText is left as is; on success the stored date is read again after the
        /// dialog closes.
        /// </summary>
        private void RestoreFatory()
        {
            var rd = LanguageHelper.LanguageResource;
            var b = ServiceAPI.RestoreAutoTune();
            if (!b)
            {
                ErrorInfoDialog dialog = new ErrorInfoDialog(rd["LAN_RestoreFactory"], rd["LAN_AutoTuneRestoreFailed"]);
                dialog.ShowDialog();
            }
            else
            {
                InformationDialog dialog = new InformationDialog(rd["LAN_RestoreFactory"], rd["LAN_RestoreIsDone"], true);
                dialog.ShowDialog();
                DateTime? date = ServiceAPI.GetAutoTuningTime(_Role);
                DateText = date == null ? "----/--/--" : date.Value.ToString("yyyy/MM/dd");
            }

        }

    }
}
