/*
 * Settings window for pressure module calibration under one role. After its XAML loads, the role
 * is passed to a new PressureModuleCalibrationViewModel, which is stored in _ViewModel.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// PressureModuleCalibrartionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PressureModuleCalibrartionWindow : SettingWindow
    {
        public PressureModuleCalibrartionWindow(NngCalibrationRole Role) : base(false)
        {
            InitializeComponent();
            _ViewModel = new PressureModuleCalibrationViewModel(Role);
        }
    }
}
