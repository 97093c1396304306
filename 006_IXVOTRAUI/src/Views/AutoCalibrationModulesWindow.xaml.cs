/*
 * Setting window that hands the calibration role to a new modules view model and swallows touch
 * boundary feedback from its scroll viewer.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using IXVOTRA.UI.Views;
using System;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    public partial class AutoCalibrationModulesWindow : SettingWindow
    {
        public AutoCalibrationModulesWindow(IXVOTRA.Common.Enum.NngCalibrationRole Role)
            : base(false)
        {
            InitializeComponent();
            // The role is passed through unchanged, and the window keeps no other state of its
            // own.
            this._ViewModel = new AutoCalibrationModulesViewModel(Role);
        }
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
