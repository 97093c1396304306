/*
 * Setting window for the instruction log that creates a parameterless log view model and swallows
 * touch boundary feedback so panning the log does not move the window.
 */
using Framework;
using IXVOTRA.UI.Views;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    public partial class InstructLogWindow : SettingWindow
    {
        public InstructLogWindow()
            : base(false)
        {
            InitializeComponent();
            this._ViewModel = new ViewModels.InstructLogViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
