/*
 * Edits the control setup held in a ControlSetupInfo that each view model fetches from CommonData
 * when it is built. Three dialogs are covered: the setpoint limit, the stability judgment and the
 * vent rate. Each edit opens a DigitalKeyboard, writes the accepted value back into
 * ControlSetupInfo and rebuilds the matching display text, so the view shows the new value before
 * anything is sent. The setpoint and stability models push their section to the controller through
 * ControllerAPI, both on Save and when the user leaves via GoBack or GoHomepage. The vent rate
 * model makes no ControllerAPI call in this file.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using LiveChartsCore.SkiaSharpView.Painting;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// Lets the user switch the target limit on or off and edit its range values Lrv and Urv, which
    /// the keyboard bounds by TargetLimit.LowerLimit and UpperLimit.
    /// </summary>
    public class SetpointLimitViewModel : WindowViewModelBase
    {
        private ControlSetupInfo _ControlSetupInfo;
        /// <summary>
        /// Scratch range handed to the keyboard dialog; EditSetpointLimit reloads it from
        /// TargetLimit before every opening, so values left over from a cancelled edit never reach
        /// the next one.
        /// </summary>
        private KeyboardUnitRange _SetpointLimit = new KeyboardUnitRange();

        public ICommand ChangeEnabledCommand { get; private set; }
        public ICommand EditSetpointLimitCommand { get; private set; }

        public ControlSetupInfo ControlSetupInfo
        {
            get { return _ControlSetupInfo; }
            set { this.SetProperty(ref _ControlSetupInfo, value); }
        }

        public KeyboardUnitRange SetpointLimit
        {
            get { return _SetpointLimit; }
            set { this.SetProperty(ref _SetpointLimit, value); }
        }

        public SetpointLimitViewModel()
        {
            this.ChangeEnabledCommand = new RelayCommand(ChangeEnabled);
            this.EditSetpointLimitCommand = new RelayCommand(EditSetpointLimit);

            // Loaded once at construction; every command and save below reads and writes this same
            // instance's TargetLimit.
            this.ControlSetupInfo = CommonData.GetControlSetupInfo();
        }

        private void ChangeEnabled()
        {
            // Toggles first and then rebuilds TargetLimitText from the new state, so after this
            // method the text always matches Enabled.
            this.ControlSetupInfo.TargetLimit.Enabled = !this.ControlSetupInfo.TargetLimit.Enabled;
            if (this.ControlSetupInfo.TargetLimit.Enabled)
            {
                // With Lrv 0, Urv 100 and UnitText kPa, this produces "(0~100) kPa";
                // EditSetpointLimit rebuilds the text in the same format.
                this.ControlSetupInfo.TargetLimit.TargetLimitText = "(" + this.ControlSetupInfo.TargetLimit.Lrv.ToString() + "~" + this.ControlSetupInfo.TargetLimit.Urv.ToString() + ") " + this.ControlSetupInfo.TargetLimit.UnitText;
            }
            else
            {
                LanguageResource lan = LanguageHelper.LanguageResource;
                // Disabling keeps Lrv and Urv and changes only the text to the localized closed
                // label, so enabling again shows the previous range.
                this.ControlSetupInfo.TargetLimit.TargetLimitText = lan["LAN_Closed"];
            }
        }

        private void EditSetpointLimit()
        {
           
            this.SetpointLimit.Lower = this.ControlSetupInfo.TargetLimit.Lrv;
            this.SetpointLimit.Upper = this.ControlSetupInfo.TargetLimit.Urv;
            this.SetpointLimit.Symbol = this.ControlSetupInfo.TargetLimit.UnitText;

            LanguageResource lan = LanguageHelper.LanguageResource;
            // The keyboard starts from the current range and limits input to
            // LowerLimit..UpperLimit, with the unit appended to the bounds text.
            DigitalKeyboard keyboard = new DigitalKeyboard(lan["LAN_SetpointLimit"], this.SetpointLimit, new ValueRangeType(this.ControlSetupInfo.TargetLimit.LowerLimit, this.ControlSetupInfo.TargetLimit.UpperLimit, " " + this.ControlSetupInfo.TargetLimit.UnitText));
            // Only an accepted dialog changes TargetLimit; on cancel, Lrv, Urv and the text stay
            // as they were.
            if (keyboard.ShowDialog().Value)
            {
                this.ControlSetupInfo.TargetLimit.Lrv = keyboard.RangeUnitKeyBoardReturnValue.Lower;
                this.ControlSetupInfo.TargetLimit.Urv = keyboard.RangeUnitKeyBoardReturnValue.Upper;
                this.ControlSetupInfo.TargetLimit.TargetLimitText = "(" + this.ControlSetupInfo.TargetLimit.Lrv.ToString() + "~" + this.ControlSetupInfo.TargetLimit.Urv.ToString() + ") " + this.ControlSetupInfo.TargetLimit.UnitText;
            }
        }

       

        /// <summary>
        /// Leaving saves first; a failed save shows its message, but the window is still closed
        /// with true.
        /// </summary>
        public override void GoBack()
        {
            SaveData();
            RaiseCloseRequest(true);
        }
        public override void GoHomepage()
        {
            SaveData();
            base.GoHomepage();
        }

        /// <summary>
        /// Sends the whole TargetLimit section (enabled flag, range, unit id and PType) in one call
        /// and only reports failure; it does not close anything, so each caller decides what
        /// follows.
        /// </summary>
        private void SaveData()
        {
            bool result = ControllerAPI.SetTargetLimit(this.ControlSetupInfo.TargetLimit.Enabled, this.ControlSetupInfo.TargetLimit.Lrv, this.ControlSetupInfo.TargetLimit.Urv, this.ControlSetupInfo.TargetLimit.UnitId, this.ControlSetupInfo.TargetLimit.PType);
            if (!result)
            {
                LanguageResource lan = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(lan["LAN_Tip"], CombineMultiLanguage(new List<string> { lan["LAN_Save"], lan["LAN_Failed"] }));
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Unlike SaveData, a failure here keeps the window open so the user can retry; only a
        /// successful send closes it.
        /// </summary>
        public override void Save()
        {
            bool result = ControllerAPI.SetTargetLimit(this.ControlSetupInfo.TargetLimit.Enabled, this.ControlSetupInfo.TargetLimit.Lrv, this.ControlSetupInfo.TargetLimit.Urv, this.ControlSetupInfo.TargetLimit.UnitId, this.ControlSetupInfo.TargetLimit.PType);

            if(!result)
            {
                LanguageResource lan = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(lan["LAN_Tip"], CombineMultiLanguage(new List<string> { lan["LAN_Save"], lan["LAN_Failed"] }));
                dialog.ShowDialog();
            }
            else
            {
                RaiseCloseRequest(true);
            }
        }
    }

    /// <summary>
    /// Edits the stability rule: the stability time in seconds and a tolerance given either as a
    /// percentage of full scale or as an absolute value in the stability unit.
    /// </summary>
    public class StabilityJudgmentViewModel : WindowViewModelBase
    {
        private ControlSetupInfo _ControlSetupInfo;
        /// <summary>
        /// Mirrors Stability.IsStabilityValueInPercent as an enum so the view can bind the two
        /// choices; EditStabilitySetting keeps the enum and the flag in step.
        /// </summary>
        private StabilitySetting _CurrentStabilitySetting;

        public ControlSetupInfo ControlSetupInfo
        {
            get { return _ControlSetupInfo; }
            set { this.SetProperty(ref _ControlSetupInfo, value); }
        }

        public StabilitySetting CurrentStabilitySetting
        {
            get { return _CurrentStabilitySetting; }
            set { this.SetProperty(ref _CurrentStabilitySetting, value); }
        }

        public ICommand EditStabilityTimeCommand { get; private set; }
        public IRelayCommand<string> EditStabilitySettingCommand { get; private set; }
        public ICommand EditStabilityCommand { get; private set; }

        public StabilityJudgmentViewModel()
        {
            this.EditStabilityTimeCommand = new RelayCommand(EditStabilityTime);
            this.EditStabilitySettingCommand = new RelayCommand<string>(EditStabilitySetting);
            this.EditStabilityCommand = new RelayCommand(EditStability);

            this.ControlSetupInfo = CommonData.GetControlSetupInfo();
            // A true flag maps to RelativeError and false to FluctuationValue; EditStability
            // branches on this value to choose which of the two stored tolerances it edits.
            this.CurrentStabilitySetting = this.ControlSetupInfo.Stability.IsStabilityValueInPercent ? StabilitySetting.RelativeError : StabilitySetting.FluctuationValue;
        }

        /// <summary>
        /// 设置稳定时间
        /// </summary>
        private void EditStabilityTime()
        {
            LanguageResource lan = LanguageHelper.LanguageResource;
            string symbol = " s";
            // The keyboard starts from the stored time and limits input to
            // StabilitySecondLower..StabilitySecondUpper.
            DigitalKeyboard keyboard = new DigitalKeyboard(lan["LAN_StabilityTime"], new ValueRangeType(this.ControlSetupInfo.Stability.StabilitySecondLower, this.ControlSetupInfo.Stability.StabilitySecondUpper, symbol), this.ControlSetupInfo.Stability.StabilityTime.ToString(), 0);
            bool? result = keyboard.ShowDialog();
            if (result.Value)
            {
                // ReturnValue is parsed as an int, so it must be a whole number string; for
                // example, "30" is stored as 30 and shown as "30 s".
                this.ControlSetupInfo.Stability.StabilityTime = int.Parse(keyboard.ReturnValue);
                this.ControlSetupInfo.Stability.StabilityTimeText = keyboard.ReturnValue + symbol;
            }
        }

        private void EditStabilitySetting(string stabilitySetting)
        {
            // The command parameter must be the name of a StabilitySetting member, because
            // Enum.Parse throws on any other string. Switching mode only changes which tolerance
            // is shown and flagged; both values stay stored and both are sent on save.
            this.CurrentStabilitySetting = (StabilitySetting)Enum.Parse(typeof(StabilitySetting), stabilitySetting);
            if (this.CurrentStabilitySetting == StabilitySetting.RelativeError)
            {
                this.ControlSetupInfo.Stability.IsStabilityValueInPercent = true;
                // Converting to decimal before ToString prints the double without exponent form,
                // so 0.00001 shows as "0.00001" and not "1E-05"; a value of 0.5 gives "±0.5 %FS".
                this.ControlSetupInfo.Stability.StabilityText =  "±" + Convert.ToDecimal(this.ControlSetupInfo.Stability.StabilityValueInPercent).ToString() + " %FS";
            }
            else if (this.CurrentStabilitySetting == StabilitySetting.FluctuationValue)
            {
                this.ControlSetupInfo.Stability.IsStabilityValueInPercent = false;
                this.ControlSetupInfo.Stability.StabilityText = Convert.ToDecimal(this.ControlSetupInfo.Stability.StabilityValue).ToString() + " " + this.ControlSetupInfo.Stability.StabilityUnitText;
            }
        }

        private void EditStability()
        {
            LanguageResource lan = LanguageHelper.LanguageResource;

            string prefix = "±";
            string symbol = " %FS";
            double lower = 0.0;
            double upper = 0.0;
            double value = 0.0;

            ValueRangeType range = new ValueRangeType();
            if (this.CurrentStabilitySetting == StabilitySetting.RelativeError)
            {
                symbol = " %FS";
                lower = this.ControlSetupInfo.Stability.StabilityValueInPercentLower;
                upper = this.ControlSetupInfo.Stability.StabilityValueInPercentUpper;
                value = this.ControlSetupInfo.Stability.StabilityValueInPercent;
                // Relative error takes its bounds from the percent limits, and fluctuation takes
                // them from the absolute limits; the two trailing flags differ between the modes
                // and are passed to the keyboard as they are.
                range = new ValueRangeType(lower, upper, symbol, true, true);
            }
            else if (this.CurrentStabilitySetting == StabilitySetting.FluctuationValue)
            {
                symbol = " " + this.ControlSetupInfo.Stability.StabilityUnitText;
                lower = this.ControlSetupInfo.Stability.StabilityValueLower;
                upper = this.ControlSetupInfo.Stability.StabilityValueUpper;
                value = this.ControlSetupInfo.Stability.StabilityValue;
                range = new ValueRangeType(lower, upper, symbol, true, false);
            }

            // The start text uses the same decimal conversion as the display text, so the keyboard
            // shows the value as it appears on screen.
            DigitalKeyboard keyboard = new DigitalKeyboard(lan["LAN_Stability"].ToString(), range, Convert.ToDecimal(value).ToString());
            bool? result = keyboard.ShowDialog();
            if(result.HasValue && result.Value)
            {
                // The parsed number goes only into the field of the active mode, while the text
                // reuses the raw ReturnValue so it shows exactly what was typed; only relative
                // error mode adds the ± prefix.
                value = double.Parse(keyboard.ReturnValue);
                
                if (this.CurrentStabilitySetting == StabilitySetting.RelativeError)
                {
                    this.ControlSetupInfo.Stability.StabilityValueInPercent = value;
                    this.ControlSetupInfo.Stability.StabilityText = prefix + keyboard.ReturnValue + symbol;
                }
                else if (this.CurrentStabilitySetting == StabilitySetting.FluctuationValue)
                {
                    this.ControlSetupInfo.Stability.StabilityValue = value;
                    this.ControlSetupInfo.Stability.StabilityText = keyboard.ReturnValue + symbol;
                }
            }
        }

        public override void GoBack()
        {
            SaveData();
            RaiseCloseRequest(true);
        }
        public override void GoHomepage()
        {
            SaveData();
            base.GoHomepage();
        }

        /// <summary>
        /// Sends the mode flag, both tolerance values, the unit id and the stability time together,
        /// so a change to any one field resends the whole stability section.
        /// </summary>
        private void SaveData()
        {
            bool result = ControllerAPI.SetStability(this.ControlSetupInfo.Stability.IsStabilityValueInPercent, this.ControlSetupInfo.Stability.StabilityValueInPercent, this.ControlSetupInfo.Stability.StabilityValue, this.ControlSetupInfo.Stability.StabilityUnitId, this.ControlSetupInfo.Stability.StabilityTime);
            if (!result)
            {
                LanguageResource lan = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(lan["LAN_Tip"], CombineMultiLanguage(new List<string> { lan["LAN_Save"], lan["LAN_Failed"] }));
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Follows the same rule as the setpoint dialog: leaving always closes even after a failed
        /// SetStability, while Save closes only on success.
        /// </summary>
        public override void Save()
        {
            bool result = ControllerAPI.SetStability(this.ControlSetupInfo.Stability.IsStabilityValueInPercent, this.ControlSetupInfo.Stability.StabilityValueInPercent, this.ControlSetupInfo.Stability.StabilityValue, this.ControlSetupInfo.Stability.StabilityUnitId, this.ControlSetupInfo.Stability.StabilityTime);

            if (!result)
            {
                LanguageResource lan = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(lan["LAN_Tip"], CombineMultiLanguage(new List<string> { lan["LAN_Save"], lan["LAN_Failed"] }));
                dialog.ShowDialog();
            }
            else
            {
                RaiseCloseRequest(true);
            }
        }
    }

    /// <summary>
    /// Toggles the vent rate limit and edits its slew rate, changing only ControlSetupInfo.VentRate
    /// and its display text.
    /// </summary>
    class VentRateViewModel : WindowViewModelBase
    {
        private ControlSetupInfo _ControlSetupInfo;
        public ICommand ChangeVentRateLimitCommand { get; private set; }
        public ICommand EditVentRateCommand { get; private set; }

        public ControlSetupInfo ControlSetupInfo
        {
            get { return _ControlSetupInfo; }
            set { this.SetProperty(ref _ControlSetupInfo, value); }
        }


        public VentRateViewModel()
        {
            this.ChangeVentRateLimitCommand = new RelayCommand(ChangeVentRateLimit);
            this.EditVentRateCommand = new RelayCommand(EditVentRate);

            this.ControlSetupInfo = CommonData.GetControlSetupInfo();
        }

        private void ChangeVentRateLimit()
        {
            // As with the target limit toggle, disabling keeps SlewRatePerSeconds and swaps only
            // the text for the closed label.
            this.ControlSetupInfo.VentRate.Enabled = !this.ControlSetupInfo.VentRate.Enabled;
            if (this.ControlSetupInfo.VentRate.Enabled)
            {
                this.ControlSetupInfo.VentRate.SlewRatePerSecondsText = this.ControlSetupInfo.VentRate.SlewRatePerSeconds.ToString() + " " + this.ControlSetupInfo.VentRate.UnitText;
            }
            else
            {
                LanguageResource lan = LanguageHelper.LanguageResource;
                this.ControlSetupInfo.VentRate.SlewRatePerSecondsText = lan["LAN_Closed"];
            }
        }

        private void EditVentRate()
        {
            LanguageResource lan = LanguageHelper.LanguageResource;
            string symbol = " " + this.ControlSetupInfo.VentRate.UnitText;
            // Input is bounded by SlewRateLower..SlewRateUpper; for example, "2.5" is stored as
            // 2.5 and shown as "2.5" followed by a space and the unit.
            DigitalKeyboard keyboard = new DigitalKeyboard(lan["LAN_VentRate"], new ValueRangeType(this.ControlSetupInfo.VentRate.SlewRateLower, this.ControlSetupInfo.VentRate.SlewRateUpper, symbol), this.ControlSetupInfo.VentRate.SlewRatePerSeconds.ToString());
            bool? result = keyboard.ShowDialog();
            if (result.Value)
            {
                this.ControlSetupInfo.VentRate.SlewRatePerSeconds = double.Parse(keyboard.ReturnValue);
                this.ControlSetupInfo.VentRate.SlewRatePerSecondsText = keyboard.ReturnValue + symbol;
            }
        }

        /// <summary>
        /// Closes with false and makes no ControllerAPI call, so edits made here remain only in
        /// ControlSetupInfo.
        /// </summary>
        public override void GoBack()
        {
            RaiseCloseRequest(false);
        }
    }
}
