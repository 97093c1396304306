/*
 * Communication protocol settings window that loads its markup and attaches a newly created view
 * model, with no other logic of its own.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for CommunicationProtocolWindow.xaml
    /// </summary>
    public partial class CommunicationProtocolWindow : SettingWindow
    {
        public CommunicationProtocolWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new CommunicationProtocolViewModel();
        }
    }
}
