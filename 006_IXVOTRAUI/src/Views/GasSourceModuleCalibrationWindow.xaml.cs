/*
 * Settings window for gas source module calibration under one role. After its XAML loads, a
 * GasSourceModuleCalibrationViewModel built from that role is kept in _ViewModel.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// GasSourceModuleCalibrationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GasSourceModuleCalibrationWindow : SettingWindow
    {
        public GasSourceModuleCalibrationWindow(NngCalibrationRole role) : base(false)
        {
            InitializeComponent();
            _ViewModel = new GasSourceModuleCalibrationViewModel(role);
        }
    }
}
