/*
 * Backs a control-settings screen. It loads a ControlSetupInfo snapshot from CommonData, shows it
 * along with some derived display strings, and exposes commands that change single settings. Most
 * handlers follow one pattern: take a value from an enum name or a modal dialog, call a
 * ControllerAPI setter, and show a "setting failed" InformationDialog when the setter returns
 * false. On success a handler either reloads the whole snapshot or updates only the changed field.
 * The control mode picks the mode icon and decides whether the rate-limit switch is shown.
 * IsShowAdvancedSetting and Title together make a two-level page state that GoBack unwinds before
 * it leaves the screen.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Obdalio.Core;
using MPCAPI= IXVOTRA.NngClient.API;

namespace IXVOTRA.UI.ViewModels;
public class ControlSettingViewModel : WindowViewModelBase
{
   
    #region 属性

    private ControlSetupInfo _ControlSetupInfo;
    /// <summary>
    /// Handlers update this in two ways. Some replace it with a fresh GetControlSetupInfo result,
    /// which raises change notification through SetProperty. Others write a nested field on the
    /// current instance and keep the same object.
    /// </summary>
    public ControlSetupInfo ControlSetupInfo
    {
        get { return _ControlSetupInfo; }
        set { SetProperty(ref _ControlSetupInfo, value); }
    }
    /// <summary>
    /// Built as "StabilityText, StabilityTimeText". For example, the texts "A" and "B" give "A, B".
    /// It is rebuilt in the constructor, in EditControlMode and after the stability dialog.
    /// </summary>
    private string _StabilityJudgment = string.Empty;
    /// <summary>
    /// 稳定判断
    /// </summary>
    public string StabilityJudgment
    {
        get { return _StabilityJudgment; }
        set { SetProperty(ref _StabilityJudgment, value); }
    }
    /// <summary>
    /// Holds a resource key string chosen by control mode, not a file path. It stays empty if the
    /// mode matches none of the three handled cases.
    /// </summary>
    private string _ControlModeIconSource = string.Empty;
    /// <summary>
    /// 控制模式图片
    /// </summary>
    public string ControlModeIconSource
    {
        get { return _ControlModeIconSource; }
        set { SetProperty(ref _ControlModeIconSource, value); }
    }

    /// <summary>
    /// Set true only when the loaded mode is Custom. Fast and Standard hide the switch.
    /// </summary>
    private bool _IsShowRateLimitSwitch;
    /// <summary>
    /// 压力控制速率开关是否显示
    /// </summary>
    public bool IsShowRateLimitSwitch
    {
        get { return _IsShowRateLimitSwitch; }
        set { SetProperty(ref _IsShowRateLimitSwitch, value); }
    }

    /// <summary>
    /// Flipped on by AdvancedSetting and off by GoBack. It always changes together with Title.
    /// </summary>
    private bool _IsShowAdvancedSetting = false;
    /// <summary>
    /// 是否显示高级设置界面
    /// </summary>
    public bool IsShowAdvancedSetting
    {
        get { return _IsShowAdvancedSetting; }
        set { SetProperty(ref _IsShowAdvancedSetting, value); }
    }

    /// <summary>
    /// Alternates between the LAN_ControlSetting and LAN_AdvancedSetting resource strings as the
    /// page state changes.
    /// </summary>
    private string _Title = string.Empty;
    public string Title
    {
        get { return _Title; }
        set { SetProperty(ref _Title, value); }
    }
    #endregion

    #region 命令

    /// <summary>
    /// The commands built with RelayCommand&lt;string&gt; receive an enum member name as their
    /// parameter and parse it with Enum.Parse. The others take no parameter.
    /// </summary>
    public ICommand EditPressureTypeCommand { get; private set; }
    public ICommand EditPressureControlRateCommand { get; private set; }
    public ICommand EditStabilityJudgmentCommand { get; private set; }
    public ICommand EditSetpointLimitCommand { get; private set; }
    public ICommand ChangeIsZeroClearingCommand { get; private set; }
    public ICommand EditRangeSelectionModeCommand { get; private set; }
    public ICommand EditControlModeCommand { get; private set; }
    public ICommand RateLimitSwitchCommand { get; private set; }
    public ICommand EditHeadHeightCorrectionCommand { get; private set; }
    public ICommand EditTareCommand { get; private set; }
    public ICommand AdvancedSettingCommand { get; private set; }
    public ICommand EditVentConvertMeasureCommand { get; private set; }
    public ICommand EditStableDwellTimeCommand { get; private set; }
    public ICommand EditFixedAtmValueCommand { get; private set; }
    public ICommand EditManualStepModeCommand { get; private set; }
    public ICommand EditSetpointModeCommand { get; private set; }
    #endregion

    /// <summary>
    /// Creates the commands first, then loads the snapshot and derives the display state from it.
    /// </summary>
    public ControlSettingViewModel()
    {
        //压力类型切换
        EditPressureTypeCommand = new RelayCommand<string>(EditPressureType);
        //压力控制速率切换
        EditPressureControlRateCommand = new RelayCommand(EditPressureControlRate);
        EditStabilityJudgmentCommand = new RelayCommand(EditStabilityJudgment);
        EditSetpointLimitCommand = new RelayCommand(EditSetpointLimit);
        ChangeIsZeroClearingCommand = new RelayCommand(ChangeIsZeroClearing);
        EditRangeSelectionModeCommand = new RelayCommand<string>(EditRangeSelectionMode);
        EditControlModeCommand = new RelayCommand<string>(EditControlMode);
        RateLimitSwitchCommand = new RelayCommand(RateLimitSwitch);
        EditHeadHeightCorrectionCommand = new RelayCommand(EditHeadHeightCorrection);
        EditTareCommand = new RelayCommand(EditTare);
        AdvancedSettingCommand = new RelayCommand(AdvancedSetting);
        EditVentConvertMeasureCommand = new RelayCommand(EditVentConvertMeasure);
        EditStableDwellTimeCommand = new RelayCommand(EditStableDwellTime);
        EditFixedAtmValueCommand = new RelayCommand(EditFixedAtmValue);
        EditManualStepModeCommand = new RelayCommand<string>(EditManualStepMode);
        EditSetpointModeCommand = new RelayCommand<string>(EditSetpointMode);

        // The rest of the constructor dereferences this result, including Stability and SlewRate,
        // so those must be non-null.
        ControlSetupInfo = CommonData.GetControlSetupInfo();

        StabilityJudgment = ControlSetupInfo.Stability.StabilityText + ", " + ControlSetupInfo.Stability.StabilityTimeText;
        // Fast and Standard set SlewRate.Enabled to false only on the local object; no
        // ControllerAPI call is made here. Any other mode value leaves the icon empty and the
        // switch hidden.
        switch (ControlSetupInfo.ControllerMode)
        {
            case ControlWorkingPattern.Fast:
                ControlModeIconSource = "highSpeedControlMode_ControlSetting_DrawingImage";
                IsShowRateLimitSwitch = false;
                ControlSetupInfo.SlewRate.Enabled = false;
                break;

            case ControlWorkingPattern.Standard:
                ControlModeIconSource = "standardControlMode_ControlSetting_DrawingImage";
                IsShowRateLimitSwitch = false;
                ControlSetupInfo.SlewRate.Enabled = false;
                break;

            case ControlWorkingPattern.Custom:
                ControlModeIconSource = "customControlMode_ControlSetting_DrawingImage";
                IsShowRateLimitSwitch = true;
                break;
        }
        // Runs after the switch so that the Enabled value forced there decides the text. In Fast
        // or Standard mode the text always becomes the LAN_ControlRate_Max string.
        RefreshSlewRateText();

        Title = LanguageHelper.LanguageResource["LAN_ControlSetting"];
    }

    /// <summary>
    /// 设置量程切换模式
    /// </summary>
    /// <param name="strMode"></param>
    private void EditRangeSelectionMode(string strMode)
    {
        // Enum.Parse is case-sensitive here. It throws ArgumentException for an unknown name and
        // ArgumentNullException for a null parameter, so the command parameter must exactly match
        // a RangeSelectionMode member.
        var mode = (RangeSelectionMode)Enum.Parse(typeof(RangeSelectionMode), strMode);
        var result = ControllerAPI.SetRangeSelectionMode(mode);
        // On success only RangeSelectionMode is written, so the snapshot object is kept rather
        // than reloaded.
        if (result == false)
        {
            LanguageResource multLanguageResource = LanguageHelper.LanguageResource;
            // This failure dialog is built the same way in every handler, combining the
            // LAN_Setting and LAN_Failed strings under a LAN_Tip caption.
            var nfDialog = new InformationDialog(multLanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { multLanguageResource["LAN_Setting"], multLanguageResource["LAN_Failed"] }), false);
            nfDialog.ShowDialog();
        }
        else
        {
            //设置单独更新，刷新没有动画
            ControlSetupInfo.RangeSelectionMode = mode;
        }
    }

    /// <summary>
    /// 修改压力类型
    /// </summary>
    /// <param name="strPressureType"></param>
    private void EditPressureType(string strPressureType)
    {
        var pressureType = (PressureType)Enum.Parse(typeof(PressureType), strPressureType);
        // A failed call leaves ControlSetupInfo untouched, so the screen keeps showing the
        // previous pressure type.
        var result = ControllerAPI.SetPressureType(pressureType);
        if (result == false)
        {
            LanguageResource multLanguageResource = LanguageHelper.LanguageResource;
            var nfDialog = new InformationDialog(multLanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { multLanguageResource["LAN_Setting"], multLanguageResource["LAN_Failed"] }), false);
            nfDialog.ShowDialog();
        }
        else
        {
             // Reloads the whole snapshot, because other displayed values may change along with
             // the pressure type.
             ControlSetupInfo = CommonData.GetControlSetupInfo();
        }
    }

    /// <summary>
    /// 修改数控工作模式
    /// </summary>
    /// <param name="strMode"></param>
    private void EditControlMode(string strMode)
    {
        // Same parsing rules as EditRangeSelectionMode, against ControlWorkingPattern.
        var mode = (ControlWorkingPattern)Enum.Parse(typeof(ControlWorkingPattern), strMode);
        var result = ControllerAPI.SetControllerMode(mode);
        if (result == false)
        {
            LanguageResource multLanguageResource = LanguageHelper.LanguageResource;
            var nfDialog = new InformationDialog(multLanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { multLanguageResource["LAN_Setting"], multLanguageResource["LAN_Failed"] }), false);
            nfDialog.ShowDialog();
        }
        else
        {
            // After a reload the stability text, icon, switch visibility and slew-rate text are
            // derived again, because a new snapshot object replaced the one they came from.
            ControlSetupInfo = CommonData.GetControlSetupInfo();
            StabilityJudgment = ControlSetupInfo.Stability.StabilityText + ", " + ControlSetupInfo.Stability.StabilityTimeText;
            // Repeats the constructor's mode switch line for line; both copies must stay in step.
            switch (ControlSetupInfo.ControllerMode)
            {
                case ControlWorkingPattern.Fast:
                    ControlModeIconSource = "highSpeedControlMode_ControlSetting_DrawingImage";
                    IsShowRateLimitSwitch = false;
                    ControlSetupInfo.SlewRate.Enabled = false;
                    break;

                case ControlWorkingPattern.Standard:
                    ControlModeIconSource = "standardControlMode_ControlSetting_DrawingImage";
                    IsShowRateLimitSwitch = false;
                    ControlSetupInfo.SlewRate.Enabled = false;
                    break;

                case ControlWorkingPattern.Custom:
                    ControlModeIconSource = "customControlMode_ControlSetting_DrawingImage";
                    IsShowRateLimitSwitch = true;
                    break;
            }
            RefreshSlewRateText();
        }        
    }

    /// <summary>
    /// 压力控制速率
    /// </summary>
    private void EditPressureControlRate()
    {
        // Does nothing, with no message, unless rate editing is allowed and the rate limit is
        // switched on.
        if (ControlSetupInfo.EnableSetSlewRate && ControlSetupInfo.SlewRate.Enabled)
        {
            LanguageResource multLanguageResource = LanguageHelper.LanguageResource;
            var valueRangeStr = " " + ControlSetupInfo.SlewRate.UnitText;
            // The keyboard range uses SlewRateLower and SlewRateUpper, and its display suffix is a
            // space followed by UnitText.
            ValueRangeType valueRange = new ValueRangeType(ControlSetupInfo.SlewRate.SlewRateLower, ControlSetupInfo.SlewRate.SlewRateUpper, valueRangeStr);
            var keyboard = new DigitalKeyboard(multLanguageResource["LAN_PressureControlRate"], valueRange, ControlSetupInfo.SlewRate.SlewRatePerSeconds.ToString(), -1, false, false);

            var result = keyboard.ShowDialog();
            // ShowDialog returns bool?, and this branch runs only on true, meaning the keyboard
            // was confirmed.
            if (result.Value)
            {
                // Because of the guard above, the enabled byte sent here is always 1. The typed
                // text is parsed with double.Parse under the current culture, and the existing
                // unit and rate-unit IDs are passed through unchanged.
                var isOk = IXVOTRA.NngClient.API.ControllerAPI.SetSlewRate(
                    (byte)(ControlSetupInfo.SlewRate.Enabled ? 1 : 0),
                    double.Parse(keyboard.ReturnValue),
                    ControlSetupInfo.SlewRate.UnitId,
                    ControlSetupInfo.SlewRate.RateUnitId);

                if (!isOk)
                {
                    var nfDialog = new InformationDialog(multLanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { multLanguageResource["LAN_Setting"], multLanguageResource["LAN_Failed"] }), false);
                    nfDialog.ShowDialog();
                }
                else
                {
                    // Reloads the snapshot so the new rate comes from CommonData rather than from
                    // the typed text.
                    ControlSetupInfo = CommonData.GetControlSetupInfo();
                }
            }
        }
    }

    /// <summary>
    /// 稳态判断
    /// </summary>
    private void EditStabilityJudgment()
    {
        // Opens the stability dialog only when stability editing is allowed. Otherwise the command
        // has no effect.
        if (ControlSetupInfo.EnableSetStability)
        {
            StabilityJudgmentWindow stabilityJudgmentWindow = new StabilityJudgmentWindow();
            var result = stabilityJudgmentWindow.ShowDialog();
            if (result.Value)
            {
                // Reads the result from the dialog's view model and rebuilds only the summary
                // text. The local ControlSetupInfo.Stability is neither replaced nor reloaded.
                Stability stability = (stabilityJudgmentWindow.DataContext as StabilityJudgmentViewModel).ControlSetupInfo.Stability;
                StabilityJudgment = stability.StabilityText + ", " + stability.StabilityTimeText;
            }
        }
    }

    /// <summary>
    /// 设定点限值
    /// </summary>
    private void EditSetpointLimit()
    {
        // The setpoint-limit window is shown without any argument from this view model.
        SetpointLimitWindow setpointLimitWindow = new SetpointLimitWindow();
        var result = setpointLimitWindow.ShowDialog();
        if (result.Value)
        {
            // Copies only TargetLimitText from the dialog's view model. No other target-limit
            // field is taken over.
            ControlSetupInfo.TargetLimit.TargetLimitText = (setpointLimitWindow.DataContext as SetpointLimitViewModel).ControlSetupInfo.TargetLimit.TargetLimitText;
        }
    }

    /// <summary>
    /// 零点清除
    /// </summary>
    private void ChangeIsZeroClearing()
    {
        // Sends the negation of the current flag, and the local flag is flipped only after a
        // successful call. Example: with IsAutoZero true, the call sends false; on success the
        // local value becomes false, and on failure it stays true.
        var isOk = IXVOTRA.NngClient.API.ControllerAPI.SetAutoZero(!ControlSetupInfo.IsAutoZero);
        if (isOk == false)
        {
            LanguageResource multLanguageResource = LanguageHelper.LanguageResource;
            var nfDialog = new InformationDialog(multLanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { multLanguageResource["LAN_Setting"], multLanguageResource["LAN_Failed"] }), false);
            nfDialog.ShowDialog();
        }
        else
        {
            //设置单独更新，刷新没有动画
            ControlSetupInfo.IsAutoZero = !ControlSetupInfo.IsAutoZero;
        }
    }

    /// <summary>
    /// 压力控制速率开关
    /// </summary>
    private void RateLimitSwitch()
    {
        // Flips the local flag before the call so the value sent is the new state. Example: with
        // Enabled false, it becomes true and 1 is sent together with the current
        // SlewRatePerSeconds and unit IDs.
        ControlSetupInfo.SlewRate.Enabled = !ControlSetupInfo.SlewRate.Enabled;

        LanguageResource multLanguageResource = LanguageHelper.LanguageResource;

        var isOk = ControllerAPI.SetSlewRate((byte)(ControlSetupInfo.SlewRate.Enabled ? 1 : 0),
                        ControlSetupInfo.SlewRate.SlewRatePerSeconds,
                        ControlSetupInfo.SlewRate.UnitId,
                        ControlSetupInfo.SlewRate.RateUnitId);

        if (!isOk)
        {
            var nfDialog = new InformationDialog(multLanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { multLanguageResource["LAN_Setting"], multLanguageResource["LAN_Failed"] }), false);
            nfDialog.ShowDialog();
        }
        else
        {
            // On success the snapshot is reloaded, then the text is refreshed to match the
            // reloaded Enabled value.
            ControlSetupInfo = CommonData.GetControlSetupInfo();
            RefreshSlewRateText();
        }
    }

    /// <summary>
    /// Formats the slew-rate label from the current snapshot, so it must be called after any
    /// snapshot replacement that should show in the label.
    /// </summary>
    private void RefreshSlewRateText()
    {
        if (ControlSetupInfo.SlewRate.Enabled)
        {
            // The number goes through ToString under the current culture. Example: a rate of 2.5
            // with UnitText "u" gives "2.5 u".
            ControlSetupInfo.SlewRate.SlewRatePerSecondsText = ControlSetupInfo.SlewRate.SlewRatePerSeconds.ToString() + " " + ControlSetupInfo.SlewRate.UnitText;
        }
        else
        {
            // When the limit is off, a fixed localized string replaces the number entirely.
            ControlSetupInfo.SlewRate.SlewRatePerSecondsText = LanguageHelper.LanguageResource["LAN_ControlRate_Max"];
        }
    }
    /// <summary>
    /// 水头高度修正
    /// </summary>
    private void EditHeadHeightCorrection()
    {
        // The head-height window is opened without arguments. On confirm the whole snapshot is
        // reloaded rather than read back from the window.
        HeadHeightSettingWindow headerHeightCorrectionWindow = new HeadHeightSettingWindow();
        var result = headerHeightCorrectionWindow.ShowDialog();
        if (result.Value)
        {
            ControlSetupInfo = CommonData.GetControlSetupInfo();
        }
    }

    /// <summary>
    /// Follows the same pattern as EditHeadHeightCorrection, using the tare window.
    /// </summary>
    private void EditTare()
    {
        TareSettingWindow tareSettingWindow = new TareSettingWindow();
        var result = tareSettingWindow.ShowDialog();
        if (result.Value)
        {
            ControlSetupInfo = CommonData.GetControlSetupInfo();
        }
    }

    /// <summary>
    /// 显示高级设置界面
    /// </summary>
    private void AdvancedSetting()
    {
        // Switches pages only through the flag and the title. GoBack reverses both steps.
        IsShowAdvancedSetting = true;
        Title = LanguageHelper.LanguageResource["LAN_AdvancedSetting"];
    }

    /// <summary>
    /// 排空小孔转量
    /// </summary>
    private void EditVentConvertMeasure()
    {
        LanguageResource multLanguageResource = LanguageHelper.LanguageResource;

        // Sends the toggled Enable value together with the unchanged DwellSeconds, so the dwell
        // time is kept when the feature is switched on or off.
        var isOk = IXVOTRA.NngClient.API.ControllerAPI.SetVentConvertMeasure(!ControlSetupInfo.VentConvertMeasure.Enable, ControlSetupInfo.VentConvertMeasure.DwellSeconds);
        if (!isOk)
        {
            var nfDialog = new InformationDialog(multLanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { multLanguageResource["LAN_Setting"], multLanguageResource["LAN_Failed"] }), false);
            nfDialog.ShowDialog();
        }
        else
        {
            // The local toggle runs only after a successful call, which keeps Enable matching the
            // last accepted value.
            ControlSetupInfo.VentConvertMeasure.Enable = !ControlSetupInfo.VentConvertMeasure.Enable;            
        }
    }

    /// <summary>
    /// 平稳驻留时间
    /// </summary>
    private void EditStableDwellTime()
    {
        LanguageResource multLanguageResource = LanguageHelper.LanguageResource;
        var valueRangeStr = " s";
        // The range comes from DwellSecondsLower and DwellSecondsUpper, with a seconds suffix
        // shown in the keyboard.
        ValueRangeType valueRange = new ValueRangeType(ControlSetupInfo.VentConvertMeasure.DwellSecondsLower, ControlSetupInfo.VentConvertMeasure.DwellSecondsUpper, valueRangeStr);
        var keyboard = new DigitalKeyboard(multLanguageResource["LAN_StableDwellTime"], valueRange, ControlSetupInfo.VentConvertMeasure.DwellSeconds.ToString(), 0, false, false);

        var result = keyboard.ShowDialog();
        if (result.Value)
        {
            // Parses the typed text with int.Parse, which throws FormatException on non-integer
            // text. The current Enable value is sent unchanged.
            var isOk = IXVOTRA.NngClient.API.ControllerAPI.SetVentConvertMeasure(ControlSetupInfo.VentConvertMeasure.Enable, int.Parse(keyboard.ReturnValue));
            if (!isOk)
            {
                var nfDialog = new InformationDialog(multLanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { multLanguageResource["LAN_Setting"], multLanguageResource["LAN_Failed"] }), false);
                nfDialog.ShowDialog();
            }
            else
            {
                // Parses the same text again and stores it locally only after the controller
                // accepted it.
                ControlSetupInfo.VentConvertMeasure.DwellSeconds = int.Parse(keyboard.ReturnValue);
            }
        }
    }

    /// <summary>
    /// Edits the fixed atmospheric value shown in its own unit. The keyboard range is
    /// FixedATMPV_Lower to FixedATMPV_Upper.
    /// </summary>
    private void EditFixedAtmValue()
    {
        LanguageResource multLanguageResource = LanguageHelper.LanguageResource;
        var valueRangeStr = " " + ControlSetupInfo.FixedAtmValueInfo.UnitText;
        ValueRangeType valueRange = new ValueRangeType(ControlSetupInfo.FixedAtmValueInfo.FixedATMPV_Lower,
                                                        ControlSetupInfo.FixedAtmValueInfo.FixedATMPV_Upper,
                                                        valueRangeStr);
        var keyboard = new DigitalKeyboard(multLanguageResource["LAN_DefaultBarometricValue"],
                                        valueRange,
                                        ControlSetupInfo.FixedAtmValueInfo.FixedATMPV.ToString(),
                                        3);

        var result = keyboard.ShowDialog();
        if (result.Value)
        {
            // Parsed with double.Parse under the current culture. On success the snapshot is
            // reloaded instead of stored directly.
            var isOk = ControllerAPI.SetFixedATMPV(double.Parse(keyboard.ReturnValue));
            if (!isOk)
            {
                var nfDialog = new InformationDialog(multLanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { multLanguageResource["LAN_Setting"], multLanguageResource["LAN_Failed"] }), false);
                nfDialog.ShowDialog();
            }
            else
            {
                ControlSetupInfo = CommonData.GetControlSetupInfo();
            }
        }
    }

    /// <summary>
    /// The parameter must exactly match a member name of IXVOTRA.Common.Enum.StepMode; the full
    /// name is used to pick that enum by name. On success the whole snapshot is reloaded.
    /// </summary>
    private void EditManualStepMode(string strStepMode)
    {
        var mode = (IXVOTRA.Common.Enum.StepMode)Enum.Parse(typeof(IXVOTRA.Common.Enum.StepMode), strStepMode);
        var result = ControllerAPI.SetManualStepMode(mode);
        if (result == false)
        {
            LanguageResource multLanguageResource = LanguageHelper.LanguageResource;
            var nfDialog = new InformationDialog(multLanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { multLanguageResource["LAN_Setting"], multLanguageResource["LAN_Failed"] }), false);
            nfDialog.ShowDialog();
        }
        else
        {
            ControlSetupInfo = CommonData.GetControlSetupInfo();
        }
    }

    /// <summary>
    /// Parses a SetPointStrategy member name and reloads the snapshot only when the controller
    /// accepts it.
    /// </summary>
    private void EditSetpointMode(string strMode)
    {
        var mode = (SetPointStrategy)Enum.Parse(typeof(SetPointStrategy), strMode);
        var result = ControllerAPI.SetSetPointStrategy(mode);
        if (result == false)
        {
            LanguageResource multLanguageResource = LanguageHelper.LanguageResource;
            var nfDialog = new InformationDialog(multLanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { multLanguageResource["LAN_Setting"], multLanguageResource["LAN_Failed"] }), false);
            nfDialog.ShowDialog();
        }
        else
        {
            ControlSetupInfo = CommonData.GetControlSetupInfo();
        }
    }

    /// <summary>
    /// Back navigation has two levels. From the advanced page it only returns to the main settings
    /// page and restores its title. base.GoBack runs only when the main page is already showing.
    /// </summary>
    public override void GoBack()
    {
        //优先返回上一级界面
        
        if (IsShowAdvancedSetting)
        {
            IsShowAdvancedSetting = false;
            Title = LanguageHelper.LanguageResource["LAN_ControlSetting"];
        }
        else
        {
            base.GoBack();
        }
    }
}
