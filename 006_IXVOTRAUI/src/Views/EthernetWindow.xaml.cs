/*
 * Ethernet settings window for one adapter. The adapter name from the caller goes straight to the
 * view model.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for EthernetWindow.xaml
    /// </summary>
    public partial class EthernetWindow : SettingWindow
    {
        public EthernetWindow(string adapterName) : base(false)
        {
            InitializeComponent();
            _ViewModel = new EthernetViewModel(adapterName);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling the boundary feedback keeps a touch pan past the scroll limit from shifting
            // the window.
            e.Handled = true;
        }
    }
}
