/*
 * Setting window for running data that creates its view model with no arguments and handles touch
 * boundary feedback from its scroll viewer.
 */
using Framework;
using IXVOTRA.UI.Views;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    public partial class RunningDataInfoWindow : SettingWindow
    {
        public RunningDataInfoWindow()
            : base(false)
        {
            InitializeComponent();
            this._ViewModel = new ViewModels.RunningDataInfoViewModel();
        }

        /// <summary>
        /// 解决滑动图表控件区域界面随之滚动的问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Setting Handled suppresses the default feedback that would shift the whole window at
            // the pan limit.
            e.Handled = true;
        }
    }
}
