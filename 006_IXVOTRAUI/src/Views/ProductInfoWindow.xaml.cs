/*
 * Code-behind for a tool window that loads its markup, then assigns a new argument-free
 * ProductInfoViewModel to _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ProductInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ProductInfoWindow : ToolWindow
    {
        #region # 构造函数

        public ProductInfoWindow()
        {
            InitializeComponent();
            _ViewModel = new ProductInfoViewModel();
        }

        #endregion 构造函数
    }
}
