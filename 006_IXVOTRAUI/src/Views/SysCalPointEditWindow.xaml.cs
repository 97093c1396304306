/*
 * Code-behind for a setting window that edits calibration points for one module. The constructor
 * passes the module, role and single-calibration flag to a SysCalPointEditViewModel, and button
 * clicks are sent on to that view model's edit command.
 */
#pragma warning disable

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Framework;
using Obdalio.Core;
using IXVOTRA.UI.ViewModels;

#nullable enable
namespace IXVOTRA.UI.Views;

public partial class SysCalPointEditWindow : SettingWindow
{
  public SysCalPointEditWindow(
    SysCalibrationModuleInfo module,
    CalibrationRole role,
    bool isSingleCal = false)
    : base(false)
  {
    this.InitializeComponent();
    this._ViewModel = new SysCalPointEditViewModel(module, role, isSingleCal);
  }

  private void Button_Click(object sender, RoutedEventArgs e)
  {
    // The clicked button's CommandParameter is passed on to EditPointCommand; this relies on the
    // sender being a Button and on the view model built in the constructor.
    Button source = sender as Button;
    (this._ViewModel as SysCalPointEditViewModel).EditPointCommand.Execute((object) source.CommandParameter);
  }

  private void ScrollViewer_ManipulationBoundaryFeedback(
    object sender,
    ManipulationBoundaryFeedbackEventArgs e)
  {
    // Stops WPF from shifting the window when touch panning reaches the scroll limit.
    e.Handled = true;
  }
}
