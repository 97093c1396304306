/*
 * Settings window for multipoint electrical calibration of one module under one role, with the
 * logic held in ElectricalCalibrationMultipointViewModel. The code-behind handles two view-only
 * concerns: it suppresses touch boundary feedback, and it scrolls the calibration grid to its
 * start or end according to the selected row.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Controls;
using System.Windows.Input;
using IXVOTRA.Common.Enum;
using System.Windows.Media;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ElectricalCalibrationMultipointWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ElectricalCalibrationMultipointWindow : SettingWindow
    {
        public ElectricalCalibrationMultipointWindow(NngCalibrationRole role, ElectricalModuleInfo info) : base(false)
        {
            InitializeComponent();

            _ViewModel = new ElectricalCalibrationMultipointViewModel(role,info);
        }

        #region Window Event
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Without this, a touch pan that hits the scroll limit makes WPF shift the whole
            // window.
            e.Handled = true;
        }
        /// <summary>
        /// Works only when the grid's first visual child is a Decorator whose child is a
        /// ScrollViewer, as in the default DataGrid template. If any cast fails, nothing happens.
        /// </summary>
        private void calDataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            DataGrid datagrid = sender as DataGrid;
            if (datagrid != null)
            {
                Decorator decorator = VisualTreeHelper.GetChild(datagrid, 0) as Decorator;
                if (decorator != null)
                {
                    ScrollViewer scrollViewer = decorator.Child as ScrollViewer;
                    if (scrollViewer != null)
                    {
                        // Rows 0 to 2 scroll home and higher rows scroll to the end. For example,
                        // selecting index 3 jumps to the bottom. With no selection SelectedIndex
                        // is -1, so the grid scrolls home.
                        if (datagrid.SelectedIndex > 2)
                            scrollViewer.ScrollToEnd();
                        else
                            scrollViewer.ScrollToHome();
                    }
                }
            }
        }
        #endregion
    }
}
