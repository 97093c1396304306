/*
 * Setting window built for a given calibration role, which it passes to its maintenance view
 * model; touch boundary feedback from its scroll viewer is consumed.
 */
using System.Windows;
using System.Windows.Input;
using Framework;
using IXVOTRA.UI.Views;
using IXVOTRA.Common.Enum;
namespace IXVOTRA.UI.Views
{
    public partial class MaintenanceMoreWindow : SettingWindow
    {
        public MaintenanceMoreWindow(NngCalibrationRole role)
            : base(false)
        {
            InitializeComponent();

            this._ViewModel = new ViewModels.MaintenanceMoreViewModel(role);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
