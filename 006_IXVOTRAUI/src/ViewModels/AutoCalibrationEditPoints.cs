/*
 * Holds the bound state for editing one module's calibration points. It keeps a collection of
 * CalEditPoint rows, the selected grid row, three range texts, a unit, an ID and the transmitter
 * module type, and each is set through SetProperty from WindowViewModelBase. Lrv and Urv are plain
 * auto-properties that bypass SetProperty.
 */
using System.Collections.ObjectModel;

using IXVOTRA.UI.MasterStyle;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.ViewModels
{
    public class AutoCalibrationEditPoints : WindowViewModelBase
    {
        #region 编辑量程用关联属性
        /// <summary>
        /// Starts as an empty collection, not null. Replacing it goes through SetProperty, while
        /// adding rows changes the same ObservableCollection.
        /// </summary>
        public ObservableCollection<CalEditPoint> EditPoints
        {
            get { return _EditPoints; }
            set { SetProperty(ref _EditPoints, value); }
        }
        /// <summary>
        /// Defaults to 0, the first row.
        /// </summary>
        public int GridSelIndex
        {
            get { return _GridSelIndex; }
            set { SetProperty(ref _GridSelIndex, value); }
        }
        public string RangeText { get { return _RangeText; } set { SetProperty(ref _RangeText, value); } }
        public string RangeText1 { get { return _RangeText1; } set { SetProperty(ref _RangeText1, value); } }
        public string RangeText2 { get { return _RangeText2; } set { SetProperty(ref _RangeText2, value); } }
        public string Unit { get { return _Unit; } set { SetProperty(ref _Unit, value); } }  
        /// <summary>
        /// ID starts as an empty string, while the range texts and Unit start as null.
        /// </summary>
        public string ID { get { return _ID; } set { SetProperty(ref _ID, value); } }
        /// <summary>
        /// 变送器类型
        /// </summary>
        public BoardPMType CalModuleType
        {
            get { return _CalModuleType; }
            set { SetProperty(ref _CalModuleType, value); }
        } 
        /// <summary>
        /// Lrv and Urv default to 0 and are set without SetProperty.
        /// </summary>
        public double Lrv
        {
            get;
            set;
        }
        public double Urv
        {
            get; set;
        }
        private ObservableCollection<CalEditPoint>  _EditPoints = new ObservableCollection<CalEditPoint>();
        private int _GridSelIndex;
        private string _RangeText;
        private string _RangeText1;
        private string _RangeText2;
        private string _Unit;
        private string _ID = "";
        private BoardPMType _CalModuleType;
        #endregion 编辑量程用关联属性
    }
}
