/*
 * Code-behind that pairs the window with a new ParamsPreviewViewModel and marks touch boundary
 * feedback handled, so panning past a scroll edge does not move the window.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views;
/// <summary>
/// ParamsPreviewWindow.xaml 的交互逻辑
/// </summary>
public partial class ParamsPreviewWindow : SettingWindow
{
    public ParamsPreviewWindow() : base(false)
    {
        InitializeComponent();
        _ViewModel = new ParamsPreviewViewModel();
    }

    private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
    {
        e.Handled = true;
    }
}
