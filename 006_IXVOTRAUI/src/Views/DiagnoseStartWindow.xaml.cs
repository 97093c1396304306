/*
 * Builds the diagnose start window. After the XAML layout loads, it passes the caller's string
 * parameter unchanged to a new DiagnoseStartViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// DiagnoseStartWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DiagnoseStartWindow : SettingWindow
    {
        public DiagnoseStartWindow(string param) : base(isNeedBackGround: false)
        {
            InitializeComponent();
            _ViewModel = new DiagnoseStartViewModel(param);
        }
    }
}
