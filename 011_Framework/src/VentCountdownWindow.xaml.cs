/*
 * Builds the window's XAML content, then stores a new VentCountdownViewModel in the _ViewModel
 * field inherited from RangeWindowBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// VentCountdownWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VentCountdownWindow : RangeWindowBase
    {
        public VentCountdownWindow()
        {
            InitializeComponent();
            _ViewModel = new VentCountdownViewModel();
        }
    }
}
