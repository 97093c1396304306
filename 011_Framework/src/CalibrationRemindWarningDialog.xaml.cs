/*
 * Shows a list of calibration reminder entries and closes with DialogResult true from either of
 * its two buttons. The window sets itself as its own DataContext, so the XAML reads
 * RemindWarningInfos from the dialog. Only the remind button also runs RemindButtonClickedAction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Framework
{
    /// <summary>
    /// CalibrationRemindWarningDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationRemindWarningDialog : RangeWindowBase
    {
        /// <summary>
        /// Neither this property nor the List raises change notifications, so fill it before the
        /// dialog is shown.
        /// </summary>
        public List<RemindWarningInfo> RemindWarningInfos { get; set; } = new List<RemindWarningInfo>();
        public Action RemindButtonClickedAction { get; set; } = null;
        public CalibrationRemindWarningDialog()
        {
            InitializeComponent();

            this.DataContext = this;
        }
        private void CloseWindow(bool isRemind = false)
        {
            this.DialogResult = true;
            WindowClosed(this, null);
            // The action runs after DialogResult and WindowClosed. Both buttons give DialogResult
            // true, so callers can tell a remind click apart only through this action.
            if (isRemind)
            {
                RemindButtonClickedAction?.Invoke();
            }

        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void btnRemind_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(true);
        }
        public class RemindWarningInfo
        {
            public string Icon { get; set; } = string.Empty;
            public string SN { get; set; } = string.Empty;
            public List<string> RangeList { get; set; } = new List<string>();
            public string CalibrationDate { get; set; } = string.Empty;
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;//禁用边界回弹效果
        }
    }
}
