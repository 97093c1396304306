/*
 * Code-behind for a setting window that builds its layout and hands the caller's set-point list,
 * lower and upper bounds and unit text to a new SetPointsViewModel.
 */
#pragma warning disable

using System.Collections.Generic;
using Framework;
using IXVOTRA.UI.ViewModels;

#nullable enable
namespace IXVOTRA.UI.Views.Backup;

public partial class SetPointsWindow : SettingWindow
{
  public SetPointsWindow(List<string> setPoints, double lower, double upper, string unitText)
    : base(false)
  {
    this.InitializeComponent();
    this._ViewModel = new SetPointsViewModel(setPoints, lower, upper, unitText);
  }
}
