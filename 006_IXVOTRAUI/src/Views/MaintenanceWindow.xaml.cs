/*
 * Builds the maintenance tool window. It loads the XAML layout, then sets _ViewModel to a new
 * MaintenanceViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// MaintenanceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MaintenanceWindow : ToolWindow
    {
        public MaintenanceWindow()
        {
            InitializeComponent();
            _ViewModel = new MaintenanceViewModel();
        }
    }
}
