/*
 * One row of a multipoint calibration table. It holds an ID, the calibration point, the standard
 * and real values as text, and active and stable flags. Each property raises PropertyChanged
 * through ObservableObject, so bound views refresh when a value changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IXVOTRA.UI.ViewModels
{
    public class MultipointCalInfo: ObservableObject
    {
        public int ID { get { return _ID; } set { SetProperty(ref _ID, value); } }
        public string CalibrationPoint { get { return _CalibrationPoint; } set { SetProperty(ref _CalibrationPoint, value); } }
        public string StandardCalValue { get { return _StandardCalValue; } set { SetProperty(ref _StandardCalValue, value); } }
        public string RealCalValue { get { return _RealCalValue; } set { SetProperty(ref _RealCalValue, value); } }
        /// <summary>
        /// Both flags default to false until set.
        /// </summary>
        public bool IsActive { get { return _IsActive; } set { SetProperty(ref _IsActive, value); } }
        public bool IsStable { get { return _IsStable; } set { SetProperty(ref _IsStable, value); } }

        private int _ID;
        private string _CalibrationPoint;
        private string _StandardCalValue;
        private string _RealCalValue;
        private bool _IsActive;
        private bool _IsStable;
    }
}
