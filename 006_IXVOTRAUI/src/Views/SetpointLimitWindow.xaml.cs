/*
 * Hosts the setpoint limit settings dialog, loading its XAML before attaching a new
 * SetpointLimitViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>设定点限制设置 设置窗口</summary> 
    public partial class SetpointLimitWindow : SettingWindow
    {
        /// <summary>构造函数</summary>
        public SetpointLimitWindow() : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new SetpointLimitViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling the event stops WPF's default of nudging the window when touch panning runs
            // past the content edge.
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }
    }
}
