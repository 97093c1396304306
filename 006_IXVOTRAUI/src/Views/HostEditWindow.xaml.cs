/*
 * Code-behind for a settings window that loads its markup, then assigns a new argument-free
 * HostEditViewModel to _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// HostEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HostEditWindow : SettingWindow
    {
        #region # 构造函数

        public HostEditWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new HostEditViewModel();
        }

        #endregion 构造函数
    }
}
