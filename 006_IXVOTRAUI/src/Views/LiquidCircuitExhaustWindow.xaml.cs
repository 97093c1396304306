/*
 * Code-behind for a settings window that builds its XAML controls and creates its own
 * LiquidCircuitExhaustViewModel. It also absorbs touch boundary feedback from a scroll viewer.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for LiquidCircuitExhaustWindow.xaml
    /// </summary>
    public partial class LiquidCircuitExhaustWindow : SettingWindow
    {
        public LiquidCircuitExhaustWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new LiquidCircuitExhaustViewModel();
        }

        /// <summary>
        /// Marking the event handled stops WPF from shifting the whole window when a touch pan
        /// reaches the end of the scroll range.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
