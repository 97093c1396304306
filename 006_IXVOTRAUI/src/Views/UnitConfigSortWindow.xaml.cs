/*
 * Code-behind for a settings window that passes the caller's unit list to a new
 * UnitConfigSortViewModel. Its up and down click handlers scroll svUnitList by a fixed step of
 * 101.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for UnitConfigSortWindow.xaml
    /// </summary>
    public partial class UnitConfigSortWindow:SettingWindow
    {
        public UnitConfigSortWindow(List<UnitDataInfo> units) : base(false)
        {
            InitializeComponent();
            _ViewModel = new UnitConfigSortViewModel(units);
        }

        /// <summary>
        /// Handling the feedback keeps touch panning past the list's end from moving the window.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void btnMoveUp_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls up 101 units from the current offset; for example, an offset of 250 becomes
            // 149.
            svUnitList.ScrollToVerticalOffset(svUnitList.VerticalOffset - 101);
        }

        private void btnMoveDown_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls down by the same 101-unit step, so an offset of 149 returns to 250.
            svUnitList.ScrollToVerticalOffset(svUnitList.VerticalOffset + 101);
        }
    }
}
