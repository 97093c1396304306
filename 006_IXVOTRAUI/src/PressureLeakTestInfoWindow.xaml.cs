/*
 * Window code-behind that loads its XAML, then keeps a view model supplied by the caller rather
 * than creating one.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI
{
    /// <summary>
    /// 气密性测试记录详情（分页：方案、结果、保存信息、图表），可据此重新测试
    /// </summary>
    public partial class PressureLeakTestInfoWindow : SettingWindow
    {
        public PressureLeakTestInfoWindow(PressureLeakTestInfoViewModel viewModel) : base(false)
        {
            InitializeComponent();
            _ViewModel = viewModel;
        }
    }
}
