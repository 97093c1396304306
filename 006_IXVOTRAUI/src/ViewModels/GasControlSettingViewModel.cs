/*
 * Backs the control-settings window, where most commands send one change to the device through
 * ControllerAPI and show the same localized "setting failed" dialog when the call returns false.
 * On success most handlers replace ControlSetupInfo with a fresh object from
 * CommonData.GetControlSetupInfo. Auto zero, fixed cavity, cavity volume, mute control and range
 * selection mode are instead written into the current object. Numbers are typed into a modal
 * DigitalKeyboard bounded by a ValueRangeType, and a few settings open their own windows whose
 * view models are read back on OK. One window holds both a basic and an advanced view, switched by
 * IsShowAdvancedSetting and undone step by step in GoBack.
 */
using System;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.Generic;
using Obdalio.Core;
using CommunityToolkit.Mvvm.Input;
using System.Windows.Input;
using MaterialDesignThemesBase;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// Every public property setter goes through SetProperty so bound views get change notices. The
    /// commands are assigned only in the constructor, and their setters are private.
    /// </summary>
    public class GasControlSettingViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Settings snapshot that the view binds to through ControlSetupInfo. After most successful
        /// device writes it is replaced by a new object rather than edited, so a reference taken
        /// before a call can point at the old snapshot afterwards.
        /// </summary>
        private ControlSetupInfo _ControlSetupInfo;

        /// <summary>
        /// Display text built from StabilityText, then a comma and a space, then StabilityTimeText.
        /// </summary>
        private string _StabilityJudgment = string.Empty;

        /// <summary>
        /// Resource key of the mode icon. It stays empty if ControllerMode matches none of Fast,
        /// Standard or Custom, because those switches have an empty default branch.
        /// </summary>
        private string _ControlModeIconSource = string.Empty;

        /// <summary>
        /// Resource key set by SetMuteControlconSource. It is null until the constructor calls that
        /// method.
        /// </summary>
        private string _MuteControlconSource;

        /// <summary>
        /// True only after Custom mode is seen, in the constructor or in EditControlMode. Fast and
        /// Standard set it false, and any other mode leaves it unchanged.
        /// </summary>
        private bool _IsShowRateLimitSwitch;

        private bool _IsShowVentRateLimitSwitch;

        /// <summary>
        /// AdvancedSetting sets this and GoBack clears it. While it is true, GoBack does not call
        /// the base GoBack.
        /// </summary>
        private bool _IsShowAdvancedSetting = false;

        /// <summary>
        /// Holds LAN_ControlSetting or LAN_AdvancedSetting, always in step with
        /// IsShowAdvancedSetting.
        /// </summary>
        private string _Title = string.Empty;

        /// <summary>
        /// Commands are bound first. The settings are then read once, and all derived display state
        /// (stability text, mode icon, mute icon, both rate labels and title) is built from that
        /// single read.
        /// </summary>
        public GasControlSettingViewModel()
        {
            ////初始化数据
            this.EditPressureTypeCommand   = new RelayCommand<string>(EditPressureType);

            this.EditPressureControlRateCommand = new RelayCommand(EditPressureControlRate);

            this.EditStabilityJudgmentCommand = new RelayCommand(EditStabilityJudgment);

            this.EditSetpointLimitCommand  = new RelayCommand(EditSetpointLimit);

            // Bound without a parameter, because the handler toggles whatever value the current
            // snapshot holds instead of taking a target value.
            this.ChangeIsZeroClearingCommand = new RelayCommand(ChangeIsZeroClearing);


            // Commands built with RelayCommand<string> receive an enum member name as the command
            // parameter from the view, and the handler parses it.
            this.EditRangeSelectionModeCommand = new RelayCommand<string>(EditRangeSelectionMode);

            this.EditControlModeCommand = new RelayCommand<string>(EditControlMode);

            this.RateLimitSwitchCommand    = new RelayCommand(RateLimitSwitch);

            this.EditVentPressureCommand = new RelayCommand(EditVentPressure);

            //速率限制是否打开
            this.VentRateLimitSwitchCommand = new RelayCommand(VentRateLimitSwitch);

            this.EditVentRateCommand       = new RelayCommand(EditVentRate);

            this.EditHeadHeightCorrectionCommand = new RelayCommand(EditHeadHeightCorrection);
            this.EditTareCommand                 = new RelayCommand(EditTare);

            this.EditFixedCavityCommand  = new RelayCommand(EditFixedCavity);
            this.EditVolumeOfCavityCommand = new RelayCommand(EditVolumeOfCavity);

            this.EditGuageZeroPointModeCommand = new RelayCommand<string>(EditGuageZeroPointMode);

            // Switches to the advanced view inside this same window rather than opening a new one.
            this.AdvancedSettingCommand = new RelayCommand(AdvancedSetting);
            //接管大气压设定值
            this.EditFixedAtmValueCommand     = new RelayCommand(EditFixedAtmValue);

            this.EditMuteControlCommand    = new RelayCommand(EditMuteControl);

            this.EditManualStepModeCommand   = new RelayCommand<string>(EditManualStepMode);

            this.EditSetpointModeCommand  = new RelayCommand<string>(EditSetpointMode);

            // Must run before every line below, because they all read from this snapshot. A null
            // result would throw NullReferenceException on the next statement.
            this.ControlSetupInfo = CommonData.GetControlSetupInfo();
            
            // For example, StabilityText "Stable" and StabilityTimeText "5 s" give "Stable, 5 s".
            // EditControlMode and EditStabilityJudgment build the same format.
            StabilityJudgment = ControlSetupInfo.Stability.StabilityText + ", "
                              + ControlSetupInfo.Stability.StabilityTimeText;

            // Only Custom mode shows the rate-limit switch. HighSpeed and Standard clear
            // SlewRate.Enabled in the local copy only; nothing is sent to the device here. Any
            // other mode leaves the icon and switch as they are. EditControlMode repeats this
            // mapping, so keep the two in step.
            switch(ControlSetupInfo.ControllerMode)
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
                default:
                    break;
            }

            // Needed here because MuteControlconSource starts out null. Later it is refreshed only
            // by EditMuteControl.
            SetMuteControlconSource(ControlSetupInfo.MuteControlEnable);

            // The label calls come after the mode switch because they read the Enabled flags that
            // the switch may have cleared. In Fast or Standard mode the slew-rate label therefore
            // shows LAN_ControlRate_Max.
            RefreshSlewRateText();
            RefreshVentRateText();

            Title = LanguageHelper.LanguageResource["LAN_ControlSetting"];
        }

        /// <summary>
        /// Maps the mute flag to an icon key: true selects the passive icon and false the active
        /// one.
        /// </summary>
        private void SetMuteControlconSource(bool muteControlEnable)
        {
            if(muteControlEnable)
            {
                MuteControlconSource = "passive_Control_DrawingImage";
            }
            else
            {
                MuteControlconSource = "active_Control_DrawingImage";
            }
        }

        private void EditRangeSelectionMode(string strMode)
        {
            // Enum.Parse here is case-sensitive and throws ArgumentException when the parameter
            // names no RangeSelectionMode member. A numeric string is accepted as the underlying
            // value.
            var mode = (RangeSelectionMode)Enum.Parse(typeof(RangeSelectionMode), strMode);

            // The snapshot stays untouched until the device accepts the value, so a rejected mode
            // leaves the previous one displayed.
            var bResult = ControllerAPI.SetRangeSelectionMode(mode);
            if (!bResult)
            {
                // The failure dialog repeated in every handler is made up of a "tip" title and a
                // message combined by CombineMultiLanguage from the localized "setting" and
                // "failed" strings. ShowDialog blocks until the user closes it.
                LanguageResource LanguageResource = LanguageHelper.LanguageResource;
                InformationDialog information = new Framework.InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                                            LanguageResource["LAN_Failed"]}), false);
                information.ShowDialog();
            }
            else
            {
                // Only this one field is stored, with no reread from CommonData, so the rest of
                // the snapshot keeps its earlier values.
                ControlSetupInfo.RangeSelectionMode = mode;
            }
        }

        /// <summary>
        /// 编辑压力类型
        /// </summary>
        /// <param name="strPressureType">字符串类型</param>
        private void EditPressureType(string strPressureType)
        {
            // The parameter must be a PressureType member name, or Enum.Parse throws before
            // anything is sent.
            var pressureType = (PressureType)Enum.Parse(typeof(PressureType), strPressureType);

            var bResult = ControllerAPI.SetPressureType(pressureType);
            if (!bResult)
            {
                LanguageResource LanguageResource = LanguageHelper.LanguageResource;
                InformationDialog information = new Framework.InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                                            LanguageResource["LAN_Failed"]}), false);
                information.ShowDialog();
            }
            else
            {
                // The whole snapshot is replaced, so every binding on ControlSetupInfo resolves
                // again. The stability text, mode icon and rate labels are not rebuilt in this
                // handler.
                ControlSetupInfo = CommonData.GetControlSetupInfo();
            }
        }

        private void EditControlMode(string strMode)
        {
            // The parameter must be a ControlWorkingPattern member name, or Enum.Parse throws
            // before anything is sent.
            var controlMode = (ControlWorkingPattern)Enum.Parse(typeof(ControlWorkingPattern), strMode);

            // Nothing local changes until the device accepts the mode, so on failure the icon and
            // switch visibility keep showing the old mode.
            var bResult = ControllerAPI.SetControllerMode(controlMode);
            if (!bResult)
            {
                LanguageResource LanguageResource = LanguageHelper.LanguageResource;
                InformationDialog information = new Framework.InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                                            LanguageResource["LAN_Failed"]}), false);
                information.ShowDialog();
            }
            else
            {
                // On success this rebuilds the same state as the constructor: snapshot, stability
                // text, mode icon, switch visibility and both rate labels. The mute icon is left
                // as it was.
                ControlSetupInfo = CommonData.GetControlSetupInfo();
                // StabilityJudgment is a separate string, so it has to be rebuilt from the new
                // snapshot or it would still show the old text.
                StabilityJudgment = ControlSetupInfo.Stability.StabilityText + ", "
                              + ControlSetupInfo.Stability.StabilityTimeText;

                switch (ControlSetupInfo.ControllerMode)
                {
                    case ControlWorkingPattern.Fast:
                        ControlModeIconSource = "highSpeedControlMode_ControlSetting_DrawingImage";

                        IsShowRateLimitSwitch = false;
                        // Same as in the constructor: leaving Custom mode turns the slew rate off
                        // locally, so the rate label reads as maximum.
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
                    default:
                        break;
                }

                // Runs after the switch so a slew rate cleared for Fast or Standard shows as
                // LAN_ControlRate_Max.
                RefreshSlewRateText();
                RefreshVentRateText();
            }
        }

        private void EditPressureControlRate()
        {
            // Both conditions must hold: the device flag EnableSetSlewRate and the rate limit
            // itself. With Enabled cleared, as in Fast or Standard mode, the command does nothing.
            if (ControlSetupInfo.EnableSetSlewRate && ControlSetupInfo.SlewRate.Enabled)
            {
                LanguageResource LanguageResource = LanguageHelper.LanguageResource;
                string Unit = " " + ControlSetupInfo.SlewRate.UnitText;
                // The keyboard only accepts values between the slew rate's lower and upper limits.
                // The unit is shown after a leading space.
                ValueRangeType info = new ValueRangeType(ControlSetupInfo.SlewRate.SlewRateLower, ControlSetupInfo.SlewRate.SlewRateUpper, Unit);

                // The current rate, converted with ToString, is the keyboard's starting text.
                DigitalKeyboard digitalKeyboard = new DigitalKeyboard(LanguageResource["LAN_PressureControlRate"], info, ControlSetupInfo.SlewRate.SlewRatePerSeconds.ToString(), -1);
                bool? digitalDialogResult = digitalKeyboard.ShowDialog();
                // ShowDialog returns bool?, and both null and false count as cancel, so nothing is
                // sent unless the user confirms.
                if (digitalDialogResult == true)
                {
                    // Enabled is true inside this branch, so the first argument is always 1.
                    // double.Parse reads ReturnValue with the current culture and throws
                    // FormatException on text it cannot read. The units are passed back unchanged.
                    var bResult = ControllerAPI.SetSlewRate((byte)(ControlSetupInfo.SlewRate.Enabled ? 1 : 0), double.Parse(digitalKeyboard.ReturnValue), ControlSetupInfo.SlewRate.UnitId, ControlSetupInfo.SlewRate.RateUnitId);
                    if (bResult == false)
                    {
                        InformationDialog information = new InformationDialog(LanguageResource["LAN_Tip"],  CombineMultiLanguage(new List<string>() {LanguageResource["LAN_Setting"],
                                                                                                                                                    LanguageResource["LAN_Failed"]}), false);
                        information.ShowDialog();
                    }
                    else
                    {
                        // The new rate reaches the view only through this reread.
                        ControlSetupInfo = CommonData.GetControlSetupInfo();
                    }
                }
            }
        }

        private void EditStabilityJudgment()
        {
            // The stability window opens only when the device allows stability to be set.
            // Otherwise the command does nothing.
            if (ControlSetupInfo.EnableSetStability)
            {
                StabilityJudgmentWindow stabilityJudgmentWindow = new StabilityJudgmentWindow();
                var ret = stabilityJudgmentWindow.ShowDialog();
                if (ret == true)
                {
                    // The cast throws InvalidCastException if the window's DataContext is not a
                    // StabilityJudgmentViewModel. Only the display string is updated here, and
                    // ControlSetupInfo.Stability is not replaced.
                    Stability Stability = ((StabilityJudgmentViewModel)stabilityJudgmentWindow.DataContext).ControlSetupInfo.Stability;
                    StabilityJudgment = Stability.StabilityText + ", "
                                         + Stability.StabilityTimeText;
                }
            }
        }

        private void EditSetpointLimit()
        {
            // This window opens with no precondition, unlike the stability window.
            SetpointLimitWindow setpointLimitWindow = new SetpointLimitWindow();
            var ret = setpointLimitWindow.ShowDialog();
            if (ret == true)
            {
                // Only the limit's display text is copied back from the dialog's view model, which
                // must be a SetpointLimitViewModel or the cast throws. Other TargetLimit members
                // are left as they were.
                ControlSetupInfo.TargetLimit.TargetLimitText = ((SetpointLimitViewModel)setpointLimitWindow.DataContext).ControlSetupInfo.TargetLimit.TargetLimitText;
            }
        }

        private void ChangeIsZeroClearing()
        {
            // Sends the opposite of the current flag, so true sends false. The local flag is
            // flipped only after the device accepts, which keeps both sides in step without a
            // reread.
            var bResult = ControllerAPI.SetAutoZero(!ControlSetupInfo.IsAutoZero);
            if (!bResult)
            {
                LanguageResource LanguageResource = LanguageHelper.LanguageResource;
                InformationDialog information = new Framework.InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() {LanguageResource["LAN_Setting"],
                                                                                                                                                            LanguageResource["LAN_Failed"]}), false);
                information.ShowDialog();
            }
            else
            {
                ControlSetupInfo.IsAutoZero = !ControlSetupInfo.IsAutoZero;
            }
        }

        private void RateLimitSwitch()
        {
            // The flag is flipped before the call so that the byte sent is the new state. Turning
            // the limit on sends 1 together with the stored rate and both unit ids.
            ControlSetupInfo.SlewRate.Enabled = !ControlSetupInfo.SlewRate.Enabled;
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            // This toggle does not check EnableSetSlewRate, unlike EditPressureControlRate.
            var bResult = ControllerAPI.SetSlewRate((byte)(ControlSetupInfo.SlewRate.Enabled ? 1 : 0), ControlSetupInfo.SlewRate.SlewRatePerSeconds, ControlSetupInfo.SlewRate.UnitId, ControlSetupInfo.SlewRate.RateUnitId);
            if (!bResult)
            {
                InformationDialog information = new InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                            LanguageResource["LAN_Failed"]}), false);
                information.ShowDialog();
            }
            else
            {
                // After the reread, RefreshSlewRateText rebuilds the label so it matches the new
                // Enabled flag.
                ControlSetupInfo = CommonData.GetControlSetupInfo();
                RefreshSlewRateText();
            }
        }

        /// <summary>
        /// Fills SlewRatePerSecondsText from the Enabled flag. For example, enabled with rate 2.5
        /// and UnitText "kPa/s" gives "2.5 kPa/s", while disabled gives the localized
        /// LAN_ControlRate_Max.
        /// </summary>
        private void RefreshSlewRateText()
        {
            if (ControlSetupInfo.SlewRate.Enabled)
            {
                // ToString uses the current culture, so the decimal separator follows the UI
                // language settings.
                ControlSetupInfo.SlewRate.SlewRatePerSecondsText = ControlSetupInfo.SlewRate.SlewRatePerSeconds.ToString() + " " + ControlSetupInfo.SlewRate.UnitText;
            }
            else
            {
                ControlSetupInfo.SlewRate.SlewRatePerSecondsText = LanguageHelper.LanguageResource["LAN_ControlRate_Max"];
            }
        }

        private void EditVentPressure()
        {
            // Vent pressure has no enable flag and no permission check, so the keyboard always
            // opens.
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            string Unit = " " + ControlSetupInfo.VentPressure.UnitText;
            // The vent pressure's lower and upper limits bound what the keyboard accepts.
            ValueRangeType info = new ValueRangeType(ControlSetupInfo.VentPressure.VentPressureLower, ControlSetupInfo.VentPressure.VentPressureUpper, Unit);

            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(LanguageResource["LAN_VentPressure"],
                                                                  info,
                                                                  ControlSetupInfo.VentPressure.VentPressureValue.ToString(),
                                                                  -1);
            bool? digitalDialogResult = digitalKeyboard.ShowDialog();
            if (digitalDialogResult == true)
            {
                // The stored UnitId and PType are sent back unchanged, so only the value changes.
                // double.Parse throws on text it cannot read.
                var bResult = ControllerAPI.SetVentPressure(double.Parse(digitalKeyboard.ReturnValue), ControlSetupInfo.VentPressure.UnitId, ControlSetupInfo.VentPressure.PType);
                if (bResult == false)
                {
                    InformationDialog information = new InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                                LanguageResource["LAN_Failed"]}), false);
                    information.ShowDialog();

                }
                else
                {
                    // The accepted value reaches the view only through this reread.
                    ControlSetupInfo = CommonData.GetControlSetupInfo();
                }
            }
        }

        private void VentRateLimitSwitch()
        {
            // Same order as RateLimitSwitch: flip first, then send the new state as 1 or 0 with
            // the stored vent rate and unit ids.
            ControlSetupInfo.VentRate.Enabled = !ControlSetupInfo.VentRate.Enabled;
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            // This uses SetVentSlewRate, which is separate from the main SetSlewRate.
            var bResult = ControllerAPI.SetVentSlewRate((byte)(ControlSetupInfo.VentRate.Enabled ? 1 : 0), ControlSetupInfo.VentRate.SlewRatePerSeconds, ControlSetupInfo.VentRate.UnitId, ControlSetupInfo.VentRate.RateUnitId);
            if (!bResult)
            {
                InformationDialog information = new InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                            LanguageResource["LAN_Failed"]}), false);
                information.ShowDialog();
            }
            else
            {
                ControlSetupInfo = CommonData.GetControlSetupInfo();
                // The label is rebuilt after the reread so it follows the new VentRate.Enabled
                // flag.
                RefreshVentRateText();
            }
        }

        /// <summary>
        /// Same rule as RefreshSlewRateText, applied to VentRate. When the limit is off, the label
        /// shows LAN_ControlRate_Max instead of a number.
        /// </summary>
        private void RefreshVentRateText()
        {
            if (ControlSetupInfo.VentRate.Enabled)
            {
                ControlSetupInfo.VentRate.SlewRatePerSecondsText = ControlSetupInfo.VentRate.SlewRatePerSeconds.ToString() + " " + ControlSetupInfo.VentRate.UnitText;
            }
            else
            {
                ControlSetupInfo.VentRate.SlewRatePerSecondsText = LanguageHelper.LanguageResource["LAN_ControlRate_Max"];
            }
        }

        private void EditVentRate()
        {
            // Checks only VentRate.Enabled, with no device permission flag, so the vent rate can
            // be typed in only while its limit is on.
            if (ControlSetupInfo.VentRate.Enabled)
            {
                LanguageResource LanguageResource = LanguageHelper.LanguageResource;
                string Unit = " " + ControlSetupInfo.VentRate.UnitText;
                // The vent rate's lower and upper limits bound the keyboard.
                ValueRangeType info = new ValueRangeType(ControlSetupInfo.VentRate.SlewRateLower, ControlSetupInfo.VentRate.SlewRateUpper, Unit);

                DigitalKeyboard digitalKeyboard = new DigitalKeyboard(LanguageResource["LAN_VentRate"],
                                                                      info,
                                                                      ControlSetupInfo.VentRate.SlewRatePerSeconds.ToString(),
                                                                      -1);
                bool? digitalDialogResult = digitalKeyboard.ShowDialog();
                if (digitalDialogResult == true)
                {
                    // Enabled is true in this branch, so the first argument is always 1.
                    var bResult = ControllerAPI.SetVentSlewRate((byte)(ControlSetupInfo.VentRate.Enabled ? 1 : 0), double.Parse(digitalKeyboard.ReturnValue), ControlSetupInfo.VentRate.UnitId, ControlSetupInfo.VentRate.RateUnitId);
                    if (bResult == false)
                    {
                        InformationDialog information = new InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                                    LanguageResource["LAN_Failed"]}), false);
                        information.ShowDialog();

                    }
                    else
                    {
                        ControlSetupInfo = CommonData.GetControlSetupInfo();
                    }
                }
            }
        }

        private void EditHeadHeightCorrection()
        {
            // The head-height window does its own editing. This class only rereads the settings
            // when the window returns true.
            HeadHeightSettingWindow headHeightSettingWindow = new HeadHeightSettingWindow();
            var ret = headHeightSettingWindow.ShowDialog();
            if (ret == true)
            {
                // The reread is what brings the head-height result into this view.
                ControlSetupInfo = CommonData.GetControlSetupInfo();
            }
        }

        private void EditTare()
        {
            // The tare window works the same way as the head-height window: on OK only a full
            // reread follows.
            TareSettingWindow tareSettingWindow = new TareSettingWindow();
            var ret = tareSettingWindow.ShowDialog();
            if (ret == true)
            {
                ControlSetupInfo = CommonData.GetControlSetupInfo();
            }
        }

        private void EditFixedCavity()
        {
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            // SetVolumeOption takes the fixed-cavity flag and the volume together, so toggling the
            // flag resends the current VolumeOfCavity unchanged.
            var bResult = ControllerAPI.SetVolumeOption(!ControlSetupInfo.IsFixedCavity, ControlSetupInfo.VolumeOfCavity);
            if (!bResult)
            {
                InformationDialog information = new InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                            LanguageResource["LAN_Failed"]}), false);
                information.ShowDialog();

            }
            else
            {
                // Flipped locally only after the device accepts the toggle.
                ControlSetupInfo.IsFixedCavity = !ControlSetupInfo.IsFixedCavity;
            }
        }

        private void EditVolumeOfCavity()
        {
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            // The unit and the 0 to 2000 range are fixed here, not read from the snapshot as the
            // other keyboards' limits are.
            string unit = " mL";
            ValueRangeType info = new MaterialDesignThemesBase.ValueRangeType(0, 2000, unit);

            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(LanguageResource["LAN_VolumeOfCavity"],
                                                                      info,
                                                                      ControlSetupInfo.VolumeOfCavity.ToString(),
                                                                      0);
            bool? digitalDialogResult = digitalKeyboard.ShowDialog();
            if (digitalDialogResult == true)
            {
                // Resends the current fixed-cavity flag with the new volume, because both travel
                // in one call. Int32.Parse throws FormatException if ReturnValue is not a whole
                // number.
                var bResult = ControllerAPI.SetVolumeOption(ControlSetupInfo.IsFixedCavity, Int32.Parse(digitalKeyboard.ReturnValue));
                if (!bResult)
                {
                    InformationDialog information = new InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                                LanguageResource["LAN_Failed"]}), false);
                    information.ShowDialog();
                }
                else
                {
                    // ReturnValue is parsed again to store the volume locally, and only after the
                    // device accepts it.
                    ControlSetupInfo.VolumeOfCavity = Int32.Parse(digitalKeyboard.ReturnValue);
                }
            }
        }

        /// <summary>
        /// 初值调节模式
        /// </summary>
        private void EditGuageZeroPointMode(string strGuageZeroPointMode)
        {
            // The parameter must be a ZeroPointControlStrategy member name, or Enum.Parse throws
            // before anything is sent.
            var zeroPointControlStrategy = (ZeroPointControlStrategy)Enum.Parse(typeof(ZeroPointControlStrategy), strGuageZeroPointMode);

            var bResult = ControllerAPI.SetZeroPointControlStrategy(zeroPointControlStrategy);
            if (!bResult)
            {
                LanguageResource LanguageResource = LanguageHelper.LanguageResource;
                InformationDialog information = new Framework.InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                                            LanguageResource["LAN_Failed"]}), false);
                information.ShowDialog();
            }
            else
            {
                // The whole snapshot is reread, so all bound values are refreshed together.
                ControlSetupInfo = CommonData.GetControlSetupInfo();
            }
        }

        private void AdvancedSetting()
        {
            // Only view state changes here. No device call is made, and GoBack undoes both lines.
            IsShowAdvancedSetting = true;

            Title = LanguageHelper.LanguageResource["LAN_AdvancedSetting"];
        }

        /// <summary>
        /// 编辑接管大气压设定值
        /// </summary>
        private void EditFixedAtmValue()
        {
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            string Unit = " " + ControlSetupInfo.FixedAtmValueInfo.UnitText;
            // The limits and unit come from FixedAtmValueInfo, so the keyboard enforces the
            // device's reported range.
            ValueRangeType info = new ValueRangeType(ControlSetupInfo.FixedAtmValueInfo.FixedATMPV_Lower, ControlSetupInfo.FixedAtmValueInfo.FixedATMPV_Upper, Unit);

            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(LanguageResource["LAN_DefaultBarometricValue"],
                                                                  info,
                                                                  ControlSetupInfo.FixedAtmValueInfo.FixedATMPV.ToString(),
                                                                  3);
            bool? digitalDialogResult = digitalKeyboard.ShowDialog();
            if (digitalDialogResult == true)
            {
                // Only the value is sent, with no unit id, unlike the vent and slew-rate calls.
                // double.Parse throws on text it cannot read.
                var bResult = ControllerAPI.SetFixedATMPV(double.Parse(digitalKeyboard.ReturnValue));
                if (!bResult)
                {
                    InformationDialog information = new Framework.InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                                LanguageResource["LAN_Failed"]}), false);
                    information.ShowDialog();

                }
                else
                {
                    // The accepted value reaches the view through this reread.
                    ControlSetupInfo = CommonData.GetControlSetupInfo();
                }
            }
        }

        /// <summary>
        /// 被动控制开关
        /// </summary>
        private void EditMuteControl()
        {
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            // Sends the opposite of the current flag. The snapshot stays as it was until the
            // device accepts.
            var bResult = ControllerAPI.SetMuteControl(!ControlSetupInfo.MuteControlEnable);
            if (!bResult)
            {
                InformationDialog information = new InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                            LanguageResource["LAN_Failed"]}), false);
                information.ShowDialog();
            }
            else
            {
                // The flag is flipped in place rather than reread, so the icon has to be refreshed
                // explicitly right after.
                ControlSetupInfo.MuteControlEnable = !ControlSetupInfo.MuteControlEnable;

                // The order matters: this reads the flag that has just been flipped, so a now-true
                // flag selects the passive icon.
                SetMuteControlconSource(ControlSetupInfo.MuteControlEnable);
            }
        }

        /// <summary>
        /// 步进模式
        /// </summary>
        private void EditManualStepMode(string strStepMode)
        {
            // The parameter must be a StepMode member name, or Enum.Parse throws before anything
            // is sent.
            var stepMode = (IXVOTRA.Common.Enum.StepMode)Enum.Parse(typeof(IXVOTRA.Common.Enum.StepMode), strStepMode);

            var bResult = ControllerAPI.SetManualStepMode(stepMode);
            if (!bResult)
            {
                LanguageResource LanguageResource = LanguageHelper.LanguageResource;
                InformationDialog information = new Framework.InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                                            LanguageResource["LAN_Failed"]}), false);
                information.ShowDialog();
            }
            else
            {
                // The whole snapshot is reread after the step mode is accepted.
                ControlSetupInfo = CommonData.GetControlSetupInfo();
            }
        }

        /// <summary>
        /// 设定值模式
        /// </summary>
        private void EditSetpointMode(string strMode)
        {
            // The parameter must be a SetPointStrategy member name, or Enum.Parse throws before
            // anything is sent.
            var setPointStrategy = (SetPointStrategy)Enum.Parse(typeof(SetPointStrategy), strMode);

            var bResult = ControllerAPI.SetSetPointStrategy(setPointStrategy);
            if (!bResult)
            {
                LanguageResource LanguageResource = LanguageHelper.LanguageResource;
                InformationDialog information = new Framework.InformationDialog(LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Setting"],
                                                                                                                                                            LanguageResource["LAN_Failed"]}), false);
                information.ShowDialog();
            }
            else
            {
                // The whole snapshot is reread after the strategy is accepted.
                ControlSetupInfo = CommonData.GetControlSetupInfo();
            }
        }

        /// <summary>
        /// Back works in two steps. From the advanced view it returns to the basic view and
        /// restores the title. From the basic view it hands over to the base GoBack.
        /// </summary>
        public override void GoBack()
        {
            if(IsShowAdvancedSetting)
            {
                IsShowAdvancedSetting = false;

                Title = LanguageHelper.LanguageResource["LAN_ControlSetting"];
            }
            else
            {
                base.GoBack();
            }
        }
        #region
        public ICommand EditPressureTypeCommand
        {
            get;private set;
        }

        /// <summary>
        /// 控制速率按钮命令
        /// </summary>
        public ICommand EditPressureControlRateCommand
        {
            get;private set;
        }

        /// <summary>
        /// 稳定性判断按钮命令
        /// </summary>
        public ICommand EditStabilityJudgmentCommand
        {
            get;private set;
        }

        /// <summary>
        /// 设定值限制命令
        /// </summary>
        public ICommand EditSetpointLimitCommand
        {
            get;private set;
        }

        /// <summary>
        /// 零位清除命令
        /// </summary>
        public ICommand ChangeIsZeroClearingCommand
        {
            get;private set;
        }

        /// <summary>
        ///     范围选择模式
        /// </summary>
        public ICommand EditRangeSelectionModeCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     控制模式
        /// </summary>
        public ICommand EditControlModeCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     速率限制开关
        /// </summary>
        public ICommand RateLimitSwitchCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     Fast open流出压力
        /// </summary>
        public ICommand EditVentPressureCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     Fast open速率限制开关
        /// </summary>
        public ICommand VentRateLimitSwitchCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     Fast open速率
        /// </summary>
        public ICommand EditVentRateCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     液位高度校准
        /// </summary>
        public ICommand EditHeadHeightCorrectionCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///     皮重
        /// </summary>
        public ICommand EditTareCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 固定腔室
        /// </summary>
        public ICommand EditFixedCavityCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 腔式体积
        /// </summary>
        public ICommand EditVolumeOfCavityCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 初值调节模式
        /// </summary>
        public ICommand EditGuageZeroPointModeCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 高级设置
        /// </summary>
        public ICommand AdvancedSettingCommand
        {
            get;private set;
        }

        /// <summary>
        /// 接管大气压设定值
        /// </summary>
        public ICommand EditFixedAtmValueCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 闭环控制开关
        /// </summary>
        public ICommand EditMuteControlCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 手动步进
        /// </summary>
        public ICommand EditManualStepModeCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 设定值模式
        /// </summary>
        public ICommand EditSetpointModeCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Replacing the whole object goes through SetProperty, so bindings on its members resolve
        /// again. Direct edits of members such as IsAutoZero or VolumeOfCavity do not pass through
        /// this setter.
        /// </summary>
        public ControlSetupInfo ControlSetupInfo
        {
            get
            {
                return _ControlSetupInfo;
            }

            set
            {
                SetProperty(ref _ControlSetupInfo, value);
            }
        }

        /// <summary>
        /// 稳定性判断
        /// </summary>
        public string StabilityJudgment
        {
            get
            {
                return _StabilityJudgment;
            }

            set
            {
                SetProperty(ref _StabilityJudgment, value);
            }
        }

        /// <summary>
        /// Set from ControllerMode in the constructor and in EditControlMode, using the same three
        /// icon keys in both places.
        /// </summary>
        public string ControlModeIconSource
        {
            get
            {
                return _ControlModeIconSource;
            }

            set
            {
                SetProperty(ref _ControlModeIconSource, value);
            }
        }

        /// <summary>
        /// 被动控制开关图标
        /// </summary>
        public string MuteControlconSource
        {
            get
            {
                return _MuteControlconSource;
            }

            set
            {
                SetProperty(ref _MuteControlconSource, value);
            }
        }

        /// <summary>
        /// 速率限制开关显示
        /// </summary>
        public bool IsShowRateLimitSwitch
        {
            get
            {
                return _IsShowRateLimitSwitch;
            }

            set
            {
                SetProperty(ref _IsShowRateLimitSwitch, value);
            }
        }

        /// <summary>
        /// 速率限制开关Fast开关显示
        /// </summary>
        public bool IsShowVentRateLimitSwitch
        {
            get
            {
                return _IsShowVentRateLimitSwitch;
            }

            set
            {
                SetProperty(ref _IsShowVentRateLimitSwitch, value);
            }
        }

        /// <summary>
        /// 是否显示高级设置
        /// </summary>
        public bool IsShowAdvancedSetting
        {
            get
            {
                return _IsShowAdvancedSetting;
            }

            set
            {
                SetProperty(ref _IsShowAdvancedSetting, value);
            }
        }

        /// <summary>
        ///窗口标题
        /// </summary>
        public string Title
        {
            get
            {
                return _Title;
            }

            set
            {
                SetProperty(ref _Title, value);
            }
        }
        #endregion
    }
}
