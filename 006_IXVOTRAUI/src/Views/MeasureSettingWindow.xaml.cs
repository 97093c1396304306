/*
 * Code-behind for a settings window that loads its markup, passes an optional identifier to a new
 * MeasureSettingViewModel, and suppresses touch-scroll boundary feedback.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// MeasureSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MeasureSettingWindow : SettingWindow
    {
        #region # 构造函数

        /// <summary>
        /// Callers may omit rangId; the view model then receives an empty string, and any other
        /// value is passed through unchanged.
        /// </summary>
        public MeasureSettingWindow(String rangId = "") : base(false)
        {
            InitializeComponent();
            _ViewModel = new MeasureSettingViewModel(rangId);
        }

        #endregion 构造函数

        #region # 屏蔽滚动边界反馈

        /// <summary>
        /// Setting Handled stops the window from moving when a touch pan scrolls past the content's
        /// edge.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(Object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        #endregion # 屏蔽滚动边界反馈
    }
}
