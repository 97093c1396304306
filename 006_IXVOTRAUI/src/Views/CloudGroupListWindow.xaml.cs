/*
 * Settings window whose view model is created from the three strings the caller supplies, passed
 * through unchanged and in the same order.
 */
using Framework;
using IXVOTRA.UI.ViewModels.Settings.Communication;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for CloudGroupListWindow.xaml
    /// </summary>
    public partial class CloudGroupListWindow : SettingWindow
    {
        public CloudGroupListWindow(string sn, string group, string tenant) : base(false)
        {
            InitializeComponent();
            _ViewModel = new CloudGroupListViewModel( sn, group, tenant);
        }
    }
}
