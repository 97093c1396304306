/*
 * Builds the dialog's XAML content, then stores a new PressureReliefDialogViewModel in the
 * _ViewModel field inherited from RangeWindowBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// PressureReliefDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PressureReliefDialog : RangeWindowBase
    {
        public PressureReliefDialog()
        {
            InitializeComponent();
            _ViewModel = new PressureReliefDialogViewModel();
        }
    }
}
