/*
 * Code-behind for a settings window that builds its XAML-defined controls and then gives each new
 * window its own AuxiliaryAspirationViewModel instance.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for AuxiliaryAspirationWindow.xaml
    /// </summary>
    public partial class AuxiliaryAspirationWindow : SettingWindow
    {
        public AuxiliaryAspirationWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new AuxiliaryAspirationViewModel();
        }       
    }
}
