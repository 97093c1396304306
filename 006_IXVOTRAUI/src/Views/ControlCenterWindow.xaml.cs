/*
 * Code-behind for a window that creates its ControlCenterViewModel on construction and keeps touch
 * panning past a scroll edge from pushing the window.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views;
/// <summary>
/// ControlCenterWindow.xaml 的交互逻辑
/// </summary>
public partial class ControlCenterWindow : RangeWindowBase
{

    public ControlCenterWindow()
    {
        InitializeComponent();
        _ViewModel = new ControlCenterViewModel();
    }

    private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
    {
        e.Handled = true;
    }
}
