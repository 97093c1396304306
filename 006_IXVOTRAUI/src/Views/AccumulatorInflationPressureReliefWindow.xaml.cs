/*
 * Code-behind for a settings window that builds its XAML-defined controls and then stores a newly
 * created AccumulatorInflationPressureReliefViewModel in the inherited _ViewModel field.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for AccumulatorInflationPressureReliefWindow.xaml
    /// </summary>
    public partial class AccumulatorInflationPressureReliefWindow : SettingWindow
    {
        public AccumulatorInflationPressureReliefWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new AccumulatorInflationPressureReliefViewModel();
        }
    }
}
