/*
 * Edits the stability check of a measurement range. It covers the on/off flag, a required stable
 * time in seconds, and a tolerance given either as a relative error in %FS or as an absolute
 * fluctuation in the range's unit. The setup is loaded from CommonData at construction. Every
 * command edits the shared MeasureSetupInfo.Stability object in place and rebuilds its display
 * text as it goes. Nothing reaches the module until SaveData or Save sends all fields to
 * ModuleAPI.SetRangeStability. Going back or home saves and leaves whatever the result, while Save
 * stays open on failure.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class MeasureStabilityViewModel : WindowViewModelBase
    {

        #region Command

        public ICommand ChangeEnabledCommand { get; private set; }
        public ICommand EditStabilityTimeCommand { get; private set; }
        public IRelayCommand<string> EditStabilitySettingCommand { get; private set; }
        public ICommand EditStabilityCommand { get; private set; }

        #endregion

        #region Data

        /// <summary>
        /// Setup shared by all commands; only its Stability part is read or written here.
        /// </summary>
        private MeasureSetupInfo _MeasureSetupInfo;

        public MeasureSetupInfo MeasureSetupInfo
        {
            get { return _MeasureSetupInfo; }
            set { SetProperty(ref _MeasureSetupInfo, value); }
        }

        /// <summary>
        /// The tolerance mode the page shows. It mirrors Stability.IsStabilityValueInPercent, which
        /// EditStabilitySetting keeps in step.
        /// </summary>
        private StabilitySetting _CurrentStabilitySetting;
        public StabilitySetting CurrentStabilitySetting
        {
            get { return _CurrentStabilitySetting; }
            set { SetProperty(ref _CurrentStabilitySetting, value); }
        }

        #endregion

        public MeasureStabilityViewModel()
        {
            ChangeEnabledCommand = new RelayCommand(ChangeEnabled);
            EditStabilityTimeCommand = new RelayCommand(EditStabilityTime);
            EditStabilitySettingCommand = new RelayCommand<string>(EditStabilitySetting);
            EditStabilityCommand = new RelayCommand(EditStability);

            //测量设置
            MeasureSetupInfo = CommonData.GetMeasureSetupInfo("");
            // Percent mode maps to RelativeError; otherwise the mode is FluctuationValue.
            CurrentStabilitySetting = MeasureSetupInfo.Stability.IsStabilityValueInPercent ? StabilitySetting.RelativeError : StabilitySetting.FluctuationValue;
        }


        #region  Command function

        /// <summary>
        /// 使能回调
        /// </summary>
        private void ChangeEnabled()
        {
            // Only flips the flag in memory; the module sees it on the next save.
            MeasureSetupInfo.Stability.Enabled = !MeasureSetupInfo.Stability.Enabled;
        }

        private void EditStabilityTime()
        {
            var language = LanguageHelper.LanguageResource;

            string strUnit = " s";
            // Keyboard input is limited to 1–60 seconds.
            ValueRangeType value = new ValueRangeType(1, 60, strUnit);
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(language["LAN_StabilityTime"], value, MeasureSetupInfo.Stability.StabilityTime.ToString(), 0);
            if (digitalKeyboard.ShowDialog() == true)
            {
                // int.Parse expects the keyboard to return a whole number. A reply of "30" stores
                // 30 and shows "30 s".
                MeasureSetupInfo.Stability.StabilityTime = int.Parse(digitalKeyboard.ReturnValue);
                MeasureSetupInfo.Stability.StabilityTimeText = digitalKeyboard.ReturnValue + strUnit;
            }
        }

        private void EditStabilitySetting(string stabilitySetting)
        {
            // The command parameter must name a StabilitySetting member, or Enum.Parse throws.
            CurrentStabilitySetting = (StabilitySetting)Enum.Parse(typeof(StabilitySetting), stabilitySetting);
            if (CurrentStabilitySetting == StabilitySetting.RelativeError)
            {
                MeasureSetupInfo.Stability.IsStabilityValueInPercent = true;
                // Both stored tolerance values are kept, so switching modes just shows the other
                // one. For example, 0.05 in percent shows "±0.05 %FS".
                MeasureSetupInfo.Stability.StabilityText = "±" + MeasureSetupInfo.Stability.StabilityValueInPercent.ToString() + " %FS";
            }
            else if (CurrentStabilitySetting == StabilitySetting.FluctuationValue)
            {
                MeasureSetupInfo.Stability.IsStabilityValueInPercent = false;
                // Shows the absolute value followed by the range's unit text, with no ± sign.
                MeasureSetupInfo.Stability.StabilityText = MeasureSetupInfo.Stability.StabilityValue.ToString() + " " + MeasureSetupInfo.Stability.StabilityUnitText;
            }
        }

        private void EditStability()
        {
            var language = LanguageHelper.LanguageResource;

            string strSign = "±";
            string strUnit = " %FS";
            double minValue = 0;
            double maxValue = 0;
            double triggerValue = 0;
            if (CurrentStabilitySetting == StabilitySetting.RelativeError)
            {
                strUnit = " %FS";
                // Relative error is limited to 0.005–1 %FS.
                minValue = 0.005;
                maxValue = 1;
                triggerValue = MeasureSetupInfo.Stability.StabilityValueInPercent;
            }
            else if (CurrentStabilitySetting == StabilitySetting.FluctuationValue)
            {
                strUnit = " " + MeasureSetupInfo.Stability.StabilityUnitText;
                // Absolute fluctuation is limited to -1000 to 1000 in the range's unit.
                minValue = -1000;
                maxValue = 1000;
                triggerValue = MeasureSetupInfo.Stability.StabilityValue;
            }
            ValueRangeType value = new ValueRangeType(minValue, maxValue, strUnit);
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(language["LAN_Stability"].ToString(), value, triggerValue.ToString());
            if (digitalKeyboard.ShowDialog() == true)
            {
                // The text is built from the keyboard's string, not the parsed double, so it keeps
                // the entered formatting. An entry of "0.50" stores 0.5 but shows "±0.50 %FS".
                triggerValue = double.Parse(digitalKeyboard.ReturnValue);
                if (CurrentStabilitySetting == StabilitySetting.RelativeError)
                {
                    MeasureSetupInfo.Stability.StabilityValueInPercent = triggerValue;
                    MeasureSetupInfo.Stability.StabilityText = strSign + digitalKeyboard.ReturnValue + strUnit;
                }
                else if (CurrentStabilitySetting == StabilitySetting.FluctuationValue)
                {
                    MeasureSetupInfo.Stability.StabilityValue = triggerValue;
                    MeasureSetupInfo.Stability.StabilityText = digitalKeyboard.ReturnValue + strUnit;
                }
            }
        }


        public override void GoBack()
        {
            // Saves before closing. A failed save shows its dialog, but the page still closes.
            SaveData();
            this.RaiseCloseRequest(true);
        }

        public override void GoHomepage()
        {
            // The home button uses the same save-then-leave order.
            SaveData();
            base.GoHomepage();
        }

        private void SaveData()
        {
            // Sends the mode flag, both tolerance values, the unit id and the time in one call.
            bool result = ModuleAPI.SetRangeStability(MeasureSetupInfo.Stability.RangeId, MeasureSetupInfo.Stability.Enabled,
              MeasureSetupInfo.Stability.IsStabilityValueInPercent, MeasureSetupInfo.Stability.StabilityValueInPercent, MeasureSetupInfo.Stability.StabilityValue,
              MeasureSetupInfo.Stability.StabilityUnitId, MeasureSetupInfo.Stability.StabilityTime);
            if (!result)
            {
                var language = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(language["LAN_Tip"],CombineMultiLanguage(new() { language["LAN_Save"], language["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
        }
        public override void Save()
        {
            // Same call as SaveData, but the page closes only when it succeeds, so the user can
            // retry.
            bool result = ModuleAPI.SetRangeStability(MeasureSetupInfo.Stability.RangeId, MeasureSetupInfo.Stability.Enabled,
               MeasureSetupInfo.Stability.IsStabilityValueInPercent, MeasureSetupInfo.Stability.StabilityValueInPercent, MeasureSetupInfo.Stability.StabilityValue,
               MeasureSetupInfo.Stability.StabilityUnitId, MeasureSetupInfo.Stability.StabilityTime);
            if (!result)
            {
                var language = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(language["LAN_Tip"], CombineMultiLanguage(new() { language["LAN_Save"], language["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
            else
            {
                this.RaiseCloseRequest(true);
            }
        }

        #endregion



    }
}
