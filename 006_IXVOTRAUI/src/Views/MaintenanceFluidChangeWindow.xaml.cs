/*
 * Builds the maintenance fluid change window. It loads its XAML layout, then sets _ViewModel to a
 * new MaintenanceFluidChangeViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// MaintenanceFluidChangeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MaintenanceFluidChangeWindow : SettingWindow
    {
        public MaintenanceFluidChangeWindow() : base(isNeedBackGround: false)
        {
            InitializeComponent();
            _ViewModel = new MaintenanceFluidChangeViewModel();
        }
    }
}
