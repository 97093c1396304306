/*
 * Code-behind for a settings window whose view model is created for the given extended interface
 * type after its XAML components load.
 */
using IXVOTRA.UI.ViewModels;
using IXVOTRA.UI.ViewModels.Backup;
using Framework;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// 接口设置窗口
    /// </summary>
    public partial class InterfaceSettingWindow : SettingWindow
    {
        public InterfaceSettingWindow(ExtendInterfaceType type) : base(false)
        {
            InitializeComponent();
            _ViewModel = new InterfaceSettingViewModel(type);
        }
    }
}
