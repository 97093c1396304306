/*
 * Hosts the control settings dialog: it loads its XAML, attaches a new ControlSettingViewModel,
 * logs the window's rendered size once loaded, and swallows touch boundary feedback from its
 * ScrollViewer.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>控制设置窗口</summary>
    public partial class ControlSettingWindow : SettingWindow
    {
        /// <summary>构造函数</summary>
        public ControlSettingWindow() : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new ControlSettingViewModel();
        }

        private void ControlSettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // ActualWidth and ActualHeight read 0 until the first layout pass, so the size is
            // logged from Loaded under the UI category.
            IXVOTRA.DataCenter.ProgramLogHelper.Info($"ControlSettingWindow-Width:{ActualWidth}, Height:{ActualHeight}", "UI");
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }
    }
}
