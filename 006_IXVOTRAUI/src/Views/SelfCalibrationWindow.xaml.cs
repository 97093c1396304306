/*
 * Code-behind for a setting window that builds its layout and passes the self-calibration flag and
 * the calibration role to a new SelfCalibrationViewModel.
 */
#pragma warning disable

using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;

#nullable enable
namespace IXVOTRA.UI.Views;

public partial class SelfCalibrationWindow : SettingWindow
{
  public SelfCalibrationWindow(bool isSelfCalibration, NngCalibrationRole role)
    : base(false)
  {
    this.InitializeComponent();
    this._ViewModel = new SelfCalibrationViewModel(isSelfCalibration, role);
  }
}
