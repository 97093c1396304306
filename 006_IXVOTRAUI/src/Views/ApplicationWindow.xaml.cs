/*
 * Hosts the application menu page as a tool window, creating its view model once the XAML has
 * loaded and passing this window to it.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 应用界面：自动步进、压力开关、气密性测试、单位换算、综合误差计算等应用的入口
    /// </summary>
    public partial class ApplicationWindow : ToolWindow
    {
        public ApplicationWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new ApplicationViewModel(this);
        }
    }
}
