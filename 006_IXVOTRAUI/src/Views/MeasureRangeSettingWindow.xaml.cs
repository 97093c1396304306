/*
 * Code-behind for a setting window whose view model is built from the NngControlPMRange passed to
 * the constructor; it also marks the scroll viewer's touch boundary feedback as handled, so the
 * window does not shift when a scroll reaches its end.
 */
using IXVOTRA.NngComm.BusinessModel;
using System.Windows.Controls;
using System.Windows.Input;
using Framework;


namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// MeasureRangeSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MeasureRangeSettingWindow : SettingWindow
    {
        public MeasureRangeSettingWindow(NngControlPMRange range)
            : base(false)
        {
            InitializeComponent();

            _ViewModel = new ViewModels.MeasureRangeSettingViewModel(range);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
