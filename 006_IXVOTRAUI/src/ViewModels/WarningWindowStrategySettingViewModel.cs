/*
 * Edits the warning window setting: the close strategy and the delay in seconds before the window
 * closes. The constructor copies the current values from the controller's parameter settings. The
 * commands change only these local properties. Save sends both values through PersonalizationAPI
 * and closes the window only if the call succeeds.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.MasterStyle;
using MaterialDesignThemesBase;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// How the start-up warning window closes: by hand, after a delay, or not shown at all. The
    /// setting is read from the parameter settings and saved by the service on Save.
    /// </summary>
    public class WarningWindowStrategySettingViewModel : WindowViewModelBase
    {
        private WarningWindowStrategy _WarningWindowStrategy;
        public WarningWindowStrategy WarningWindowStrategy
        {
            get => _WarningWindowStrategy;
            set => SetProperty(ref _WarningWindowStrategy, value);
        }

        private int _DelayCloseWarningSecond;
        public int DelayCloseWarningSecond
        {
            get => _DelayCloseWarningSecond;
            set => SetProperty(ref _DelayCloseWarningSecond, value);
        }

        public ICommand SelectStrategyCommand { get; private set; }
        public ICommand EditDelayCloseWarningSecondCommand { get; private set; }

        public WarningWindowStrategySettingViewModel()
        {
            // Selecting a strategy only updates the property. Nothing is sent to the service until
            // Save.
            SelectStrategyCommand = new RelayCommand<WarningWindowStrategy>(strategy => WarningWindowStrategy = strategy);
            EditDelayCloseWarningSecondCommand = new RelayCommand(EditDelayCloseWarningSecond);

            // If any link in the chain is null, both properties keep their defaults: the first
            // enum member and 0 seconds.
            NngWarningWindowSetting setting = ControllerAPI.GetParameterSetting()?.UserParameterSetting?.WarningWindowSetting;
            if (setting != null)
            {
                WarningWindowStrategy = setting.WarningWindowStrategy;
                DelayCloseWarningSecond = setting.DelayCloseWarningSecond;
            }
        }

        private void EditDelayCloseWarningSecond()
        {
            // The keyboard limits entry to 1 through 3600 with 0 decimals. Cancelling leaves the
            // current delay unchanged.
            DigitalKeyboard keyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_DelayCloseWarningSecond"], new ValueRangeType(1, 3600, " s"), DelayCloseWarningSecond.ToString(), 0);
            if (keyboard.ShowDialog() == true)
            {
                // int.Parse relies on the keyboard returning integer text within that range.
                DelayCloseWarningSecond = int.Parse(keyboard.ReturnValue);
            }
        }

        public override void Save()
        {
            // The delay is sent with every strategy. On failure the window stays open, so the user
            // can retry or cancel.
            if (PersonalizationAPI.SetWarningWindowSetting(WarningWindowStrategy, DelayCloseWarningSecond))
            {
                RaiseCloseRequest(true);
            }
            else
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new System.Collections.Generic.List<string> { resource["LAN_Save"], resource["LAN_Failed"] }), false).ShowDialog();
            }
        }
    }
}
