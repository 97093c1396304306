/*
 * Code-behind for a dialog window that builds its layout and passes the given controller running
 * status to a new ReciprocationDialogViewModel.
 */
#pragma warning disable

using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels.Dialog;

#nullable enable
namespace IXVOTRA.UI.Views.Diglog;

public partial class ReciprocationDialog : WindowBase
{
  public ReciprocationDialog(ControllerRunningStatus controlStatus)
    : base(false)
  {
    this.InitializeComponent();
    this._ViewModel = new ReciprocationDialogViewModel(controlStatus);
  }
}
