/*
 * Code-behind for a dialog window that builds its XAML layout and attaches a new
 * GasSourceModuleInfoDialogViewModel.
 */
#pragma warning disable

using Framework;
using IXVOTRA.UI.ViewModels.Dialog;

#nullable enable
namespace IXVOTRA.UI.Views.Diglog;

public partial class GasSourceModuleInfoDialog : WindowBase
{
  public GasSourceModuleInfoDialog()
    : base(false)
  {
    this.InitializeComponent();
    this._ViewModel = new GasSourceModuleInfoDialogViewModel();
  }
}
