/*
 * Code-behind for a settings window that builds its XAML-defined controls and then stores a newly
 * created AccumulatorInflationDoorDisableViewModel in the inherited _ViewModel field.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for AccumulatorInflationDoorDisableWindow.xaml
    /// </summary>
    public partial class AccumulatorInflationDoorDisableWindow : SettingWindow
    {
        public AccumulatorInflationDoorDisableWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new AccumulatorInflationDoorDisableViewModel();
        }
    }
}
