/*
 * Hosts the vent rate settings dialog, loading its XAML and then attaching a new
 * VentRateViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>放空速率设置 设置窗口</summary>
    public partial class VentRateWindow : SettingWindow
    {
        /// <summary>构造函数</summary>
        public VentRateWindow() : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new VentRateViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Left unhandled, this feedback makes WPF move the window at the end of a touch pan.
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }
    }
}
