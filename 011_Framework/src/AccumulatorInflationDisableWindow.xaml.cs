/*
 * Builds the window's XAML content, then stores a new AccumulatorInflationDisableViewModel in the
 * _ViewModel field inherited from RangeWindowBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// AccumulatorInflationDisableWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AccumulatorInflationDisableWindow : RangeWindowBase
    {
        public AccumulatorInflationDisableWindow()
        {
            InitializeComponent();
            _ViewModel = new AccumulatorInflationDisableViewModel();
        }
    }
}
