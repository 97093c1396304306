/*
 * Code-behind for a setting window that attaches a new FilteringSettingViewModel and marks the
 * scroll viewer's touch boundary feedback as handled, so the window does not shift when a scroll
 * reaches its end.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Framework;


namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// FilteringSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FilteringSettingWindow : SettingWindow
    {
        public FilteringSettingWindow()
            : base(false)
        {
            InitializeComponent();

            _ViewModel = new ViewModels.FilteringSettingViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
