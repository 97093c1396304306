/*
 * Shows pressure switch test results in a settings-style window, keeping the view model the caller
 * passes in as its own.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 压力开关测试结果：设定点误差、重复性误差、差动间隙，可保存或重新测试
    /// </summary>
    public partial class PressureSwitchResultInfoWindow : SettingWindow
    {
        public PressureSwitchResultInfoWindow(PressureSwitchResultInfoViewModel viewModel) : base(false)
        {
            InitializeComponent();
            _ViewModel = viewModel;
        }
    }
}
