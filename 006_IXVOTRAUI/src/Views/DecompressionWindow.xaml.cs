/*
 * Code-behind for a settings window that builds its XAML controls and passes the caller's selected
 * upgrade file item to a new DecompressionViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for DecompressionWindow.xaml
    /// </summary>
    public partial class DecompressionWindow : SettingWindow
    {
        public DecompressionWindow(SelectUpgradeFileListItem selectFile) : base(false)
        {
            InitializeComponent();
            _ViewModel = new DecompressionViewModel(selectFile);
        }
    }
}
