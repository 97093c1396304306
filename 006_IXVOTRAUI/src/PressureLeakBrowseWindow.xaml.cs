/*
 * Code-behind for a SettingWindow that shows the pressure-leak browse view; the constructor loads
 * the XAML layout and assigns the view model supplied by the caller.
 */
using System.Windows;
using System.Windows.Controls;
using Configuration;
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI
{
    /// <summary>
    /// PressureLeakBrowseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PressureLeakBrowseWindow : SettingWindow
    {
        public PressureLeakBrowseWindow(PressureLeakBrowseViewModel viewModel) : base(false)
        {
            InitializeComponent();
            this._ViewModel = viewModel;
        }
    }
}
