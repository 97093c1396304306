/*
 * Code-behind for a dialog window that builds its XAML layout and then attaches a new
 * GasExhaustViewModel.
 */
#pragma warning disable

using Framework;
using IXVOTRA.UI.ViewModels.Dialog;

#nullable enable
namespace IXVOTRA.UI.Views.Diglog;

public partial class GasExhaustDialog : WindowBase
{
  public GasExhaustDialog()
    : base(false)
  {
    this.InitializeComponent();
    this._ViewModel = new GasExhaustViewModel();
  }
}
