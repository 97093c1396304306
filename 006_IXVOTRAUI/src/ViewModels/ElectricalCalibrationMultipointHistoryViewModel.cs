/*
 * Shows the stored multipoint calibration of one electrical channel and opens the point-editing
 * window. The constructor loads the history once into MultipointCalInfos, together with the unit
 * and calibration date. StartCalibration opens the editor modally and does not reload the list
 * afterwards.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class ElectricalCalibrationMultipointHistoryViewModel : WindowViewModelMainBase
    {
        private NngCalibrationRole _Role;
        private ElectricalModuleInfo _ModuleInfo;

        public ElectricalCalibrationMultipointHistoryViewModel(NngCalibrationRole role, ElectricalModuleInfo info)
        {
            StartCalibrationCommand = new RelayCommand(StartCalibration);
            _Role = role;
            _ModuleInfo = info;
            Title = info.ValueUnitText;
            // The boolean result is ignored; the list's contents show what was loaded.
            InitCalibrationPoints();

        }

        private string _Title=string.Empty;
        public string Title { get => _Title; set => SetProperty(ref _Title, value); }

        ObservableCollection<MultipointCalInfo> _MultipointCalInfos = new ObservableCollection<MultipointCalInfo>();
        public ObservableCollection<MultipointCalInfo> MultipointCalInfos
        {
            get=>_MultipointCalInfos;  
            set=>SetProperty(ref _MultipointCalInfos, value); 
        }

        string _CalibrationUnit = string.Empty;
        public string CalibrationUnit
        {
            get=>_CalibrationUnit; 
            set=>SetProperty(ref _CalibrationUnit, value);
        }

        string _CalibrationDate = string.Empty;
        public string CalibrationDate
        {
            get => _CalibrationDate;
            set => SetProperty(ref _CalibrationDate, value);
        }


        public ICommand StartCalibrationCommand { get; set; }

        /// <summary>
        /// 取得计量通道标定信息
        /// </summary>
        private bool InitCalibrationPoints()
        {
            // With no module info the method returns before adding the placeholder row, so the
            // list stays empty.
            if(_ModuleInfo == null) { return false; }
            var data = ElectricalAPI.GetElectricalHistoricalCalibrationData(_ModuleInfo.ModuleId, _Role, _ModuleInfo.ChannelType);
            // Points are listed only when data came back and is flagged as having calibration
            // data; otherwise only the placeholder row below is added.
            if (data != null && data.HasCalibrationData)
            {
                CalibrationUnit = "(" + data.Channel.UnitName + ")";
                CalibrationDate = data.CalibrationDateTime;
                for (int i = 0; i < data.Points.Count; i++)
                {
                    MultipointCalInfos.Add(new MultipointCalInfo()
                    {
                        ID = i + 1,
                        CalibrationPoint = "- -",
                        StandardCalValue = data.Points[i].StandardValue.ToString(),
                        RealCalValue = data.Points[i].RealValue.ToString("#0.#######"),
                        IsActive = false,
                        IsStable = false
                    });
                }
            }
            // Adds a placeholder row with ID 0 and dashes, so the table always shows at least one
            // row when module info exists.
            if (MultipointCalInfos.Count == 0) MultipointCalInfos.Add(new MultipointCalInfo() { ID = 0, CalibrationPoint = "- -", StandardCalValue = "- -", RealCalValue = "- -", IsActive = false, IsStable = false });

            return true;
        }

        private void StartCalibration()
        {
            // The editor receives the same role and module, so it works on the channel shown here.
            var wind = new ElectricalCalibrationPointEditWindow(_Role, _ModuleInfo);
            wind.ShowDialog();
        }

    }


}
