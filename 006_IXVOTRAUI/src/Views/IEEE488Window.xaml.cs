/*
 * IEEE488 settings window that attaches its view model and swallows the scroll-boundary feedback
 * from touch panning.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for IEEE488Window.xaml
    /// </summary>
    public partial class IEEE488Window : SettingWindow
    {
        public IEEE488Window() : base(false)
        {
            InitializeComponent();
            _ViewModel = new IEEE488ViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Without this, WPF nudges the whole window when a pan overshoots the end of the
            // ScrollViewer.
            e.Handled = true;
        }
    }
}
