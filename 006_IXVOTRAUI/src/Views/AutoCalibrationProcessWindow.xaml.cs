/*
 * Code-behind for the automatic calibration process window: it builds a process view model from
 * the calibration model and, when the data grid's selection changes, jumps the grid's inner scroll
 * viewer to one end.
 */
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 自动校准过程界面
    /// </summary>
    public partial class AutoCalibrationProcessWindow : Framework.SettingWindow
    {
        public AutoCalibrationProcessWindow(AutoCalibrationModel model)
            : base(false)
        {
            InitializeComponent();
            this._ViewModel = new AutoCalibrationProcessViewModel(model);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void calDataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                // The grid template's first visual child is expected to be a Decorator wrapping
                // the ScrollViewer; each null check quietly skips scrolling if the template is
                // shaped differently.
                Decorator? decorator = VisualTreeHelper.GetChild(dataGrid, 0) as Decorator;
                if (decorator != null)
                {
					ScrollViewer? scrollViewer = decorator.Child as ScrollViewer;
				    if (scrollViewer != null)
                    {
                        // Selecting row index 3 or later scrolls to the bottom, while indexes 0 to
                        // 2 or no selection (-1) scroll back to the top.
                        if (dataGrid.SelectedIndex > 2)
                            scrollViewer.ScrollToEnd();
                        else
                            scrollViewer.ScrollToHome();
                    }
                }
            }
        }
    }
}
