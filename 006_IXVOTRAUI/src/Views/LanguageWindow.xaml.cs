/*
 * Code-behind for a settings window that loads its markup, assigns a new LanguageViewModel to
 * _ViewModel, and suppresses touch-scroll boundary feedback.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// LanguageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LanguageWindow : SettingWindow
    {
        #region # 构造函数

        public LanguageWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new LanguageViewModel();
        }

        #endregion 构造函数

        #region # 屏蔽滚动边界反馈

        /// <summary>
        /// Handling the event keeps WPF from shifting the window when a touch pan overruns the
        /// scrollable content.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(Object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        #endregion # 屏蔽滚动边界反馈
    }
}
