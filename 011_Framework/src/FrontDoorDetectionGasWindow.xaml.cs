/*
 * Builds the window's XAML content, then stores a new FrontDoorDetectionGasViewModel in the
 * _ViewModel field inherited from RangeWindowBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// FrontDoorDetectionGasWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FrontDoorDetectionGasWindow : RangeWindowBase
    {
        public FrontDoorDetectionGasWindow()
        {
            InitializeComponent();
            _ViewModel = new FrontDoorDetectionGasViewModel();
        }
    }
}
