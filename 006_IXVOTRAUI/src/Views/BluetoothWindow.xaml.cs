/*
 * Bluetooth settings window that builds its view model on construction and stops a touch pan that
 * reaches a scroll boundary from moving the whole window.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for BluetoothWindow.xaml
    /// </summary>
    public partial class BluetoothWindow : SettingWindow
    {
        public BluetoothWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new BluetoothViewModel();
        }
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback handled suppresses WPF's window bounce at the scroll limit.
            e.Handled = true;
        }
    }
}
