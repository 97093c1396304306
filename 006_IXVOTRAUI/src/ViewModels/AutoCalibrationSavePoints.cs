/*
 * Holds one module's multipoint calibration rows for display: a collection of MultipointCalInfo
 * items plus range texts, unit, ID and module type. Each of these properties raises
 * PropertyChanged through ObservableObject. ModuleIndex and IsMultiRange are public fields, so
 * changing them raises no notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;

using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.ViewModels
{
    public class AutoCalibrationSavePoints : ObservableObject
    {
        /// <summary>
        /// ModuleIndex可以作为一个board_id标识
        /// </summary>
        public int ModuleIndex = 0;
        /// <summary>
        /// Starts as an empty collection. Item changes happen on the same instance, and only
        /// replacing it goes through SetProperty.
        /// </summary>
        public ObservableCollection<MultipointCalInfo> MultipointCalInfos
        {
            get=>_MultipointCalInfos;
            set { SetProperty(ref _MultipointCalInfos, value); }
        }
        public string RangeText { get { return _RangeText; } set { SetProperty(ref _RangeText, value); } }
        public string RangeText1 { get { return _RangeText1; } set { SetProperty(ref _RangeText1, value); } }
        public string RangeText2 { get { return _RangeText2; } set { SetProperty(ref _RangeText2, value); } }
        public string Unit { get { return _Unit; } set { SetProperty(ref _Unit, value); } }
        /// <summary>
        /// Defaults to false and is set without notification.
        /// </summary>
        public bool IsMultiRange = false;
        public string ID { get { return _ID; } set { SetProperty(ref _ID, value); } }
        /// <summary>
        /// 变送器类型
        /// </summary>
        public BoardPMType CalModuleType
        {
            get { return _CalModuleType; }
            set
            {
                SetProperty(ref _CalModuleType, value);
            }
        }

        private ObservableCollection<MultipointCalInfo> _MultipointCalInfos = new ObservableCollection<MultipointCalInfo>();
        private string _RangeText;
        private string _RangeText1;
        private string _RangeText2;
        private string _Unit;
        /// <summary>
        /// ID starts as an empty string, while the range texts and Unit start as null.
        /// </summary>
        private string _ID = "";
        private BoardPMType _CalModuleType;
    }
}
