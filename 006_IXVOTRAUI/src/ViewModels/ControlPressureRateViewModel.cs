/*
 * Lets the user switch the pressure control rate limit on or off and edit its value through an
 * on-screen numeric keyboard. It works directly on the shared ControlSetupInfo from CommonData, so
 * both commands change that object's SlewRate and its display text in place.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class ControlPressureRateViewModel : MasterStyle.WindowViewModelBase
    {
        private ControlSetupInfo _ControlSetupInfo;

        #region Command
        public ICommand ChangePressureControlRateLimitCommand { get; private set; }
        public ICommand EditPressureControlRateCommand { get; private set; }
        #endregion

        public ControlSetupInfo ControlSetupInfo
        {
            get { return _ControlSetupInfo; }
            set { SetProperty(ref _ControlSetupInfo, value); }
        }

        public ControlPressureRateViewModel()
        {
            ChangePressureControlRateLimitCommand = new RelayCommand(ChangePressureControlRateLimit);
            EditPressureControlRateCommand = new RelayCommand(EditPressureControlRate);

            // The view model holds the object returned by CommonData rather than a private copy,
            // so toggles and edits are seen by any other holder of that object.
            ControlSetupInfo = CommonData.GetControlSetupInfo();
        }

        private void ChangePressureControlRateLimit()
        {
            // Flips the flag, then rebuilds the display text, for example value 2.5 with UnitText
            // "U" gives "2.5 U", or the localized closed text when disabled.
            ControlSetupInfo.SlewRate.Enabled = !ControlSetupInfo.SlewRate.Enabled;

            if (ControlSetupInfo.SlewRate.Enabled)
            {
                ControlSetupInfo.SlewRate.SlewRatePerSecondsText = ControlSetupInfo.SlewRate.SlewRatePerSeconds.ToString() + " " + ControlSetupInfo.SlewRate.UnitText;
            }
            else
            {
                LanguageResource lr = LanguageHelper.LanguageResource;
                ControlSetupInfo.SlewRate.SlewRatePerSecondsText = lr["LAN_Closed"];
            }
        }

        private void EditPressureControlRate()
        {

            LanguageResource lr = LanguageHelper.LanguageResource;
            string strUnitText = " " + ControlSetupInfo.SlewRate.UnitText;
            // The keyboard is limited to the SlewRateLower..SlewRateUpper range, shows the unit as
            // a suffix and starts from the current value.
            DigitalKeyboard dk = new DigitalKeyboard(lr["LAN_PressureControlRate"], new MaterialDesignThemesBase.ValueRangeType(ControlSetupInfo.SlewRate.SlewRateLower, ControlSetupInfo.SlewRate.SlewRateUpper, strUnitText),
                ControlSetupInfo.SlewRate.SlewRatePerSeconds.ToString());
            if (dk.ShowDialog() == true)
            {
                ControlSetupInfo.SlewRate.SlewRatePerSeconds = double.Parse(dk.ReturnValue);
                // The text uses the same " unit" spacing as the toggle, so both paths give the
                // same format.
                ControlSetupInfo.SlewRate.SlewRatePerSecondsText = dk.ReturnValue + strUnitText;
            }
        }

        public override void GoBack()
        {
            RaiseCloseRequest(false);
        }

        public override void Save()
        {
        }
    }
}
