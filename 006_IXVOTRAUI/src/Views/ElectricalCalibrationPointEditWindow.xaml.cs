/*
 * Settings window for editing electrical calibration points of one module under one role. Both
 * values go to ElectricalCalibrationPointEditViewModel, and touch panning is stopped from moving
 * the window.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ElectricalCalibrationPointEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ElectricalCalibrationPointEditWindow : SettingWindow
    {
        public ElectricalCalibrationPointEditWindow(NngCalibrationRole role, ElectricalModuleInfo info) : base(false)
        {
            InitializeComponent();
            _ViewModel = new ElectricalCalibrationPointEditViewModel(role,info);
        }
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Suppresses WPF's boundary feedback so the window stays in place when a touch pan
            // reaches the edge of the scroll area.
            e.Handled = true;
        }
    }
}
