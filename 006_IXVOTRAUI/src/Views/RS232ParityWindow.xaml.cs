/*
 * RS232 parity window. The current parity arrives as a string and goes unchanged to the view
 * model.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for RS232ParityWindow.xaml
    /// </summary>
    public partial class RS232ParityWindow : SettingWindow
    {
        public RS232ParityWindow(string parity) : base(false)
        {
            InitializeComponent();
            _ViewModel = new RS232ParityViewModel(parity);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Stops touch pans that overshoot the scrollable list from moving the whole window.
            e.Handled = true;
        }
    }
}
