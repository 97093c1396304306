using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.ConfigBackup;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.IO;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// Configuration management: back the current configuration up under a name, manage the
    /// backups (browse/restore/export/import/delete), or go back to the configuration last in use.
    /// The service does the work; the role decides whether the device (Mfr) part is included.
    /// </summary>
    public class ConfigurationManagementViewModel : WindowViewModelBase
    {
        private readonly PasswordRole _Role;

        public ICommand BackupCommand { get; private set; }
        public ICommand BackupRestoreCommand { get; private set; }
        public ICommand RestoreFromLastCommand { get; private set; }

        public ConfigurationManagementViewModel(PasswordRole role)
        {
            _Role = role;
            BackupCommand = new RelayCommand(Backup);
            BackupRestoreCommand = new RelayCommand(BackupRestore);
            RestoreFromLastCommand = new RelayCommand(RestoreFromLast);
        }

        private void Backup()
        {
            LanguageResource language = LanguageHelper.LanguageResource;

            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(language["LAN_ConfigName"], string.Empty, 32, false, true, true);
            if (alphabetKeyBoard.ShowDialog() != true)
                return;

            string name = alphabetKeyBoard.Result;
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                new InformationDialog(language["LAN_Tip"], language["LAN_NameContainsInvalidCharacters"], false).ShowDialog();
                return;
            }

            // The service refuses a name that is already backed up.
            bool result = ConfigurationManagementAPI.ConfigBackup(new NngConfigBackup { Name = name, Role = _Role });
            new InformationDialog(language["LAN_Backup"], result ? language["LAN_BackupIsDone"] : language["LAN_BackupIsFailed"], result).ShowDialog();
        }

        private void BackupRestore()
        {
            BackupRestoreWindow window = new BackupRestoreWindow(_Role);
            window.ShowDialog();
        }

        /// <summary>
        /// On success the service restarts the program, so only a failure is reported.
        /// </summary>
        private void RestoreFromLast()
        {
            LanguageResource language = LanguageHelper.LanguageResource;

            QuestionDialog dialog = new QuestionDialog(language["LAN_RestoreSetting"], language["LAN_IsWantToRestore"], "", "");
            if (dialog.ShowDialog().Value)
            {
                if (!ConfigurationManagementAPI.ConfigRestoreFromLast(new NngConfigBackup { Role = _Role }))
                {
                    new InformationDialog(language["LAN_RestoreSetting"], language["LAN_RestoreIsFailed"], false).ShowDialog();
                }
            }
        }
    }
}
