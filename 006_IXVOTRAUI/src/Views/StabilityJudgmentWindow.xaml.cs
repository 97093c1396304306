/*
 * Stability judgment settings dialog: it loads its XAML, attaches a new
 * StabilityJudgmentViewModel, and swallows the touch boundary feedback raised when its
 * ScrollViewer is panned past its limits.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>稳定性判定设置 设置窗口</summary>   
    public partial class StabilityJudgmentWindow : SettingWindow
    {
        /// <summary>构造函数</summary>
        public StabilityJudgmentWindow() : base(false)
        {
            this.InitializeComponent();
            this._ViewModel = new StabilityJudgmentViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true; //解决ScrollViewer内容超出边界会有抖动的问题
        }      
    }
}
