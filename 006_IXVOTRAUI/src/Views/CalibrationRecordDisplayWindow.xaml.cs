/*
 * Settings window for the calibration records of one record type under one role. The constructor
 * passes both values to a CalibrationRecordDisplayViewModel, and touch panning inside its scroll
 * area is stopped from moving the window.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// CalibrationRecordDisplayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationRecordDisplayWindow : SettingWindow
    {
        public CalibrationRecordDisplayWindow(CalibrationRecordType recodType,NngCalibrationRole Role) : base(false)
        {
            InitializeComponent();

            _ViewModel = new CalibrationRecordDisplayViewModel(recodType,Role);
        }
        #region Control Event

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the boundary feedback as handled stops WPF from shifting the whole window
            // when a touch pan runs past the end of the scroll area.
            e.Handled = true;
        }
        #endregion
    }
}
