/*
 * Tool window for the expansion interface; it loads its XAML and then attaches a new
 * ExpansionInterfaceViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>扩展接口窗口</summary>
    public partial class ExpansionInterfaceWindow : ToolWindow
    {
        /// <summary>构造函数</summary>
        public ExpansionInterfaceWindow()
        {
            InitializeComponent();
            this._ViewModel = new ExpansionInterfaceViewModel();
        }
    }
}
