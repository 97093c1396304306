/*
 * Code-behind for a settings window that loads its markup, then assigns a new argument-free
 * RemoteAssistanceViewModel to _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// RemoteAssistanceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RemoteAssistanceWindow : SettingWindow
    {
        #region # 构造函数

        public RemoteAssistanceWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new RemoteAssistanceViewModel();
        }

        #endregion 构造函数
    }
}
