/*
 * Hosts the pressure control rate settings dialog, loading its XAML first and then attaching a new
 * ControlPressureRateViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>压力控制速率设置 设置窗口</summary> 
    public partial class ControlPressureRateWindow : SettingWindow
    {
        /// <summary>构造函数</summary>
        public ControlPressureRateWindow() : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new ControlPressureRateViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback handled keeps WPF from shifting the whole window when touch
            // panning hits the scroll limit.
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }
    }
}
