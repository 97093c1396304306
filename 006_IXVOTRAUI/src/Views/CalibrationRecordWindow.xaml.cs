/*
 * Settings window for calibration records under one role. After loading its XAML it creates a
 * CalibrationRecordViewModel for that role in _ViewModel.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// CalibrationRecordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationRecordWindow : SettingWindow
    {
        public CalibrationRecordWindow(NngCalibrationRole Role) : base(false)
        {
            InitializeComponent();
            _ViewModel = new CalibrationRecordViewModel(Role);

        }
    }
}
