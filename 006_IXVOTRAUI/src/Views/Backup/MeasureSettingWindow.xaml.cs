/*
 * Code-behind for a tool window that loads its XAML and then attaches a new
 * MeasureSettingViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels.Backup;


namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// 设定模式窗口
    /// </summary>
    public partial class MeasureSettingWindow : ToolWindow
    {
        public MeasureSettingWindow()
        {
            InitializeComponent();
            _ViewModel = new MeasureSettingViewModel();
        }
    }
}
