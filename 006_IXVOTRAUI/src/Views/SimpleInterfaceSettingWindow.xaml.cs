/*
 * Code-behind that loads the XAML for a setting window and attaches a
 * SimpleInterfaceSettingViewModel built for the ExtendInterfaceType passed to the constructor.
 */
using Framework;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// SimpleInterfaceSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SimpleInterfaceSettingWindow : SettingWindow
    {
        public SimpleInterfaceSettingWindow(Common.Enum.ExtendInterfaceType type)
            : base(false)
        {
            InitializeComponent();

            _ViewModel = new ViewModels.SimpleInterfaceSettingViewModel(type);
        }
    }
}
