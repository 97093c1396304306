/*
 * Loads the calibration records of one record type from the module API and turns them into display
 * rows. It also lets the user open a module record's points or delete every record of that type.
 * The constructor sets the role-derived manufacturer flag and the arrow visibility before
 * InitRecordInfos runs. InitRecordInfos reads the records in reverse order and styles each row by
 * its position. DeleteRecords and CheckRecordInfo both act on the record type stored at
 * construction, so one view model serves exactly one type.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class CalibrationRecordDisplayViewModel : WindowViewModelBase
    {
        NngCalibrationRole _Role;
        bool isMfr=false;
        CalibrationRecordType _RecodType;

        public CalibrationRecordDisplayViewModel(CalibrationRecordType recodType, NngCalibrationRole Role)
        {

            _Role = Role;
            _RecodType = recodType;
            IsShowRightArrow = _RecodType == CalibrationRecordType.Module;
            // Any role other than User counts as manufacturer. This flag chooses which record set
            // DeleteCalibrationRecords removes, and it matches the flag InitRecordInfos computes
            // for reading.
            isMfr = _Role != NngCalibrationRole.User;

            CheckRecordInfoCommand = new RelayCommand<CalibrationRecordInfo>(CheckRecordInfo);
            DeleteCommand = new RelayCommand(DeleteRecords);

            // Runs after the commands are created. It replaces CalibrationRecordInfos with a new
            // collection instead of adding to an existing one.
            InitRecordInfos(recodType);

        }


        ObservableCollection<CalibrationRecordInfo> _CalibrationRecordInfos;
        public ObservableCollection<CalibrationRecordInfo> CalibrationRecordInfos 
        { 
            get=>_CalibrationRecordInfos; 
            set=>SetProperty(ref _CalibrationRecordInfos, value); 
        }

        bool _IsShowRightArrow;
        public bool IsShowRightArrow
        {
            get => _IsShowRightArrow;
            set => SetProperty(ref _IsShowRightArrow, value);
        }

        public ICommand CheckRecordInfoCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }

        private void DeleteRecords()
        {
            var lanres = LanguageHelper.LanguageResource;

            var dlg = new QuestionDialog(lanres[LanKeyStrings.LAN_Tip].ToString(), lanres[LanKeyStrings.LAN_SureDeleteAllRecords].ToString(), "", "");
            // Deletion happens only on an explicit true; cancelling or closing the dialog leaves
            // the records alone.
            if (dlg.ShowDialog() == true)
            {
                ModuleAPI.DeleteCalibrationRecords(isMfr, _RecodType);
                // The displayed list is emptied locally instead of being read again from the
                // module.
                CalibrationRecordInfos.Clear();
            }
        }
        private void InitRecordInfos(CalibrationRecordType recodType)
        {
            bool temp = _Role != NngCalibrationRole.User;
            // The request carries the manufacturer flag and the record type, so user and
            // manufacturer records are read separately.
            NngCalibrationRecordType typenameType = new NngCalibrationRecordType() { IsMfr = temp, Value = recodType };
            var cdInfos = ModuleAPI.ReadCalibrationRecords(typenameType);

            var productInfo = IXVOTRA.NngClient.API.SystemAPI.GetProductInfo();
            var temphost = productInfo.Host.SN.Length == 0 ? "IXVOTRA" : productInfo.Host.SN;

            CalibrationRecordInfos = new ObservableCollection<CalibrationRecordInfo>();
            var lanres = LanguageHelper.LanguageResource;
            // Walks the records backwards, so the last stored record is shown first. With three
            // records, index 2 becomes the top row with corners "5,5,0,0" and no separator, index
            // 1 gets "0,0,0,0" and a separator, and index 0 gets "0,0,5,5" and no separator. A
            // single record takes the first branch, so it gets only top corners and no separator.
            for (int i = cdInfos.CalRecords.Count - 1; i >= 0; i--)
            {
                var r = new CalibrationRecordInfo();

                var item = cdInfos.CalRecords[i];

                r.CalibrationDate = item.CalibrationDate;
                // Shows the localized module label followed by the raw record ID in parentheses.
                r.ID = lanres[LanKeyStrings.LAN_Module] + " (" + item.ID + ")";
                r.RecordInfo = item.Name;
                r.CalibrationPoints = new ObservableCollection<CalibrationRecordData>();
                r.IsShowSplitOffline = i != cdInfos.CalRecords.Count - 1;
                if (i == cdInfos.CalRecords.Count - 1)
                {
                    r.StrCornerRadius = "5,5,0,0";
                }
                else if (i == 0)
                {
                    // Overrides the true set above, so only middle rows show a separator.
                    r.IsShowSplitOffline = false;
                    r.StrCornerRadius = "0,0,5,5";
                }
                else
                {
                    r.StrCornerRadius = "0,0,0,0";
                }

                // A record with no values still gets a row, but its point list stays empty.
                if (item.CalibrationValues != null)
                {
                    foreach (var t in item.CalibrationValues)
                    {
                        bool check = double.TryParse(t.StandardValues, out var points);
                        bool check1 = double.TryParse(t.IndicatingValues, out var points1);
                        // A pair is skipped unless both strings parse as doubles, so a row can
                        // hold fewer points than its record.
                        if (check && check1)
                        {
                            r.CalibrationPoints.Add(new CalibrationRecordData(points, points1));
                        }
                    }
                }

                CalibrationRecordInfos.Add(r);

            }
        }
        /// <summary>
        /// Opens the detail window only for Module records; for other types a click does nothing,
        /// which matches IsShowRightArrow being false.
        /// </summary>
        private void CheckRecordInfo(CalibrationRecordInfo obj)
        {
            if (_RecodType == CalibrationRecordType.Module)
            {
                CalibrationRecordDatasWindow win = new CalibrationRecordDatasWindow(obj);
                win.ShowDialog();
            }
        }
    }

    /// <summary>
    /// One display row, bound by the view. StrCornerRadius holds four comma-separated values, and
    /// IsShowSplitOffline defaults to true until InitRecordInfos sets it.
    /// </summary>
    public class CalibrationRecordInfo : ObservableObject
    {
        string _RecordInfo;
        public string RecordInfo
        {
            get => _RecordInfo;
            set => SetProperty(ref _RecordInfo, value);
        }

        string _ID;
        public string ID
        {
            get => _ID;
            set => SetProperty(ref _ID, value);
        }

        string _CalibrationDate;
        public string CalibrationDate
        {
            get => _CalibrationDate;
            set => SetProperty(ref _CalibrationDate, value);
        }

        ObservableCollection<CalibrationRecordData> _CalibrationPoints;
        public ObservableCollection<CalibrationRecordData> CalibrationPoints
        {
            get=>_CalibrationPoints;
            set=>SetProperty(ref _CalibrationPoints, value); 
        }

        string _StrCornerRadius;
        public string StrCornerRadius
        {
            get=>_StrCornerRadius;
            set=>SetProperty(ref _StrCornerRadius, value);  
        }

        bool _IsShowSplitOffline = true;
        public bool IsShowSplitOffline
        {
            get=>_IsShowSplitOffline; 
            set=>SetProperty(ref _IsShowSplitOffline, value); 
        }
    }
    /// <summary>
    /// One calibration point pair. Note the constructor takes the standard value first and the
    /// indicating value second.
    /// </summary>
    public class CalibrationRecordData : ObservableObject
    {
        public CalibrationRecordData(double standard, double indicate) 
        {
            IndicatingPoint = indicate;
            StandardPoint = standard;
        }
        
        
        double _StandardPoint;
        public double StandardPoint
        {
            get=>_StandardPoint;
            set=>SetProperty(ref _StandardPoint, value);
        }

        double _IndicatingPoint; 
        public double IndicatingPoint
        {
            get => _IndicatingPoint;
            set => SetProperty(ref _IndicatingPoint, value);
        }
    }
}
