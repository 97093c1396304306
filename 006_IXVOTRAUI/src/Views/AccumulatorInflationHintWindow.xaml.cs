/*
 * Code-behind for a settings window that builds its XAML-defined controls and then gives each new
 * window its own AccumulatorInflationHintViewModel instance.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for AccumulatorInflationHintWindow.xaml
    /// </summary>
    public partial class AccumulatorInflationHintWindow : SettingWindow
    {
        public AccumulatorInflationHintWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new AccumulatorInflationHintViewModel();
        }
    }
}
