/*
 * Code-behind for a tool window that loads its markup, then assigns a new argument-free
 * PersonalizationViewModel to _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// PersonalizationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PersonalizationWindow : ToolWindow
    {
        #region # 构造函数

        public PersonalizationWindow()
        {
            InitializeComponent();
            _ViewModel = new PersonalizationViewModel();
        }

        #endregion 构造函数
    }
}
