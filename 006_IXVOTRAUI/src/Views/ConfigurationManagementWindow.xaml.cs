/*
 * Code-behind for a settings window that builds its XAML controls and creates a
 * ConfigurationManagementViewModel, passing the caller's password role through unchanged.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for ConfigurationManagementWindow.xaml
    /// </summary>
    public partial class ConfigurationManagementWindow : SettingWindow
    {
        public ConfigurationManagementWindow(PasswordRole role) : base(false)
        {
            InitializeComponent();
            _ViewModel = new ConfigurationManagementViewModel(role);
        }
    }
}
