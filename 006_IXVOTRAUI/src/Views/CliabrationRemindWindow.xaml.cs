/*
 * Settings window backed by a CalibrationRemindViewModel. The view model takes no arguments and is
 * created in _ViewModel after the XAML content is loaded.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// CliabrationRemindWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationRemindWindow : SettingWindow
    {
        public CalibrationRemindWindow() : base(false)
        {
            InitializeComponent();

            _ViewModel = new CalibrationRemindViewModel();
        }
    }
}
