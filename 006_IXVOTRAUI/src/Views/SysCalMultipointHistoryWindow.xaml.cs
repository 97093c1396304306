/*
 * Settings window for the multipoint system calibration history of one module under one role. Its
 * view model is built from the module, the role and a single-calibration flag, and touch panning
 * is kept from moving the window.
 */
using Framework;

using IXVOTRA.UI.ViewModels;
using System.Windows.Controls;
using Obdalio.Core;
using System.Windows.Input;




namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// SysCalMultipointHistoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SysCalMultipointHistoryWindow : SettingWindow
    {

        public SysCalMultipointHistoryWindow(SysCalibrationModuleInfo info,CalibrationRole role , bool isSingleCalibration =false) : base(false)
        {
            InitializeComponent();
           // When callers omit isSingleCalibration it is false, and that value reaches the view
           // model.
           _ViewModel = new SysCalMultipointHistoryViewModel(info,role, isSingleCalibration);
        }


        #region Control Event

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling the event stops WPF from shifting the window when a touch pan reaches a
            // scroll boundary.
            e.Handled = true;
        }
        #endregion
    }
}
