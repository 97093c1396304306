/*
 * Tool window for testing extension interfaces; it loads its XAML and then attaches a new
 * InterfaceTestViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>扩展接口测试窗口</summary>
    public partial class InterfaceTestWindow : ToolWindow
    {
        /// <summary>构造函数</summary>
        public InterfaceTestWindow()
        {
            InitializeComponent();
            this._ViewModel = new InterfaceTestViewModel();
        }
    }
}
