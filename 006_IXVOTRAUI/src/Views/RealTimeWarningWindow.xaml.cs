/*
 * Code-behind that attaches a new RealTimeWarningViewModel and marks touch boundary feedback
 * handled, so panning past a scroll edge does not move the window.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views;
/// <summary>
/// RealTimeWarningWindow.xaml 的交互逻辑
/// </summary>
public partial class RealTimeWarningWindow : SettingWindow
{

    public RealTimeWarningWindow() : base(false)
    {
        InitializeComponent();
        _ViewModel = new RealTimeWarningViewModel();
    }

    private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
    {
        e.Handled = true;
    }
}
