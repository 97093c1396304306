/*
 * RS232 data bits window. The current value arrives as a string and is handed unchanged to the
 * view model.
 */
using Framework;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.Models;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for RS232DataBitsWindow.xaml
    /// </summary>
    public partial class RS232DataBitsWindow : SettingWindow
    {
        public RS232DataBitsWindow(string dataBits) : base(false)
        {
            InitializeComponent();
            _ViewModel = new RS232DataBitsViewModel(dataBits);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Stops touch pans that overshoot the scrollable list from moving the whole window.
            e.Handled = true;
        }
    }
}
