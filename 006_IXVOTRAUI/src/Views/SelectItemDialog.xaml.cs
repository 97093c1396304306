/*
 * Dialog that shows whatever view model the caller passes in, and keeps touch panning past the
 * list's end from moving the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Framework;

namespace IXVOTRA.UI.Views;
/// <summary>
/// SelectItemDialog.xaml 的交互逻辑
/// </summary>
public partial class SelectItemDialog : WindowBase
{
    public SelectItemDialog(WindowViewModelMainBase vm) : base(false)
    {
        InitializeComponent();
        _ViewModel = vm;
    }
    private void ListBox_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
    {
        e.Handled = true;
    }
}
