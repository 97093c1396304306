/*
 * Builds the special upgrade file window. It loads its XAML layout, then sets _ViewModel to a new
 * SpecialUpgradeFileViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// SpecialUpgradeFileWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SpecialUpgradeFileWindow : SettingWindow
    {
        public SpecialUpgradeFileWindow() : base(isNeedBackGround: false)
        {
            InitializeComponent();
            _ViewModel = new SpecialUpgradeFileViewModel();
        }
    }
}
