using CommunityToolkit.Mvvm.ComponentModel;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 备份配置列表中的一项
    /// </summary>
    public class BackupConfigInfo : ObservableObject
    {
        public BackupConfigInfo(string name)
        {
            Name = name;
        }

        /// <summary>
        /// 备份名称（不带 .IXVOTRAConfig 后缀）
        /// </summary>
        public string Name { get; }

        private bool _IsChecked;
        /// <summary>
        /// Notifies through SetProperty, which raises PropertyChanged only when the value actually
        /// changes.
        /// </summary>
        public bool IsChecked
        {
            get => _IsChecked;
            set => SetProperty(ref _IsChecked, value);
        }
    }
}
