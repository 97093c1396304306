/*
 * Builds the window's XAML content, then stores a new LockScreenViewModel in the _ViewModel field
 * inherited from RangeWindowBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// LockScreenWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LockScreenWindow : RangeWindowBase
    {
        public LockScreenWindow()
        {
            InitializeComponent();
            _ViewModel = new LockScreenViewModel();
        }
    }
}
