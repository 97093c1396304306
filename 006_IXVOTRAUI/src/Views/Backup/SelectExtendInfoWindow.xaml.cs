/*
 * Settings-style window whose SelectExtendInfoViewModel is created after the XAML loads; marking
 * touch boundary feedback handled keeps the window from shifting when panning reaches the end of
 * the scroll area.
 */
using System.Windows;
using Framework;
using System.Windows.Controls;
using IXVOTRA.UI.ViewModels.Backup;
using System.Windows.Input;

namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// SelectExtendInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectExtendInfoWindow : SettingWindow
    {
        public SelectExtendInfoWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new SelectExtendInfoViewModel();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;// 禁用ManipulationBoundaryFeedback事件
        }
    }
}
