/*
 * RS232 baud rate window. The current rate arrives as a string and is handed unchanged to the view
 * model.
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
    /// Interaction logic for RS232BaudRateWindow.xaml
    /// </summary>
    public partial class RS232BaudRateWindow : SettingWindow
    {
        public RS232BaudRateWindow(string baudRate) : base(false)
        {
            InitializeComponent();
            _ViewModel = new RS232BaudRateViewModel(baudRate);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Stops touch pans that overshoot the scrollable list from moving the whole window.
            e.Handled = true;
        }
    }
}
