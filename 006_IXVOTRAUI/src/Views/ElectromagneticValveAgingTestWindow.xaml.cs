/*
 * Builds the electromagnetic valve aging test window. It loads its XAML layout and sets _ViewModel
 * to a new ElectromagneticValveAgingTestViewModel, and it handles touch panning at scroll edges.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ElectromagneticValveAgingTestWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ElectromagneticValveAgingTestWindow : SettingWindow
    {
        public ElectromagneticValveAgingTestWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new ElectromagneticValveAgingTestViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling the event suppresses WPF's boundary feedback, so the window does not jump
            // when a touch pan overruns the scroll limit.
            e.Handled = true;
        }
    }
}
