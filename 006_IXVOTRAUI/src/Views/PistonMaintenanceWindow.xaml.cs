/*
 * Setting window that only loads its XAML and attaches a new piston maintenance view model; it has
 * no event handlers.
 */
using System.Windows;
using Framework;
using IXVOTRA.UI.Views;

namespace IXVOTRA.UI.Views
{
    public partial class PistonMaintenanceWindow : SettingWindow
    {
        public PistonMaintenanceWindow()
            : base(false)
        {
            InitializeComponent();

            this._ViewModel = new ViewModels.PistonMaintenanceViewModel();
        }
    }
}
