/*
 * Code-behind for a settings window that builds its XAML-defined controls and then gives each new
 * window its own MaintenancePressureReliefViewModel instance.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for MaintenancePressureReliefWindow.xaml
    /// </summary>
    public partial class MaintenancePressureReliefWindow : SettingWindow
    {
        public MaintenancePressureReliefWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new MaintenancePressureReliefViewModel();
        }
    }
}
