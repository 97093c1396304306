/*
 * Loads its XAML and attaches a new ControlSettingViewModel, the same view model type
 * ControlSettingWindow uses, so both layouts work through one view model class; ScrollViewer touch
 * boundary feedback is swallowed.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>控制设置窗口 废弃</summary>
    public partial class ControlSettingWindow_Bak : SettingWindow
    {
        /// <summary>构造函数</summary>
        public ControlSettingWindow_Bak() : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new ControlSettingViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }
    }
}
