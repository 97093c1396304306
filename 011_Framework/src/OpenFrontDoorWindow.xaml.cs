/*
 * Derives from WindowBase rather than RangeWindowBase, passes false to its constructor, then
 * builds the XAML and stores a new OpenFrontDoorViewModel in _ViewModel.
 */
using System.Windows;
using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// OpenFrontDoorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OpenFrontDoorWindow : WindowBase
    {
        public OpenFrontDoorWindow():base(false)
        {
            InitializeComponent();
            _ViewModel = new OpenFrontDoorViewModel();
        }

    }
}
