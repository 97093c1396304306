/*
 * Navigation works as a stack of folder names. Clicking a folder pushes its name, GoBack pops one,
 * and each change calls GetItemList to rebuild ItemList from the folder GetCurrentPath builds.
 * Clicking a file opens a modal ConfigDetailWindow and passes on whether editing is allowed. The
 * root is fixed at construction.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// Browses the configuration folder tree (the current configuration, or a backup unzipped
    /// beside its archive); Paths holds the folder names from the root down to the current folder.
    /// </summary>
    public class ConfigBrowseViewModel : WindowViewModelBase
    {
        private readonly string _RootPath;
        private readonly PasswordRole _Role;
        private readonly bool _IsEditable;

        private ObservableCollection<string> _Paths = new();
        public ObservableCollection<string> Paths
        {
            get { return _Paths; }
            private set { SetProperty(ref _Paths, value); }
        }

        private ObservableCollection<ConfigFileInfo> _ItemList;
        public ObservableCollection<ConfigFileInfo> ItemList
        {
            get { return _ItemList; }
            set { SetProperty(ref _ItemList, value); }
        }

        public IRelayCommand ItemClickCommand { get; private set; }

        /// <summary>
        /// The device (Mfr) part of the configuration is listed only for the manufacturer, the role
        /// the service backs up and restores it for.
        /// </summary>
        public ConfigBrowseViewModel(PasswordRole role, ConfigType configType, string backupName = "", bool isEditable = true)
        {
            _Role = role;
            _IsEditable = isEditable;
            // Any type other than CurrentConfig is treated as a backup. With the default empty
            // backupName, the root is the backup folder itself.
            _RootPath = configType == ConfigType.CurrentConfig ? ConfigDefine.ConfigPath_Current : Path.Combine(ConfigDefine.ConfigPath_Backup, backupName);
            ItemClickCommand = new RelayCommand<ConfigFileInfo>(ItemClick);

            GetItemList();
        }

        public override void GoBack()
        {
            // At the root, GoBack goes to the base class; deeper, it only steps up one folder.
            if (Paths.Count == 0)
            {
                base.GoBack();
            }
            else
            {
                Paths.RemoveAt(Paths.Count - 1);
                GetItemList();
            }
        }

        private void ItemClick(ConfigFileInfo configFileInfo)
        {
            if (configFileInfo.Type == ConfigFileType.Folder)
            {
                Paths.Add(configFileInfo.Name);
                GetItemList();
            }
            else
            {
                // List names have no suffix, so the configuration file suffix is added back to
                // reach the file.
                string path = Path.Combine(GetCurrentPath(), configFileInfo.Name + ConfigDefine.ConfigFileSuffix);
                ConfigDetailWindow window = new ConfigDetailWindow(new ConfigDetailViewModel(path, _IsEditable));
                window.ShowDialog();
            }
        }

        private string GetCurrentPath()
        {
            // Combines left to right: root R with Paths [A, B] gives Combine(Combine(R, A), B),
            // and an empty Paths gives R.
            return Paths.Aggregate(_RootPath, Path.Combine);
        }

        private void GetItemList()
        {
            List<ConfigFileInfo> dataList = new List<ConfigFileInfo>();
            string path = GetCurrentPath();
            if (Directory.Exists(path))
            {
                DirectoryInfo root = new DirectoryInfo(path);
                foreach (DirectoryInfo item in root.GetDirectories())
                {
                    // Mfr is hidden only at the top level and only from non-manufacturer roles; a
                    // deeper folder with that name is still listed.
                    if (Paths.Count == 0 && item.Name == ConfigDefine.Config_Directory_Mfr && _Role != PasswordRole.Manufacturer)
                        continue;
                    dataList.Add(new ConfigFileInfo(item.Name, ConfigFileType.Folder));
                }
                // Folders come before files, and only files with the configuration suffix are
                // shown; a missing folder leaves the list empty.
                foreach (FileInfo file in root.GetFiles("*" + ConfigDefine.ConfigFileSuffix))
                {
                    dataList.Add(new ConfigFileInfo(Path.GetFileNameWithoutExtension(file.Name), ConfigFileType.File));
                }
            }

            ItemList = new ObservableCollection<ConfigFileInfo>(dataList);
        }
    }
}
