/*
 * Hosts the RS232 settings dialog: after the XAML loads it attaches a new RS232ViewModel, and it
 * handles ScrollViewer touch boundary feedback so the window does not shift.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>RS232 设置窗口</summary>    
    public partial class RS232Window : SettingWindow
    { 
        /// <summary>构造函数</summary>
        public RS232Window() : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new RS232ViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }
    }
}
