/*
 * Hosts a window whose ControlCenterViewModel is created after the XAML loads; its scroll handler
 * marks touch boundary feedback handled so panning past the scroll end does not shift the whole
 * window.
 */
using System.Windows;
using Framework;
using System.Windows.Controls;
using IXVOTRA.UI.ViewModels.Backup;
using System.Windows.Input;

namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// ControlCenterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ControlCenterWindow : WindowBase
    {
        public ControlCenterWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new ControlCenterViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;// 禁用ManipulationBoundaryFeedback事件
        }
    }
}
