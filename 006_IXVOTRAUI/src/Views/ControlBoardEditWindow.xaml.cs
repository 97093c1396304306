/*
 * Code-behind for a settings window that loads its markup, then assigns a new argument-free
 * ControlBoardEditViewModel to _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ControlBoardEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ControlBoardEditWindow : SettingWindow
    {
        #region # 构造函数

        public ControlBoardEditWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new ControlBoardEditViewModel();
        }

        #endregion 构造函数
    }
}
