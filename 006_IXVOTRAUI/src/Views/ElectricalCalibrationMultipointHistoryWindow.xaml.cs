/*
 * Settings window for the multipoint electrical calibration history of one module under one role.
 * Both values go to its view model, and touch panning is kept from dragging the window at scroll
 * limits.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Controls;
using IXVOTRA.Common.Enum;
using System.Windows.Input;



namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ElectricalCalibrationMultipointHistoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ElectricalCalibrationMultipointHistoryWindow : SettingWindow
    {
        public ElectricalCalibrationMultipointHistoryWindow(NngCalibrationRole role, ElectricalModuleInfo info) : base(false)
        {
            InitializeComponent();
            _ViewModel = new ElectricalCalibrationMultipointHistoryViewModel(role,info);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling the event suppresses WPF's default boundary feedback, so the window does
            // not shift when a touch pan reaches the end of the scroll area.
            e.Handled = true;
        }
    }
}
