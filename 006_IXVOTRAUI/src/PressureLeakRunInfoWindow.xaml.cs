/*
 * Shows the run-information view model supplied by the caller, and stops touch over-scroll at its
 * scroll viewer from reaching the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Configuration;
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI
{
    /// <summary>
    /// PressureLeakRunInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PressureLeakRunInfoWindow : SettingWindow
    {
        public PressureLeakRunInfoWindow(PressureLeakRunInfoViewModel viewModel) : base(false)
        {
            InitializeComponent();
            this._ViewModel = viewModel;
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the boundary feedback as handled keeps WPF from shifting the whole window
            // when a touch scroll reaches the end of the content.
            e.Handled = true;
        }
    }
}
