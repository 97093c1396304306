/*
 * Code-behind for a settings window that loads its markup, then assigns a new argument-free
 * SystemUnitViewModel to _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// SystemUnitWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SystemUnitWindow : SettingWindow
    {
        #region # 构造函数

        public SystemUnitWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new SystemUnitViewModel();
        }

        #endregion 构造函数
    }
}
