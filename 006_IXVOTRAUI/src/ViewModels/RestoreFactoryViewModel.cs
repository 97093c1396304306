/*
 * Restores factory settings after a confirmation dialog: SystemAPI performs the data reset, then
 * the device is restarted on success or a failure dialog is shown. Declining the confirmation
 * changes nothing.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class RestoreFactoryViewModel : WindowViewModelBase
    {
        public ICommand RestoreSettingCommand { get; private set; }
        public RestoreFactoryViewModel()
        {
            RestoreSettingCommand = new RelayCommand(RestoreSetting);
        }

        private void RestoreSetting()
        {
            LanguageResource language = LanguageHelper.LanguageResource;

            QuestionDialog dialog = new QuestionDialog(language["LAN_RestoreSetting"], language["LAN_IsWantToRestore"], "", "");
            if (dialog.ShowDialog().Value)
            {
                bool result = false;
                // The restart is requested only when the reset call reports success.
                result = SystemAPI.SetFactoryDataReset();
                if (result)
                {
                    SystemAPI.SetIXVOTRARestart();
                }
                else
                {
                    InformationDialog message = new InformationDialog(language["LAN_RestoreSetting"], language["LAN_RestoreIsFailed"], false);
                    message.ShowDialog();
                }
            }
        }
    }
}
