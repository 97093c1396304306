/*
 * Code-behind for a tool window that loads its XAML components and then attaches a new
 * InterfaceTestViewModel.
 */
using IXVOTRA.UI.ViewModels;
using IXVOTRA.UI.ViewModels.Backup;
using Framework;

namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// 接口检查窗口
    /// </summary>
    public partial class InterfaceTestWindow : ToolWindow
    {
        public InterfaceTestWindow()
        {
            InitializeComponent();
            _ViewModel = new InterfaceTestViewModel();
        }
    }
}
