/*
 * Setting window whose code-behind only loads its XAML and attaches a new system purge view model.
 */
using Framework;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    public partial class SystemPurgeWindow : SettingWindow
    {
        public SystemPurgeWindow()
            : base(false)
        {
            InitializeComponent();
            this._ViewModel = new ViewModels.SystemPurgeViewModel();
        }
    }
}
