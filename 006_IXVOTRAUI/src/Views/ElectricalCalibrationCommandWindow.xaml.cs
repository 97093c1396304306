/*
 * Settings window for electrical calibration commands. The role and module info given to the
 * constructor go unchanged into a new ElectricalCalibrationCommandViewModel, which is kept in
 * _ViewModel.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ElectricalCalibrationCommandWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ElectricalCalibrationCommandWindow : SettingWindow
    {
        public ElectricalCalibrationCommandWindow(NngCalibrationRole role, ElectricalModuleInfo info) : base(false)
        {
            InitializeComponent();
            _ViewModel = new ElectricalCalibrationCommandViewModel(role, info);
        }
    }
}
