/*
 * Code-behind for a settings window that builds its XAML-defined controls and then gives each new
 * window its own AssemblyManualTestViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for AssemblyManualTestWindow.xaml
    /// </summary>
    public partial class AssemblyManualTestWindow : SettingWindow
    {
        public AssemblyManualTestWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new AssemblyManualTestViewModel();
        }
    }
}
