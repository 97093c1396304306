/*
 * Builds the debug log tool window. It loads its XAML layout, then sets _ViewModel to a new
 * DebugLogViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// DebugLogWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DebugLogWindow : ToolWindow
    {
        public DebugLogWindow()
        {
            InitializeComponent();
            _ViewModel = new DebugLogViewModel();
        }
    }
}
