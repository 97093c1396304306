/*
 * Settings dialog for one extension interface kind: after the XAML loads, the constructor's
 * ExtendInterfaceType goes unchanged to a new InterfaceSettingViewModel.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>扩展接口设置窗口</summary>
    public partial class InterfaceSettingWindow : SettingWindow
    {
        /// <summary>构造函数</summary>
        public InterfaceSettingWindow(ExtendInterfaceType type) : base(false)
        {
            InitializeComponent();
            this._ViewModel = new InterfaceSettingViewModel(type);
        }
    }
}
