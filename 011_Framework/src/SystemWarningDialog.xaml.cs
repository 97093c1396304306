/*
 * Builds the warning dialog's XAML, attaches a SystemWarningDialogViewModel and suppresses
 * touch-scroll boundary feedback from its ScrollViewer.
 */
using IXVOTRA.Common.Enum;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Framework
{
    /// <summary>
    /// SystemWarningDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SystemWarningDialog : RangeWindowBase
    {
        public SystemWarningDialog()
        {
            InitializeComponent();
            _ViewModel = new SystemWarningDialogViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from shifting the whole window when a touch pan
            // reaches the end of the scroll range.
            e.Handled = true;
        }
    }
}
