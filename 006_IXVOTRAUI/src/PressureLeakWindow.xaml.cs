/*
 * Window code-behind that loads its XAML and then creates its own PressureLeakViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI
{
    /// <summary>
    /// 气密性测试：测试记录列表（浏览、删除、导出）与开始新测试
    /// </summary>
    public partial class PressureLeakWindow : ToolWindow
    {
        public PressureLeakWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new PressureLeakViewModel();
        }
    }
}
