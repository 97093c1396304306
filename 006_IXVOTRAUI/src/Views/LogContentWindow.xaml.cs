/*
 * Builds a tool window for one log entry. It forwards the name and type strings to a new
 * LogContentViewModel and handles touch panning at the scroll edges.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// LogContentWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LogContentWindow : ToolWindow
    {
        public LogContentWindow(string name, string type)
        {
            InitializeComponent();
            _ViewModel = new LogContentViewModel(name, type);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Setting Handled stops WPF from shifting the window when touch scrolling reaches
            // either end of the log content.
            e.Handled = true;
        }
    }
}
