/*
 * Settings window for automatic gas calibration under one role. After its XAML loads, a
 * GasAutoCalibrationViewModel built from that role is kept in _ViewModel.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// GasAutoCalibrationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GasAutoCalibrationWindow : SettingWindow
    {
        public GasAutoCalibrationWindow(NngCalibrationRole role) : base(false)
        {
            InitializeComponent();
            _ViewModel = new GasAutoCalibrationViewModel(role);
        }
    }
}
