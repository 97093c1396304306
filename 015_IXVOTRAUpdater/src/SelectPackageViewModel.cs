/*
 * Backs the package picker for one update entry. It lists the entry's candidate packages after a
 * leading "nothing" choice, preselects the one matching the updater's current file, and keeps the
 * selection to a single item. A click records the item's path in SelectedPackagePath, or an empty
 * string for the "nothing" choice, and asks the window to close.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace IXVOTRA.Updater
{
    /// <summary>
    /// 选择包页面的ViewModel
    /// </summary>
    public class SelectPackageViewModel : WindowViewModelMainBase
    {
        private ObservableCollection<PackageInfo> _PackageInfos;

        /// <summary>
        /// PackageInfo集合
        /// </summary>
        public ObservableCollection<PackageInfo> PackageInfos
        {
            get { return _PackageInfos; }
            set { SetProperty(ref _PackageInfos, value); }
        }

        private string _Title;

        /// <summary>
        /// 页面标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }
        /// <summary>
        /// 选择的包路径
        /// </summary>
        public string SelectedPackagePath { get; private set; } = string.Empty;
        /// <summary>
        /// 某一项的命令
        /// </summary>
        public ICommand ItemClickCommand { get; private set; }
        public SelectPackageViewModel(UpdateItem updateItem)
        {
            this.Title = updateItem.Name;
            // Each version info becomes an unchecked item holding its path and version text.
            PackageInfos = new ObservableCollection<PackageInfo>(updateItem.VersionInfos.Select(t =>
            {
                return new PackageInfo(t.Path, t.GetVersionStr(), false);
            }));

            // The "nothing" item goes in at index 0 and is flagged as the none choice, which makes
            // index 0 the fallback selection below.
            PackageInfos.Insert(0, new PackageInfo(LanguageHelper.LanguageResource["LAN_Nothing"], string.Empty, true));

            if (string.IsNullOrEmpty(updateItem.Updater.UpgradeFilePath))
            {
                PackageInfos[0].IsChecked = true;
                SelectedPackagePath = string.Empty;
            }
            else
            {
                // A previously chosen path that is no longer among the candidates falls back to
                // the "nothing" choice and an empty path.
                var info = PackageInfos.FirstOrDefault(t => t.PackagePath == updateItem.Updater.UpgradeFilePath);
                if (info != null)
                {
                    info.IsChecked = true;
                    this.SelectedPackagePath = info.PackagePath;
                }
                else
                {
                    PackageInfos[0].IsChecked = true;
                    SelectedPackagePath = string.Empty;
                }
            }

            ItemClickCommand = new RelayCommand<PackageInfo>(this.ItemClick); 
        }

        /// <summary>
        /// 当某一项被点击时发生
        /// </summary>
        /// <param name="packageInfo">信息</param>
        void ItemClick(PackageInfo packageInfo)
        {
            // Clicking the item that is already checked changes nothing, but the window is still
            // closed.
            if (packageInfo.IsChecked == false)
            {
                foreach(var item in PackageInfos)
                {
                    item.IsChecked = false;
                }
                packageInfo.IsChecked = true;

                if (packageInfo.IsNone)
                {
                    SelectedPackagePath = string.Empty;
                }
                else
                {
                    SelectedPackagePath = packageInfo.PackagePath;
                }
            }

            // The close request passes true for any click, so the outcome is carried by
            // SelectedPackagePath rather than by this result.
            RaiseCloseRequest(true);
        }
    }
}
