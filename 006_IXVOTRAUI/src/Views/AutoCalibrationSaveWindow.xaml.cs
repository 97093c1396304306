/*
 * Setting window that shows auto-calibration save points for a role, building its view model from
 * the given collection and role, and consumes touch boundary feedback and grid scroll events.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using IXVOTRA.UI.Views;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Obdalio.Core;

namespace IXVOTRA.UI.Views
{
    public partial class AutoCalibrationSaveWindow : SettingWindow
    {
        public AutoCalibrationSaveWindow(ObservableCollection<AutoCalibrationSavePoints> info, CalibrationRole role)
            : base(false)
        {
            InitializeComponent();
            this._ViewModel = new AutoCalibrationSaveViewModel(info, role);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// 滚动条滑动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
            // Marking the scroll event handled stops it from bubbling on to ancestor elements of
            // the grid.
            e.Handled = true;
        }
    }
}
