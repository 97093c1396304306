/*
 * Code-behind for a settings window that loads its markup, assigns a new MeasureStabilityViewModel
 * to _ViewModel, and suppresses touch-scroll boundary feedback.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// MeasureStabilityWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MeasureStabilityWindow : SettingWindow
    {
        #region # 构造函数

        public MeasureStabilityWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new MeasureStabilityViewModel();
        }

        #endregion 构造函数

        #region # 屏蔽滚动边界反馈

        /// <summary>
        /// Handling this event prevents WPF's default feedback, which would otherwise shift the
        /// whole window when a touch pan reaches the scroll limit.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(Object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        #endregion # 屏蔽滚动边界反馈
    }
}
