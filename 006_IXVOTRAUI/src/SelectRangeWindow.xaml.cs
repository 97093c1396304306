/*
 * Code-behind for a SettingWindow that selects a range; the constructor loads the XAML layout and
 * assigns the view model supplied by the caller.
 */
using System.Windows;
using System.Windows.Controls;
using Framework;
using MaterialDesignThemes.Wpf;
using Configuration;
using IXVOTRA.UI.ViewModels;
using IXVOTRA.Common;

namespace IXVOTRA.UI
{
    /// <summary>
    /// SelectRangeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectRangeWindow : SettingWindow
    {
        public SelectRangeWindow(SelectRangeViewModel viewModel) : base(false)
        {
            InitializeComponent();
            this._ViewModel = viewModel;
        }
    }
}
