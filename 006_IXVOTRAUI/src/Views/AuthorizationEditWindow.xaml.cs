/*
 * Code-behind for a settings window that loads its markup, then assigns a new argument-free
 * AuthorizationEditViewModel to _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// AuthorizationEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorizationEditWindow : SettingWindow
    {
        #region # 构造函数

        public AuthorizationEditWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new AuthorizationEditViewModel();
        }

        #endregion 构造函数
    }
}
