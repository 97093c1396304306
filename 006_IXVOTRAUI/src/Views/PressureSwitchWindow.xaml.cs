/*
 * Hosts the pressure switch test list as a tool window and creates its view model after the XAML
 * loads.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 压力开关测试：测试记录列表（浏览、删除、导出）与开始新测试
    /// </summary>
    public partial class PressureSwitchWindow : ToolWindow
    {
        public PressureSwitchWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new PressureSwitchViewModel();
        }
    }
}
