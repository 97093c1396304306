/*
 * Builds the real-time status window. It loads its XAML layout and sets _ViewModel to a new
 * ControlRealTimeStatusViewModel, and it handles touch panning at the edges of a scroll viewer.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ControlRealTimeStatusWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ControlRealTimeStatusWindow : SettingWindow
    {
        public ControlRealTimeStatusWindow() : base(isNeedBackGround: false)
        {
            InitializeComponent();
            _ViewModel = new ControlRealTimeStatusViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF's default feedback, which shifts the whole
            // window when a touch pan reaches the end of the scroll range.
            e.Handled = true;
        }
    }
}
