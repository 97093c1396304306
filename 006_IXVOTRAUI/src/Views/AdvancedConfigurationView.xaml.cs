/*
 * Code-behind for a settings window that loads its markup, then stores a new
 * AdvancedConfigurationViewModel built from the given password role in _ViewModel.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// AdvancedConfigurationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AdvancedConfigurationView : SettingWindow
    {
        #region # 构造函数

        public AdvancedConfigurationView(PasswordRole role) : base(false)
        {
            InitializeComponent();
            _ViewModel = new AdvancedConfigurationViewModel(role);
        }

        #endregion 构造函数
    }
}
