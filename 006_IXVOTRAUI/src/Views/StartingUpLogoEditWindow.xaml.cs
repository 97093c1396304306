/*
 * Code-behind for a settings window that loads its markup, assigns a new
 * StartingUpLogoEditViewModel to _ViewModel, and suppresses touch-scroll boundary feedback.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// StartingUpLogoEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StartingUpLogoEditWindow : SettingWindow
    {
        #region # 构造函数

        public StartingUpLogoEditWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new StartingUpLogoEditViewModel();
        }

        #endregion 构造函数

        #region # 屏蔽滚动边界反馈

        /// <summary>
        /// Handling the event keeps WPF from moving the window when a touch pan scrolls past the
        /// content's end.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(Object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        #endregion # 屏蔽滚动边界反馈
    }
}
