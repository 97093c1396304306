/*
 * Code-behind for a settings window that builds its XAML-defined controls and then gives each new
 * window its own FirmWareUpgradeViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for FirmWareUpgradeWindow.xaml
    /// </summary>
    public partial class FirmWareUpgradeWindow : SettingWindow
    {
        public FirmWareUpgradeWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new FirmWareUpgradeViewModel();
        }
    }
}
