/*
 * Code-behind for a settings window that builds its XAML controls and creates its own
 * UnitCollectionConfigViewModel. It also absorbs touch boundary feedback from the svAddUnit scroll
 * viewer.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for UnitCollectionConfigWindow.xaml
    /// </summary>
    public partial class UnitCollectionConfigWindow : SettingWindow
    {
        public UnitCollectionConfigWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new UnitCollectionConfigViewModel();
        }

        /// <summary>
        /// Marking the event handled stops WPF from shifting the whole window when a touch pan
        /// reaches the end of svAddUnit.
        /// </summary>
        private void svAddUnit_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
