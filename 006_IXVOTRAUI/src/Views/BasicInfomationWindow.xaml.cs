/*
 * Code-behind for a settings window that loads its markup, then assigns a new argument-free
 * BasicInfomationViewModel to _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// BasicInfomationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BasicInfomationWindow : SettingWindow
    {
        #region # 构造函数

        public BasicInfomationWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new BasicInfomationViewModel();
        }

        #endregion 构造函数
    }
}
