/*
 * Settings window for electrical calibration under one role. After loading its XAML it creates an
 * ElectricalCalibrationViewModel for that role in _ViewModel.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ElectricalCalibrationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ElectricalCalibrationWindow : SettingWindow
    {
        public ElectricalCalibrationWindow(NngCalibrationRole role) : base(false)
        {
            InitializeComponent();
            _ViewModel = new ElectricalCalibrationViewModel(role);
        }
    }
}
