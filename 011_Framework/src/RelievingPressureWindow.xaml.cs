/*
 * Builds the window's XAML content, then stores a new RelievingPressureViewModel in the _ViewModel
 * field inherited from RangeWindowBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// RelievingPressureWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RelievingPressureWindow : RangeWindowBase
    {
        public RelievingPressureWindow()
        {
            InitializeComponent();
            _ViewModel = new RelievingPressureViewModel();
        }
    }
}
