/*
 * Code-behind for a settings window that builds its XAML-defined controls and then gives each new
 * window its own AccumulatorInflationViewModel instance.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for AccumulatorInflationWindow.xaml
    /// </summary>
    public partial class AccumulatorInflationWindow : SettingWindow
    {
        public AccumulatorInflationWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new AccumulatorInflationViewModel();
        }       
    }
}
