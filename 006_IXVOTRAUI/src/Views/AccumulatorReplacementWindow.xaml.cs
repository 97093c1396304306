/*
 * Code-behind for a settings window that builds its XAML-defined controls and then gives each new
 * window its own AccumulatorReplacementViewModel instance.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for AccumulatorReplacementWindow.xaml
    /// </summary>
    public partial class AccumulatorReplacementWindow : SettingWindow
    {
        public AccumulatorReplacementWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new AccumulatorReplacementViewModel();
        }
    }
}
