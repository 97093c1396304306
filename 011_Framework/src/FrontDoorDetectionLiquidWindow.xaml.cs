/*
 * Builds the window's XAML content, then stores a new FrontDoorDetectionLiquidViewModel in the
 * _ViewModel field inherited from RangeWindowBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// FrontDoorDetectionLiquidWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FrontDoorDetectionLiquidWindow : RangeWindowBase
    {
        public FrontDoorDetectionLiquidWindow()
        {
            InitializeComponent();
            _ViewModel = new FrontDoorDetectionLiquidViewModel();
        }
    }
}
