/*
 * Code-behind for a settings window that builds its XAML-defined controls and then gives each new
 * window its own SelectUpgradeFileViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for SelectUpgradeFileWindow.xaml
    /// </summary>
    public partial class SelectUpgradeFileWindow : SettingWindow
    {
        public SelectUpgradeFileWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new SelectUpgradeFileViewModel();
        }
    }
}
