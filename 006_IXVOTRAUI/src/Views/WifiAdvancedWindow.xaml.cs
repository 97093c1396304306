/*
 * Advanced WiFi settings dialog: the XAML loads first, a new WifiAdvancedViewModel is attached,
 * and ScrollViewer touch boundary feedback is marked handled so the window stays put.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>WiFi高级设置 设置窗口</summary>    
    public partial class WifiAdvancedWindow : SettingWindow
    {
        /// <summary>构造函数</summary>
        public WifiAdvancedWindow() : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new WifiAdvancedViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }
    }
}
