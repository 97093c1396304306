/*
 * Code-behind for a settings window that loads its markup, then assigns a new argument-free
 * RemoteDesktopSharingViewModel to _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// RemoteDesktopSharingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RemoteDesktopSharingWindow : SettingWindow
    {
        #region # 构造函数

        public RemoteDesktopSharingWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new RemoteDesktopSharingViewModel();
        }

        #endregion 构造函数
    }
}
