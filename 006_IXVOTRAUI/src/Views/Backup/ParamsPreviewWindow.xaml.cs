/*
 * Settings-style window whose ParamsPreviewViewModel is created after the XAML loads; its scroll
 * handler marks touch boundary feedback handled so panning past the scroll end does not shift the
 * window.
 */
using System.Windows;
using Framework;
using System.Windows.Controls;
using IXVOTRA.UI.ViewModels.Backup;

namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// ParamsPreviewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParamsPreviewWindow : SettingWindow
    {
        public ParamsPreviewWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new ParamsPreviewViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;// 禁用ManipulationBoundaryFeedback事件
        }
    }
}
