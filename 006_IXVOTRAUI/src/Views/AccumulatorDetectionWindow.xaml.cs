/*
 * Code-behind for a settings window that builds its XAML-defined controls and then gives each new
 * window its own AccumulatorDetectionViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for AccumulatorDetectionWindow.xaml
    /// </summary>
    public partial class AccumulatorDetectionWindow : SettingWindow
    {
        public AccumulatorDetectionWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new AccumulatorDetectionViewModel();
        }
    }
}
