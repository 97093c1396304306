/*
 * Setting window code-behind that creates its view model from the passed height correction and
 * suppresses touch boundary feedback.
 */
using System.Windows;
using System.Windows.Input;
using Framework;
using IXVOTRA.UI.Views;

namespace IXVOTRA.UI.Views
{
    public partial class ACHeadHeightSettingWindow : SettingWindow
    {

        public ACHeadHeightSettingWindow(HeightCorrection heightCorrection)
            : base(false)
        {
            InitializeComponent();
            this._ViewModel = new ViewModels.ACHeadHeightSettingViewModel(heightCorrection);
        }
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking it handled keeps the window from bouncing when a touch pan overruns the
            // scroll edge.
            e.Handled = true;
        }
    }
}
