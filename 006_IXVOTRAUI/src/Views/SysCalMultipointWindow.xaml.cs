/*
 * Settings window for multipoint system calibration. The constructor passes its module,
 * calibration points, role, internal pressure flag, height correction and single-calibration flag
 * straight to SysCalMultipointViewModel. The code-behind only suppresses touch boundary feedback
 * and scrolls the calibration grid to its top or bottom as the selected row changes.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Obdalio.Core;
using System.Windows.Input;
using System.Windows.Media;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// SysCalMultipointWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SysCalMultipointWindow : SettingWindow
    {
        public SysCalMultipointWindow(SysCalibrationModuleInfo Module, ObservableCollection<MultipointCalInfo> CalInfo, CalibrationRole role ,bool internalPs,HeightCorrection heightCorrection,bool isSingleCal = false) : base(false)
        {
            InitializeComponent();

             // The CalInfo collection is handed over as the same reference, so the view model and
             // the caller work on one collection.
             _ViewModel = new SysCalMultipointViewModel(Module, CalInfo,role, internalPs, heightCorrection, isSingleCal);
        }

        

        #region Window Event
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Suppressing the boundary feedback keeps the window from being dragged when a touch
            // pan goes past the grid's scroll limit.
            e.Handled = true;
        }
        /// <summary>
        /// Walks the DataGrid's template: first visual child as a Decorator, then its Child as a
        /// ScrollViewer. Any failed cast ends the handler without scrolling.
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
                        // Selecting row 3 or later scrolls to the end, while rows 0 to 2 or no
                        // selection (-1) scroll home.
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
