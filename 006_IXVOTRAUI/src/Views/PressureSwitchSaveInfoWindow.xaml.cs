/*
 * Shows the save details for a pressure switch test result in a settings-style window, keeping the
 * view model the caller passes in.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 压力开关测试结果的保存信息（名称、操作员、型号、序列号、环境温湿度、备注）
    /// </summary>
    public partial class PressureSwitchSaveInfoWindow : SettingWindow
    {
        public PressureSwitchSaveInfoWindow(PressureSwitchSaveInfoViewModel viewModel) : base(false)
        {
            InitializeComponent();
            _ViewModel = viewModel;
        }
    }
}
