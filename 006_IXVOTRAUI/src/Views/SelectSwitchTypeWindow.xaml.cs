/*
 * Code-behind that loads the XAML for a setting window and attaches a new
 * SelectSwitchTypeViewModel as its view model.
 */
using Framework;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// SelectSwitchTypeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectSwitchTypeWindow : SettingWindow
    {
        public SelectSwitchTypeWindow()
            : base(false)
        {
            InitializeComponent();

            _ViewModel = new ViewModels.SelectSwitchTypeViewModel();
        }
    }
}
