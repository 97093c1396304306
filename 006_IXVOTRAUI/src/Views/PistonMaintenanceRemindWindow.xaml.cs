/*
 * Setting window for the piston maintenance reminder that creates its view model without arguments
 * and keeps touch panning at the scroll limit from moving the window.
 */
using System.Windows;
using System.Windows.Input;
using Framework;
using IXVOTRA.UI.Views;

namespace IXVOTRA.UI.Views
{
    public partial class PistonMaintenanceRemindWindow : SettingWindow
    {
        public PistonMaintenanceRemindWindow()
            : base(false)
        {
            InitializeComponent();

            this._ViewModel = new ViewModels.PistonMaintenanceRemindViewModel();
        }
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
