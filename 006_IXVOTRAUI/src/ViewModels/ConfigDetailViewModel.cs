using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.ConfigCenter;
using IXVOTRA.UI.MasterStyle;
using System.Collections.ObjectModel;
using System.IO;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// Shows the settings (name/value pairs) of one configuration file; when editing is allowed a
    /// value is changed with the keyboard and Save writes the file back.
    /// </summary>
    public class ConfigDetailViewModel : WindowViewModelBase
    {
        private readonly SettingCollections _SettingCollections;

        public string Title { get; }

        public bool IsEditable { get; }

        private ObservableCollection<Setting> _Settings;
        public ObservableCollection<Setting> Settings
        {
            get { return _Settings; }
            set { SetProperty(ref _Settings, value); }
        }

        public IRelayCommand EditCommand { get; private set; }

        public ConfigDetailViewModel(string filePath, bool isEditable)
        {
            Title = Path.GetFileNameWithoutExtension(filePath);
            // A file that is missing or cannot be parsed shows an empty list and cannot be saved.
            _SettingCollections = SettingCollections.Load(filePath);
            IsEditable = isEditable && _SettingCollections != null;
            Settings = new ObservableCollection<Setting>(_SettingCollections?.Settings ?? new System.Collections.Generic.List<Setting>());
            EditCommand = new RelayCommand<Setting>(Edit);
        }

        private void Edit(Setting setting)
        {
            if (!IsEditable || setting == null)
                return;

            AlphabetKeyBoard alphabetKeyBoard = new AlphabetKeyBoard(setting.Name, setting.Value ?? string.Empty, 256, false, true, true);
            if (alphabetKeyBoard.ShowDialog() == true)
            {
                setting.Value = alphabetKeyBoard.Result;
                Settings = new ObservableCollection<Setting>(_SettingCollections.Settings);
            }
        }

        public override void Save()
        {
            if (!IsEditable)
                return;

            var lan = LanguageHelper.LanguageResource;
            bool result = _SettingCollections.Save();
            InformationDialog informationDialog = new InformationDialog(Title, result ? lan["LAN_SaveSuccessfully"] : lan["LAN_SaveFailed"], result);
            informationDialog.ShowDialog();
        }
    }
}
