/*
 * Gas control settings dialog that loads its XAML, attaches a new GasControlSettingViewModel, and
 * swallows ScrollViewer touch boundary feedback so panning past the end leaves the window still.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>控制设置窗口</summary>
    public partial class GasControlSettingWindow : SettingWindow
    {
        /// <summary>构造函数</summary>
        public GasControlSettingWindow() : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new GasControlSettingViewModel();
        }
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }
    }
}
