/*
 * Shows the pressure switch test plan in a settings-style window, keeping the view model the
 * caller passes in as its own.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 压力开关测试方案：量程、压力类型、开关类型、动作方向、设定点、差动间隙、精度与循环次数
    /// </summary>
    public partial class PressureSwitchRunInfoWindow : SettingWindow
    {
        public PressureSwitchRunInfoWindow(PressureSwitchRunInfoViewModel viewModel) : base(false)
        {
            InitializeComponent();
            _ViewModel = viewModel;
        }
    }
}
