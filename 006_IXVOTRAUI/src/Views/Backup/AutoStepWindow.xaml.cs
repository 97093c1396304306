/*
 * Code-behind for a tool window that builds its XAML layout and then attaches a new
 * AutoStepViewModel.
 */
#pragma warning disable

using Framework;
using IXVOTRA.UI.ViewModels.Backup;

#nullable enable
namespace IXVOTRA.UI.Views.Backup;

public partial class AutoStepWindow : ToolWindow
{
  public AutoStepWindow()
  {
    this.InitializeComponent();
    this._ViewModel = new AutoStepViewModel();
  }
}
