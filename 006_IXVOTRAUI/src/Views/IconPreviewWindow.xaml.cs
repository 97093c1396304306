using Configuration;
using Configuration.Model;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.ViewModels;
using IXVOTRA.UI.Views.Settings;
using IXVOTRA.UI.Views.Settings.SystemService.Maintenance;
using IXVOTRA.UI.Views.Settings.SystemService.Maintenance.More;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;
using Configuration.Enums;
using Configuration.Model.Logic;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.ViewModels.Settings.SystemService.Maintenance.MoreViewModels;
using IXVOTRA.UI.Views.QueryWindows;
using IXVOTRA.UI.Converts;
using IXVOTRA.UI.Resources;
using IXVOTRA.UI.ViewModels.Dialog;
using static IXVOTRA.Common.Export.DeviceParam.DevicseParam;
using IXVOTRA.UI.Views.Dialog;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using IXVOTRA.UI.ViewModels.Settings.SystemService.Credentials;
using IXVOTRA.NngComm.BusinessModel.Instruct;
using IXVOTRA.UI.ViewModels.Settings.SystemService;
using IXVOTRA.UI.Resources.Authority;
using IXVOTRA.NngComm.BusinessModel.ATM;
using IXVOTRA.UI.ViewModels.Settings.SystemService.ATM;
using IXVOTRA.UI.ViewModels.Settings.SystemService.Product;
using IXVOTRA.Common.Enum;
using IXVOTRA.Common.Export.DeviceParam;
using IXVOTRA.NngClient;
using IXVOTRA.UI.ViewModels.Settings.SystemService.Application;
using IXVOTRA.UI.ViewModels.Settings.SystemService.Source;
using Button = System.Windows.Controls.Button;

namespace IXVOTRA.UI.Views
{
    public partial class IconPreviewWindow : ToolWindow
    {
        /// <summary>
        /// The view model is assigned after InitializeComponent, so bindings that resolve during
        /// component initialisation see no view model yet.
        /// </summary>
        public IconPreviewWindow()
        {
            InitializeComponent();
            _ViewModel = new IconPreviewViewModel();
        }

        /// <summary>
        /// Marking boundary feedback handled stops the whole window from shifting when a touch pan
        /// reaches the end of the scroll area.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
