/*
 * Builds the window's XAML content, then stores a new OpenFrontDoorDetectionViewModel in the
 * _ViewModel field inherited from RangeWindowBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// OpenFrontDoorDetectionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OpenFrontDoorDetectionWindow : RangeWindowBase
    {
        public OpenFrontDoorDetectionWindow()
        {
            InitializeComponent();
            _ViewModel = new OpenFrontDoorDetectionViewModel();
        }
    }
}
