/*
 * Runs a calibration screen in one of two modes fixed at construction: valve auto-tuning through
 * ServiceAPI, or liquid-source module calibration through ControllerAPI. The constructor fills the
 * title and the last calibration date, puts the controller into its self-calibration state and
 * subscribes to live data. Each live-data update is copied into the bound LiveData and
 * LiquidCircuitInfo objects and then checked by JudgeRunningStatus. That check ends a run on
 * reported progress of 100 or more, or stops it when the expected status disappears after it was
 * seen. Start asks for confirmation before a run begins. GoBack and GoHomepage leave the
 * calibration state and unsubscribe, asking first if a run is still going.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.MasterStyle;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Obdalio.Business;

namespace IXVOTRA.UI.ViewModels;

/// <summary>
/// 系统标定 ViewModel
/// </summary>
public class SelfCalibrationViewModel : WindowViewModelBase
{
    #region 属性

    public ICommand StartCommand { get; private set; }
    public ICommand StopCommand { get; private set; }
    public ICommand RestoreFactoryCommand { get; private set; }

    private bool _IsSelfCalibration = false;
    public bool IsSelfCalibration
    {
        get => _IsSelfCalibration;
        set => SetProperty(ref _IsSelfCalibration, value);
    }

    private string _Title;//界面标题
    public string Title
    {
        get => _Title;
        set => SetProperty(ref _Title, value);
    }

    private string _DateTipText;//日期提示
    public string DateTipText
    {
        get => _DateTipText;
        set => SetProperty(ref _DateTipText, value);
    }

    /// <summary>
    /// The constructor always overwrites this, showing "----/--/--" when the API returns no stored
    /// date.
    /// </summary>
    private string _DateText = "2022/11/05";
    public string DateText
    {
        get => _DateText;
        set => SetProperty(ref _DateText, value);
    }

    /// <summary>
    /// Set by Start only after the user confirms, and cleared by StopCalibration; while false,
    /// JudgeRunningStatus ignores every live-data update.
    /// </summary>
    private bool _IsInProgress;
    public bool IsInProgress
    {
        get => _IsInProgress;
        set => SetProperty(ref _IsInProgress, value);
    }

    private LiveData _LiveData = new LiveData();
    public LiveData LiveData
    {
        get => _LiveData;
        set => SetProperty(ref _LiveData, value);
    }

    private LiquidCircuitInfo _LiquidCircuitInfo = new LiquidCircuitInfo();
    public LiquidCircuitInfo LiquidCircuitInfo
    {
        get => _LiquidCircuitInfo;
        set => SetProperty(ref _LiquidCircuitInfo, value);
    }

    /// <summary>
    /// Passed to every start, stop and date call, and used by SaveCalibrationRecord to mark
    /// manufacturer records (any role other than User).
    /// </summary>
    private NngCalibrationRole _Role;

    private bool _IsUserRole;
    public bool IsUserRole
    {
        get => _IsUserRole;
        set => SetProperty(ref _IsUserRole, value);
    }
    #endregion

    public SelfCalibrationViewModel(bool isSelfCalibration, NngCalibrationRole role)
    {
        StartCommand = new RelayCommand(Start);
        StopCommand = new RelayCommand(Stop);
        RestoreFactoryCommand = new RelayCommand(RestoreFatory);

        IsSelfCalibration = isSelfCalibration;//是否是阀体标定

        _Role = role;
        IsUserRole = (role == NngCalibrationRole.User);
        var lang = LanguageHelper.LanguageResource;
        if (isSelfCalibration)
        {
            Title = lang["LAN_ValvesSelfCalibration"];
            DateTipText = CombineMultiLanguage(new List<string>() { lang["LAN_LastSelfCalibrationDate"], lang["LAN_Colon"] });
            var date = ServiceAPI.GetAutoTuningTime(_Role);
            DateText = date == null ? "----/--/--" : date.Value.ToString("yyyy/MM/dd");
        }
        else
        {
            Title = lang["LAN_LiquidSourceModuleCalibration"];
            DateTipText = CombineMultiLanguage(new List<string>() { lang["LAN_LastCalibrationDate"], lang["LAN_Colon"] });
            var date = ControllerAPI.GetLiquidSourceModuleCalibrationDate(_Role);
            DateText = date == null ? "----/--/--" : date.Value.ToString("yyyy/MM/dd");
        }
        // Entering the calibration state and subscribing come last, after the date is read. GoBack
        // and GoHomepage are the only places that undo both, so leaving by another path keeps
        // ReceiveLiveData attached.
        ControllerAPI.EntrySelfCalibration();
        ControllerAPI.LiveDataReceived += ReceiveLiveData;
    }

    /// <summary>
    /// Copies each field into the existing LiveData instance instead of replacing it, so anything
    /// bound to LiveData keeps the same object.
    /// </summary>
    private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
    {
        LiveData.ValueText = liveData.ValueText;
        LiveData.UnitID = liveData.UnitID;
        LiveData.UnitText = liveData.UnitText;
        LiveData.ControlStatus = liveData.ControlStatus;
        LiveData.ControlExecutinngProgress = liveData.ControlExecutinngProgress;
        // The status to wait for depends on the mode: valve tuning expects CtrlValveCalibration,
        // liquid-source calibration expects SupplyPressureModuleCalibration.
        JudgeRunningStatus(_IsSelfCalibration ? ControllerRunningStatus.CtrlValveCalibration : ControllerRunningStatus.SupplyPressureModuleCalibration);

        if (liveData.LiquidCircuitInfo != null)
        {
            ReceiveLiquidCircuitInfo(liveData.LiquidCircuitInfo);
        }
    }

    /// <summary>
    /// Becomes true the first time the expected status is seen during a run. This tells "status not
    /// reached yet" apart from "status lost", so a run is stopped early only after it has really
    /// begun.
    /// </summary>
    private bool realStart = false;
    /// <summary>
    /// Example in valve mode with IsInProgress true and status CtrlValveCalibration. Progress 50
    /// only sets realStart. Progress 100 saves a record, stores today as the tuning date and shows
    /// a success dialog. Progress 101 shows an error dialog with no record and no new date. A
    /// different status after realStart stops the run without a dialog.
    /// </summary>
    private void JudgeRunningStatus(ControllerRunningStatus controllerRunningStatus)
    {
        if (IsInProgress)
        {
            if (LiveData.ControlStatus == controllerRunningStatus)
            {
                if (!realStart) realStart = true;
                // Any value of 100 or more ends the run: exactly 100 means success, and anything
                // above 100 means failure.
                if (LiveData.ControlExecutinngProgress >= 100)
                {
                    //标定结束 开启参数的保存、状态的还原、以及提示信息的弹出
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var lang = LanguageHelper.LanguageResource;
                        string title = _IsSelfCalibration ? lang["LAN_ValvesSelfCalibration"] : lang["LAN_LiquidSourceModuleCalibration"];
                        string message = string.Empty;
                        bool isSucceed = true;
                        if (LiveData.ControlExecutinngProgress == 100)
                        {
                            message = _IsSelfCalibration ? lang["LAN_SelfCalibrationEnd"] : lang["LAN_LiquidSourceModuleCalibrationEnd"];
                            isSucceed = true;
                            // The record is written only for a run that succeeded, dated by the
                            // controller clock; the return value is ignored.
                            SaveCalibrationRecord(SystemAPI.GetDateTime().DateTimeNow.ToString("yyyy-MM-dd"));
                            if (_IsSelfCalibration)
                            {
                                ServiceAPI.SetAutoTuningTime(_Role, System.DateTime.Now);
                            }
                            else
                            {
                                ControllerAPI.SetLiquidSourceModuleCalibrationDate(_Role, System.DateTime.Now);
                            }                            
                        }
                        else if (LiveData.ControlExecutinngProgress > 100)
                        {
                            message = _IsSelfCalibration ? lang["LAN_SelfCalibrationError"] : lang["LAN_LiquidSourceModuleCalibrationError"];
                            isSucceed = false;
                        }
                        // Called with isSetDate false, so no date is written here; on success it
                        // was already written in the branch above.
                        StopCalibration();
                        // Reads the date back from the API so the screen shows what was actually
                        // stored, or dashes if nothing was.
                        var date = _IsSelfCalibration ? ServiceAPI.GetAutoTuningTime(_Role) : ControllerAPI.GetLiquidSourceModuleCalibrationDate(_Role);
                        DateText = date == null ? "----/--/--" : date.Value.ToString("yyyy/MM/dd");
                        InformationDialog dialog = new InformationDialog(title, message, isSucceed);
                        dialog.ShowDialog();
                        // Reset only after the dialog closes, so the next run has to see its
                        // status again before an early stop can trigger.
                        realStart = false;
                    });

                }
            }
            else
            {
                // The status changed away from the expected one after the run began, so the run is
                // stopped with no dialog, record or date.
                if (realStart)
                {
                    StopCalibration();
                    realStart = false;
                }
            }
        }
    }

    /// <summary>
    /// 保存标定记录
    /// </summary>
    private bool SaveCalibrationRecord(string date)
    {
        NngCalibrationRecord record = new NngCalibrationRecord();
        NngProductInfo productInf = SystemAPI.GetProductInfo();
        string recoedName = productInf.Host.SN.Length == 0 ? "IXVOTRA" : productInf.Host.SN;

        record.RecordType.Value = _IsSelfCalibration ? CalibrationRecordType.SelfCalibration : CalibrationRecordType.PressureSource;
        record.RecordType.IsMfr = _Role != NngCalibrationRole.User;
        record.CalibrationDate = date;
        record.ID = record.RecordType.Value.ToString();
        record.Name = recoedName;
        return ModuleAPI.SaveCalibrationRecord(record);
    }

    /// <summary>
    /// 接收液体气路信息
    /// </summary>
    private void ReceiveLiquidCircuitInfo(IXVOTRA.NngComm.BusinessModel.Controller.LiquidCircuitInfo info)
    {
        LiquidCircuitInfo.VinH = info.VinHText;
        LiquidCircuitInfo.VoutH = info.VoutHText;
        LiquidCircuitInfo.VinL = info.VinLText;
        LiquidCircuitInfo.VoutL = info.VoutLText;
        LiquidCircuitInfo.Pctl = info.PctlText;
        LiquidCircuitInfo.PMH = info.PMHText;
        LiquidCircuitInfo.PML = info.PMLText;
        LiquidCircuitInfo.Pin = info.PinText;
    }

    private void Start()
    {
        var lang = LanguageHelper.LanguageResource;
        string title = _IsSelfCalibration ? lang["LAN_ValvesSelfCalibration"] : lang["LAN_LiquidSourceModuleCalibration"];

        WarningInfoDialog startWarning = new WarningInfoDialog(title, lang["LAN_SelfCalibrationStartTip"], true);
        // Nothing starts unless the warning dialog returns true. IsInProgress is set before the
        // start call so the first live-data frames of the run are already judged.
        if (startWarning.ShowDialog().Value)
        {
            IsInProgress = true;
            if (_IsSelfCalibration)
                ServiceAPI.StartAutoTune(_Role);
            else
                ControllerAPI.StartLiquidSourceModuleCalibration(_Role);
        }
    }

    /// <summary>
    /// Passes false explicitly, so a run stopped by the user never records a calibration date.
    /// </summary>
    private void Stop()
    {
        StopCalibration(false);
    }

    private void RestoreFatory()
    {
        // Acts only in valve mode; in liquid-source mode the command does nothing.
        if (IsSelfCalibration)
        {
            var lang = LanguageHelper.LanguageResource;
            if (!ServiceAPI.RestoreAutoTune())
            {
                ErrorInfoDialog error = new ErrorInfoDialog(lang["LAN_RestoreFactory"], lang["LAN_AutoTuneRestoreFailed"]);
                error.ShowDialog();
            }
            else
            {
                InformationDialog info = new InformationDialog(lang["LAN_RestoreFactory"], lang["LAN_RestoreIsDone"], true);
                info.ShowDialog();
            }
            //在返回之前，界面上要显示最新的校准后日期
            Title = lang["LAN_ValvesSelfCalibration"];
            DateTipText = CombineMultiLanguage(new List<string>() { lang["LAN_LastSelfCalibrationDate"], lang["LAN_Colon"] });
            var date = ServiceAPI.GetAutoTuningTime(_Role);
            DateText = date == null ? "----/--/--" : date.Value.ToString("yyyy/MM/dd");
        }
    }

    /// <summary>
    /// Clears IsInProgress first so later live data no longer drive JudgeRunningStatus; when
    /// isSetDate is true, it also stamps the local current time as the mode's calibration date.
    /// </summary>
    private void StopCalibration(bool isSetDate = false)
    {
        IsInProgress = false;
        if (_IsSelfCalibration)
        {
            ServiceAPI.StopAutoTune(_Role);
            if (isSetDate) ServiceAPI.SetAutoTuningTime(_Role, System.DateTime.Now);
        }
        else
        {
            ControllerAPI.StopLiquidSourceModuleCalibration(_Role);
            if (isSetDate) ControllerAPI.SetLiquidSourceModuleCalibrationDate(_Role, System.DateTime.Now);
        }
    }

    public override void GoBack()
    {
        // If the user answers No, the screen stays open and the run continues; on Yes the run is
        // stopped before leaving.
        if (IsInProgress)
        {
            var lang = LanguageHelper.LanguageResource;
            QuestionDialog question = new QuestionDialog(lang["LAN_Tip"], lang["LAN_StopOrNot"], lang["LAN_Yes"], lang["LAN_No"]);
            if (question.ShowDialog().Value)
            {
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

    public override void GoHomepage()
    {
        // Same confirm-stop-exit-unsubscribe sequence as GoBack, ending in navigation to the home
        // page.
        if (IsInProgress)
        {
            var lang = LanguageHelper.LanguageResource;
            QuestionDialog question = new QuestionDialog(lang["LAN_Tip"], lang["LAN_StopOrNot"], lang["LAN_Yes"], lang["LAN_No"]);
            if (question.ShowDialog().Value)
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
}
