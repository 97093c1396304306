/*
 * Code-behind for a settings window that builds its XAML controls and hands both the caller's
 * process item and calibration role, unchanged, to a new MaintenancePressureReliefRemoteViewModel.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for MaintenancePressureReliefRemoteWindow.xaml
    /// </summary>
    public partial class MaintenancePressureReliefRemoteWindow : SettingWindow
    {
        public MaintenancePressureReliefRemoteWindow(ProcessItem processItem,NngCalibrationRole role) : base(false)
        {
            InitializeComponent();
            _ViewModel = new MaintenancePressureReliefRemoteViewModel(processItem, role);
        }
    }
}
