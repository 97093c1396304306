/*
 * Hosts the WiFi network list dialog, loading its XAML and then attaching a new WifiListViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>WiFi网络设置 设置窗口</summary>
    public partial class WifiListWindow : SettingWindow
    {
        /// <summary>构造函数</summary>
        public WifiListWindow() : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new WifiListViewModel();
        }
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // With the feedback handled, touch panning beyond the scroll range no longer drags the
            // window along.
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }
    }
}
