/*
 * Code-behind for a settings window that loads its markup, then assigns a new argument-free
 * DisplayViewModel to _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// DisplayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DisplayWindow : SettingWindow
    {
        #region # 构造函数

        public DisplayWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new DisplayViewModel();
        }

        #endregion 构造函数
    }
}
