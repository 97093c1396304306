/*
 * Setting window that loads its XAML and gives a new system log view model the calibration role it
 * was opened with.
 */
using System.Windows;
using Framework;
using IXVOTRA.UI.Views;
using IXVOTRA.Common.Enum;
namespace IXVOTRA.UI.Views
{
    public partial class SystemLogWindow : SettingWindow
    {
        public SystemLogWindow(NngCalibrationRole role)
            : base(false)
        {
            InitializeComponent();

            this._ViewModel = new ViewModels.SystemLogViewModel(role);
        }
    }
}
