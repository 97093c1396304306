/*
 * Setting window whose code-behind only loads its XAML and attaches a new restore-factory view
 * model.
 */
using System.Windows;
using Framework;
using IXVOTRA.UI.Views;

namespace IXVOTRA.UI.Views
{
    public partial class RestoreFactoryWindow : SettingWindow
    {
        public RestoreFactoryWindow()
            : base(false)
        {
            InitializeComponent();
            this._ViewModel = new ViewModels.RestoreFactoryViewModel();
        }
    }
}
