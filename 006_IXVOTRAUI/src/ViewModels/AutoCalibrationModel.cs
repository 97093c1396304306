/*
 * Groups the data of one automatic calibration run. It holds edit-point view models and module
 * info for each detected module, the standard module, a timeout kept as text, a height correction
 * and the calibration role. Properties that use SetProperty raise PropertyChanged through
 * ObservableObject. HeightCorrection and the public Role field do not.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System.Collections.Generic;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    public class AutoCalibrationModel:ObservableObject
    {
        /// <summary>
        /// These are plain Lists, so only replacing a whole list is announced, not adding or
        /// removing items.
        /// </summary>
        public List<AutoCalibrationEditPoints> DetectedCalPMPoints
        {
            get { return _DetectedCalPMPoints; }
            set { SetProperty(ref _DetectedCalPMPoints, value); }
        }
        public List<SysCalibrationModuleInfo> DetectedCalPMs
        {
            get { return _DetectedCalPMs; }
            set { SetProperty(ref _DetectedCalPMs, value); }
        }
        public SysCalibrationModuleInfo StandardCalPM
        {
            get { return _StandardCalPM; }
            set { SetProperty(ref _StandardCalPM, value); }
        }
        public string TimeoutInterval
        {
            get { return _TimeoutInterval; }
            set { SetProperty(ref _TimeoutInterval, value); }
        }
        public HeightCorrection HeightCorrection
        {
            get; set;
        }
        /// <summary>
        /// Public field with a default of User, changed without notification.
        /// </summary>
        public CalibrationRole Role =  CalibrationRole.User;
        private List<AutoCalibrationEditPoints> _DetectedCalPMPoints = new List<AutoCalibrationEditPoints>();
        private List<SysCalibrationModuleInfo> _DetectedCalPMs = new List<SysCalibrationModuleInfo>();
        private SysCalibrationModuleInfo _StandardCalPM = new SysCalibrationModuleInfo();
        /// <summary>
        /// Defaults to the text "15". The value is a string, so callers must parse it before use.
        /// </summary>
        private string _TimeoutInterval = "15";
    }
}
