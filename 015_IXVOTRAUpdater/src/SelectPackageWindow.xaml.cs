/*
 * Window for the package picker. It attaches the given view model and, when a main window is
 * passed, makes that window its owner.
 */
using Framework;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVOTRA.Updater
{
    /// <summary>
    /// SelectPackageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPackageWindow : RangeWindowBase
    {
        public SelectPackageWindow(SelectPackageViewModel viewModel, Window mainWindow)
        {
            InitializeComponent();
            base._ViewModel = viewModel;            
            if (mainWindow != null)
            {
                this.Owner = mainWindow;
            }
        }

        /// <summary>
        /// 滑动回弹时停止事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops touch overscroll in the list from moving the whole
            // window.
            e.Handled = true;
        }
    }
}
