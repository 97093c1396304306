/*
 * Shows one calibration record and hides its data grid when the record has no calibration points.
 */
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    public class CalibrationRecordDatasViewModel : WindowViewModelBase
    {
        private CalibrationRecordInfo _RecordInfo;
        public CalibrationRecordInfo RecordInfo
        {
            get => _RecordInfo;
            set => SetProperty(ref _RecordInfo, value);
        }

        private bool _IsShowneDataGrid = true;
        public bool IsShowneDataGrid
        {
            get => _IsShowneDataGrid;
            set => SetProperty(ref _IsShowneDataGrid, value);
        }

        public CalibrationRecordDatasViewModel(CalibrationRecordInfo info)
        {
            RecordInfo = info;
            // Evaluated once here, so later changes to the points do not update it; a null record
            // or point list throws.
            IsShowneDataGrid = RecordInfo.CalibrationPoints.Count > 0;
        }
    }
}
