/*
 * Code-behind for a tool window that binds to a new IconPreviewViewModel and swallows scroll
 * boundary feedback from its ScrollViewer.
 */
using Configuration;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.ViewModels.Dialog;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient;
using Button = System.Windows.Controls.Button;

namespace IXVOTRA.UI.Views
{
    public partial class IconPreviewWindow : ToolWindow
    {
        public IconPreviewWindow()
        {
            InitializeComponent();
            _ViewModel = new IconPreviewViewModel();
        }

        /// <summary>
        /// Marking the event handled stops the whole window from shifting when touch panning
        /// reaches the scroll limit.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
