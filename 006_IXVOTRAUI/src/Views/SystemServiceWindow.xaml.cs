/*
 * Code-behind for a tool window that builds its XAML layout and then attaches a new
 * SystemServiceViewModel.
 */
#pragma warning disable

using Framework;
using IXVOTRA.UI.ViewModels;

#nullable enable
namespace IXVOTRA.UI.Views;

public partial class SystemServiceWindow : ToolWindow
{
  public SystemServiceWindow()
  {
    this.InitializeComponent();
    this._ViewModel = new SystemServiceViewModel();
  }
}
