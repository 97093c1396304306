/*
 * Code-behind for a SettingWindow that shows pressure-leak result information; the constructor
 * loads the XAML layout and assigns the view model supplied by the caller.
 */
using System.Windows;
using System.Windows.Controls;
using Configuration;
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI
{
    /// <summary>
    /// PressureLeakResultInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PressureLeakResultInfoWindow : SettingWindow
    {
        public PressureLeakResultInfoWindow(PressureLeakResultInfoViewModel viewModel) : base(false)
        {
            InitializeComponent();
            this._ViewModel = viewModel;
        }
    }
}
