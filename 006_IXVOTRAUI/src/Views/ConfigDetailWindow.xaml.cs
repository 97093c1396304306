/*
 * Code-behind for a settings window that shows a ConfigDetailViewModel supplied by the caller
 * rather than creating one, so the caller holds the same instance.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for ConfigDetailWindow.xaml
    /// </summary>
    public partial class ConfigDetailWindow : SettingWindow
    {
        public ConfigDetailWindow(ConfigDetailViewModel viewModel):base(false)
        {
            InitializeComponent();
            _ViewModel = viewModel;
        }

        /// <summary>
        /// Handling the feedback keeps the window from moving when touch panning hits the scroll
        /// limit.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
