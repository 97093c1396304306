/*
 * Code-behind for a setting window that builds its layout and passes the calibration role to a new
 * SystemCalibrationViewModel.
 */
#pragma warning disable

using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;

#nullable enable
namespace IXVOTRA.UI.Views;

public partial class SystemCalibrationWindow : SettingWindow
{
  public SystemCalibrationWindow(NngCalibrationRole role)
    : base(false)
  {
    this.InitializeComponent();
    this._ViewModel = new SystemCalibrationViewModel(role);
  }
}
