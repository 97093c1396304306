/*
 * Tool window whose ExpansionInterfaceViewModel is created right after the XAML loads; no other
 * logic lives here.
 */
using System.Windows;
using Framework;
using System.Windows.Controls;
using IXVOTRA.UI.ViewModels.Backup;

namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// ExpansionInterfaceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExpansionInterfaceWindow : ToolWindow
    {
        public ExpansionInterfaceWindow()
        {
            InitializeComponent();
            _ViewModel = new ExpansionInterfaceViewModel();
        }
    }
}
