/*
 * Hosts the WiFi network settings dialog: it loads its XAML, attaches a new WifiViewModel, and
 * marks ScrollViewer touch boundary feedback handled so the window is not moved.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>WiFi网络设置 设置窗口</summary>
    public partial class WifiWindow : SettingWindow
    {
        /// <summary>构造函数</summary>
        public WifiWindow() : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new WifiViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }
    }
}
