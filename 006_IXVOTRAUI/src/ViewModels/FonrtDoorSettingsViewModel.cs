/*
 * Backs the front door settings window with one toggle for immediate venting. The constructor
 * reads the controller's parameter settings once to seed IsVentNow. SetVentNowCommand then sends a
 * new front door open waiting time through SystemAPI, and shows a localized failure dialog when
 * the call does not succeed.
 */
using Configuration;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using System.Collections.Generic;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class FonrtDoorSettingsViewModel : WindowViewModelBase
    {
        public ICommand SetVentNowCommand { get; private set; }

        public FonrtDoorSettingsViewModel()
        {
            SetVentNowCommand = new RelayCommand(SetVentNow);
            var parameter = ControllerAPI.GetParameterSetting();
            // IsVentNow starts true only when the MFT settings exist and the waiting time is zero
            // or below; missing settings leave it false.
            if(parameter.MftParameterSetting != null && !(parameter.MftParameterSetting.FrontDoor_OpenWaitingTimeSeconds > 0))
            {
                IsVentNow = true;
            }
            else
            {
                IsVentNow = false;
            }
        }


        private bool _IsVentNow;
        public bool IsVentNow
        {
            get { return _IsVentNow; }
            set { SetProperty(ref _IsVentNow, value); }
        }

        private void SetVentNow()
        {
            int time = 0;
            if (IsVentNow)
            {
                time = 10;//开启后设置成10秒，十秒后恢复
            }
            else
            {
                time = 0;//关闭直接将时间设置为0
            }

            // The current flag picks the value sent and is flipped only after success. With a
            // stored time of 0 the flag starts true, a click sends 10, and the flag turns false; a
            // failed call leaves the flag as it was.
            var ret = SystemAPI.SetFrontDoorOpenWaitingSeconds(time);

            if (!ret)
            {
                var language = LanguageHelper.LanguageResource;
                var scramDialogWindow = new InformationDialog(language["LAN_Tip"], CombineMultiLanguage(new List<string>() { language["LAN_Setting"], language["LAN_Failed"] }), false);
                scramDialogWindow.ShowDialog();
            }
            else
            {
                IsVentNow = !IsVentNow;
            }
        }
    }
}
