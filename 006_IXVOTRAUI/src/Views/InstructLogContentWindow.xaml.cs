/*
 * Code-behind for a settings window that shows one instruction-log file, handing its name to
 * InstructLogContentViewModel.
 */
using System.Windows.Controls;
using IXVOTRA.UI.ViewModels;
using Framework;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    public partial class InstructLogContentWindow : SettingWindow
    {
        public InstructLogContentWindow(string fileName) : base(false)
        {
            InitializeComponent();

            _ViewModel = new InstructLogContentViewModel(fileName);
        }

        /// <summary>
        /// Handling this stops the window from moving when touch scrolling hits the end.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
