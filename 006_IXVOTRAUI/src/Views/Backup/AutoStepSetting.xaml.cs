/*
 * Code-behind for a setting window that builds its XAML layout and attaches a new
 * AutoStepSettingViewModel.
 */
#pragma warning disable

using System.Windows.Input;
using Framework;
using IXVOTRA.UI.ViewModels;

#nullable enable
namespace IXVOTRA.UI.Views.Backup;

public partial class AutoStepSettingWindow : SettingWindow
{
  public AutoStepSettingWindow()
    : base(false)
  {
    this.InitializeComponent();
    this._ViewModel = new AutoStepSettingViewModel();
  }

  private void ScrollViewer_ManipulationBoundaryFeedback(
    object sender,
    ManipulationBoundaryFeedbackEventArgs e)
  {
    // Marking the event handled stops WPF from shifting the whole window when touch panning
    // reaches the scroll limit.
    e.Handled = true;
  }
}
