/*
 * Settings window for one calibration record's data. After loading its XAML it wraps the given
 * record info in a CalibrationRecordDatasViewModel, which it keeps in the inherited _ViewModel
 * field.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;


namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// CalibrationRecordDatasWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationRecordDatasWindow : SettingWindow
    {
        public CalibrationRecordDatasWindow(CalibrationRecordInfo info) : base(false)
        {
            InitializeComponent();
            _ViewModel = new CalibrationRecordDatasViewModel(info);
        }
    }
}
