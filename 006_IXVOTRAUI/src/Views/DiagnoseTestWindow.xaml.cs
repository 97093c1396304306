/*
 * Builds the diagnose test window for a given NngCalibrationRole. It loads the XAML layout, then
 * hands that role to a new DiagnoseTestViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// DiagnoseTestWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DiagnoseTestWindow : SettingWindow
    {
        public DiagnoseTestWindow(NngCalibrationRole role) : base(isNeedBackGround: false)
        {
            InitializeComponent();
            _ViewModel = new DiagnoseTestViewModel(role);
        }
    }
}
