/*
 * Takes its PressureSwitchAccuracyViewModel from the caller instead of creating one, so the caller
 * and the window share that instance. Touch panning past a scroll edge is kept from moving the
 * window.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views;
/// <summary>
/// PressureSwitchAccuracyWindow.xaml 的交互逻辑
/// </summary>
public partial class PressureSwitchAccuracyWindow : SettingWindow
{
    public PressureSwitchAccuracyWindow(PressureSwitchAccuracyViewModel viewModel) : base(false)
    {
        InitializeComponent();
        _ViewModel = viewModel;
    }

    private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
    {
        e.Handled = true;
    }
}
