/*
 * Code-behind for a tool window that builds its XAML layout and then attaches a new
 * CompositeErrorCalculationViewModel.
 */
#pragma warning disable

using Framework;
using IXVOTRA.UI.ViewModels;

#nullable enable
namespace IXVOTRA.UI.Views.Backup;

public partial class CompositeErrorCalculationWindow : ToolWindow
{
  public CompositeErrorCalculationWindow()
  {
    this.InitializeComponent();
    this._ViewModel = new CompositeErrorCalculationViewModel();
  }
}
