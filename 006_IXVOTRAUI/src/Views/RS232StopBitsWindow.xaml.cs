/*
 * Dialog for choosing RS232 stop bits: the current setting arrives as a string and is handed
 * unchanged to a new RS232StopBitsViewModel, and ScrollViewer touch boundary feedback is
 * swallowed.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>RS232StopBits 设置窗口</summary> 
    public partial class RS232StopBitsWindow : SettingWindow
    {
        /// <summary>构造函数</summary>
        public RS232StopBitsWindow(string stopBits) : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new RS232StopBitsViewModel(stopBits);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }
    }
}
