/*
 * Code-behind for a settings window that builds its XAML-defined controls and then gives each new
 * window its own AccumulatorMaintenanceViewModel instance.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for AccumulatorMaintenanceWindow.xaml
    /// </summary>
    public partial class AccumulatorMaintenanceWindow : SettingWindow
    {
        public AccumulatorMaintenanceWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new AccumulatorMaintenanceViewModel();
        }
    }
}
