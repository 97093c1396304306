/*
 * Code-behind for a dialog window that builds its XAML layout and then attaches a new
 * LoadVolumeExpanderResetingDialogViewModel.
 */
#pragma warning disable

using Framework;
using IXVOTRA.UI.ViewModels.Dialog;

#nullable enable
namespace IXVOTRA.UI.Views.Diglog;

public partial class LoadVolumeExpanderResetingDialog : WindowBase
{
  public LoadVolumeExpanderResetingDialog()
    : base(false)
  {
    this.InitializeComponent();
    this._ViewModel = new LoadVolumeExpanderResetingDialogViewModel();
  }
}
