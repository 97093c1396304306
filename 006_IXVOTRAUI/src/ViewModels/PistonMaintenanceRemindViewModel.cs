/*
 * Holds the periodic maintenance cycle as display text, a day count followed by the localized day
 * unit, starting at 30. The user edits it through a numeric keypad dialog limited to 1–180 days,
 * and the text is rebuilt only when the dialog is confirmed.
 */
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
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class PistonMaintenanceRemindViewModel : WindowViewModelBase
    {
        #region 命令

        public ICommand EditPeriodicMaintenanceCycleCommand { get; private set; }

        #endregion

        #region 属性

        /// <summary>定期维护周期</summary>
        public string PeriodicMaintenanceCycle { get => _PeriodicMaintenanceCycle; set => SetProperty(ref _PeriodicMaintenanceCycle, value); }
        /// <summary>
        /// The initial text is the number 30 joined directly to the localized day string, so it
        /// carries the unit that the editor strips back out.
        /// </summary>
        string _PeriodicMaintenanceCycle = 30 + LanguageHelper.LanguageResource["LAN_Days"];

        #endregion

        public PistonMaintenanceRemindViewModel()
        {
            EditPeriodicMaintenanceCycleCommand = new RelayCommand(EditPeriodicMaintenanceCycle);
        }

        private void EditPeriodicMaintenanceCycle()
        {
            var resources = LanguageHelper.LanguageResource;

            string unit = resources["LAN_Days"];
            // The unit is removed and the rest trimmed so the keypad opens with just the number;
            // for example, with a unit of "Days", "30Days" becomes "30".
            DigitalKeyboard dialog = new DigitalKeyboard(resources["LAN_UpperLimitOfTestedRange"], new ValueRangeType(1, 180, " " + unit, true), PeriodicMaintenanceCycle.Replace(unit, "").Trim());
            // Only a confirmed dialog writes a new value; cancelling leaves the previous cycle
            // text as it was.
            if (dialog.ShowDialog().Value)
            {
                // The keypad's returned digits and the unit are joined by the base-class helper
                // into the new display text.
                PeriodicMaintenanceCycle = CombineMultiLanguage(new List<string> { dialog.ReturnValue, unit });
            }
        }

    }
}
