/*
 * Builds the important-warning dialog's XAML, attaches a SystemImportentWarningDialogViewModel and
 * suppresses touch-scroll boundary feedback from its ScrollViewer.
 */
using IXVOTRA.Common.Enum;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Framework
{
    /// <summary>
    /// SystemImportentWarningDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SystemImportentWarningDialog : RangeWindowBase
    {
        public SystemImportentWarningDialog()
        {
            InitializeComponent();
            _ViewModel = new SystemImportentWarningDialogViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from shifting the whole window when a touch pan
            // reaches the end of the scroll range.
            e.Handled = true;
        }
    }
}
