/*
 * Runs a point-by-point calibration of one electrical channel. The constructor builds one grid row
 * per calibration point from the module info and subscribes to live data, so the active row's
 * reading keeps updating. The next and previous commands move the single active row through the
 * grid; moving forward is blocked when the reading deviates too far from the standard value, and
 * each move recomputes CalibrationMode from the row's position. The operator may type a standard
 * value for the active row within a window around its nominal point. Saving sends every numeric
 * row to the device in one write, and both a successful save and a confirmed exit unsubscribe from
 * live data before closing.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Framework;
using Obdalio.DotNetEx;
using IXVOTRA.NngComm.BusinessModel.Electrical;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 设置多点校准业务在UI层的viewmodel
    /// </summary>
    public class ElectricalCalibrationMultipointViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// 用户角色
        /// </summary>
        private NngCalibrationRole _Role = new NngCalibrationRole();

        private string _Title = string.Empty;
        /// <summary>
        /// 窗体标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }


        /// <summary>
        /// 模块信息
        /// </summary>
        private ElectricalModuleInfo _ModuleInfo;

        /// <summary>
        /// One row per calibration point. Only the first row starts active and every move
        /// deactivates one row before activating its neighbour, so at most one row is active; that
        /// row receives live readings and accepts standard-value entry.
        /// </summary>
        private ObservableCollection<MultipointCalInfo> _MultipointCalInfos = new ObservableCollection<MultipointCalInfo>();

        /// <summary>
        /// 多点校准信息
        /// </summary>
        public ObservableCollection<MultipointCalInfo> MultipointCalInfos
        {
            get { return _MultipointCalInfos; }
            set { SetProperty(ref _MultipointCalInfos, value); }
        }

        private string _CalibrationUnit = string.Empty;
        /// <summary>
        /// 单位
        /// </summary>
        public string CalibrationUnit
        {
            get { return _CalibrationUnit; }
            set { SetProperty(ref _CalibrationUnit, value); }
        }


        private string _CalibrationDate = "yyyy-mm-dd";
        /// <summary>
        /// 校验日期
        /// </summary>
        public string CalibrationDate
        {
            get { return _CalibrationDate; }
            set { SetProperty(ref _CalibrationDate, value); }
        }

        /// <summary>
        /// Starts at 1 because the first row starts active; after that only UpdateCalibrationMode
        /// changes it, and StandardValueSel refuses entry while it is 0.
        /// </summary>
        private int _CalibrationMode = 1;
        /// <summary>
        /// 校准模式
        /// 0：禁用所有；1：启用下点；2：启用上点和下点；3：启用上点
        /// </summary>
        public int CalibrationMode
        {
            get { return _CalibrationMode; }
            set { SetProperty(ref _CalibrationMode, value); }
        }


        /// <summary>
        /// Recomputed from the IsActive flags at the start of each navigation, so it follows the
        /// grid's real state.
        /// </summary>
        private int _GridSelIndex = 0;
        /// <summary>
        /// 选中的表格下标
        /// </summary>
        public int GridSelIndex
        {
            get { return _GridSelIndex; }
            set { SetProperty(ref _GridSelIndex, value); }
        }


        /// <summary>
        /// 下点
        /// </summary>
        public ICommand NextPointCommand { get; set; }

        /// <summary>
        /// 上点
        /// </summary>
        public ICommand LastPointCommand { get; set; }

        /// <summary>
        /// 保存校准
        /// </summary>
        public ICommand SaveCalCommand { get; set; }

        /// <summary>
        /// 输入标准值
        /// </summary>
        public ICommand StadardValueSelCommand { get; set; }

        /// <summary>
        /// 退出
        /// </summary>
        public ICommand ExitCommand { get; set; }

        /// <summary>
        /// The rows are built before the live-data subscription, so the first reading already finds
        /// an active row.
        /// </summary>
        public ElectricalCalibrationMultipointViewModel(NngCalibrationRole role, ElectricalModuleInfo info)
        {
            NextPointCommand = new RelayCommand(NextPoint);
            LastPointCommand = new RelayCommand(LastPoint);
            SaveCalCommand = new RelayCommand(SaveCal);
            StadardValueSelCommand = new RelayCommand<MultipointCalInfo>(StandardValueSel);
            ExitCommand = new RelayCommand(ExitCalibration);
            _Role = role;
            _ModuleInfo = info;
            Title = info.ValueUnitText;
            InitCalibrationPoints();

            // The handler is removed only on a confirmed exit or a successful save; a failed save
            // keeps receiving readings.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }




        /// <summary>
        /// 获取实时测量值的回调
        /// </summary>
        /// <param name="liveData"></param>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData? liveData)
        {
            if (liveData != null)
            {
                foreach (var item in MultipointCalInfos)
                {
                    if (item.IsActive)
                    {
                        // Only the first ElectricalInfo entry is read, formatted to the module's
                        // Accuracy decimals. Inactive rows keep their last reading, so each
                        // earlier point holds the value frozen when the operator moved on, and
                        // that is what SaveCal sends.
                        item.RealCalValue = XConvert.ToString(liveData.ElectricalInfo[0].Value, _ModuleInfo.Accuracy, true);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化校准点
        /// </summary>
        /// <returns></returns>
        private bool InitCalibrationPoints()
        {
            if (_ModuleInfo == null) return false;
            try
            {
                // For example, Unit "V" gives "(V)".
                CalibrationUnit = "(" + _ModuleInfo.Unit + ")";

                for (int i = 0; i < _ModuleInfo.Points.Count; i++)
                {
                    // IDs are 1-based. The nominal point and the default standard value are both
                    // the point rounded to Accuracy decimals, and the reading starts at "0.000"
                    // until live data arrives.
                    MultipointCalInfos
                        .Add(new MultipointCalInfo
                        {
                            ID = (i + 1),
                            CalibrationPoint = Math.Round(_ModuleInfo.Points[i], _ModuleInfo.Accuracy).ToString(),
                            StandardCalValue = Math.Round(_ModuleInfo.Points[i], _ModuleInfo.Accuracy).ToString(),
                            RealCalValue = "0.000",
                            IsActive = i == 0 ? true : false,
                            IsStable = false
                        });
                }
            }
            catch (Exception)
            {
                // If an exception is thrown while building rows (for example, Math.Round rejects a
                // decimals count outside 0 to 15), the rows added so far remain and the
                // placeholder step below is skipped.
                return false;
            }

            if (MultipointCalInfos.Count == 0)
            {
                // The placeholder row is inactive and its "- -" strings do not parse. As a result,
                // both navigation commands return early, standard entry is refused and SaveCal
                // sends no points.
                MultipointCalInfos.Add(new MultipointCalInfo
                {
                    ID = 0,
                    CalibrationPoint = "- -",
                    StandardCalValue = "- -",
                    RealCalValue = "- -",
                    IsActive = false,
                    IsStable = false
                });
            }
            return true;
        }

        /// <summary>
        /// 下点
        /// </summary>
        private void NextPoint()
        {
            MultipointCalInfo? currentItem = MultipointCalInfos.FirstOrDefault(o => o.IsActive);
            if (currentItem == null) return;

            GridSelIndex = MultipointCalInfos.IndexOf(currentItem);

            if (MultipointCalInfos.Count > 1 && GridSelIndex <= MultipointCalInfos.Count - 1)
            {
                // Both strings are parsed as float and widened to double for the check. The
                // reading is whatever live data last wrote into this row.
                float standardVal = float.Parse(currentItem.StandardCalValue);
                float refVal = float.Parse(currentItem.RealCalValue);

                // If the deviation is too large, a warning is shown and the active row stays where
                // it is.
                if (!CheckStandardDeviation(standardVal, refVal)) return;

                MultipointCalInfos[GridSelIndex].IsActive = false;
                // The current row is deactivated before the index is incremented and the next row
                // is activated, which keeps only one row active.
                MultipointCalInfos[++GridSelIndex].IsActive = true;

                UpdateCalibrationMode();
            }
        }

        /// <summary>
        /// 上点
        /// </summary>
        private void LastPoint()
        {
            MultipointCalInfo? currentItem = MultipointCalInfos.FirstOrDefault(o => o.IsActive);
            if (currentItem == null) return;

            GridSelIndex = MultipointCalInfos.IndexOf(currentItem);

            if (MultipointCalInfos.Count > 1 && GridSelIndex >= 1)
            {
                // The reading of the row being left is replaced with "---", which does not parse.
                // SaveCal therefore skips that row unless it is made active again and live data
                // refills it.
                MultipointCalInfos[GridSelIndex].RealCalValue = $"---";
                MultipointCalInfos[GridSelIndex].IsActive = false;
                MultipointCalInfos[--GridSelIndex].IsActive = true;

                UpdateCalibrationMode();
            }
        }

        /// <summary>
        /// 输入标准值
        /// </summary>
        private void StandardValueSel(MultipointCalInfo? info)
        {
            // Entry is allowed only on the active row and while CalibrationMode is not 0.
            if (!info.IsActive || CalibrationMode == 0) return;

            string strErrorTip = "";

            // The half-width of the allowed window is the span times the standard factor loaded by
            // the point-edit view model. Example: URV 30, LRV 0 and factor 0.05 give 1.5, so for
            // point 10 the keyboard accepts 8.5 to 11.5.
            double directPoint = Math.Abs(_ModuleInfo.URV - _ModuleInfo.LRV) * _ModuleInfo.CheckStandardFactor;
            double calPoint = double.Parse(info.CalibrationPoint);
            // The range is built from the nominal CalibrationPoint, not from the current
            // StandardCalValue, so repeated entries cannot drift the window.
            ValueRangeType valueRange = new(calPoint - directPoint, calPoint + directPoint, strErrorTip);

            DigitalKeyboard digital = new DigitalKeyboard("", valueRange, info.StandardCalValue.ToString());
            if ((bool)digital.ShowDialog() == true)
            {
                if (double.TryParse(digital.ReturnValue, out double resValue))
                {
                    // The value is formatted to Accuracy decimals and trailing zeros are stripped.
                    // With Accuracy 3, 2.5 becomes "2.500" and then "2.5", while 10 becomes
                    // "10.000", then "10." and then "10".
                    info.StandardCalValue = _ModuleInfo.Accuracy > 0
                        ? resValue.ToString($"F{_ModuleInfo.Accuracy}").TrimEnd('0').TrimEnd('.')
                        : resValue.ToString("F0");
                }
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        private void ExitCalibration()
        {
            var lan = LanguageHelper.LanguageResource;
            QuestionDialog dialog = new QuestionDialog(lan["LAN_Warning"], lan["LAN_CalAbortWarningMsg"]);
            // If the operator declines, the window stays open and the live-data subscription is
            // kept.
            if (dialog.ShowDialog() == false) return;

            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            // Passing false reports to the caller that nothing was saved.
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 保存本次校准
        /// </summary>
        private void SaveCal()
        {
            var lan = LanguageHelper.LanguageResource;
            QuestionDialog dialog = new QuestionDialog(lan["LAN_Save"], lan["LAN_IsSaveData"]);

            if ((bool)dialog.ShowDialog() == true)
            {
                // The request carries the device id, the calibration role and the channel type
                // taken from the module info.
                NngElectricalWriteCalibrationData calPoints = new NngElectricalWriteCalibrationData();
                calPoints.ElectricalUsbDeviceID = _ModuleInfo.ModuleId;
                calPoints.Role = _Role;
                calPoints.ChannelType = _ModuleInfo.ChannelType;
                calPoints.Points = new System.Collections.Generic.List<NngElectricalWriteCalibrationPoint>();
                // Rows whose strings parse back to doubles are sent in grid order; the
                // device receives pairs of standard value and live reading.
                for (int i = 0; i < MultipointCalInfos.Count; i++)
                {
                    if (!double.TryParse(MultipointCalInfos[i].StandardCalValue, out double standardValue)
                        || !double.TryParse(MultipointCalInfos[i].RealCalValue, out double realValue)) continue;
                    calPoints.Points.Add(new NngElectricalWriteCalibrationPoint
                    {
                        StandardValue = standardValue,
                        RealValue = realValue
                    });
                }
                // The write is a single call for all points; the result decides whether the window
                // closes.
                bool res = ElectricalAPI.WriteElectricalCalibrationData(calPoints);
                if (res)
                {
                    InformationDialog tip = new InformationDialog(
                        lan["LAN_Tip"],
                        CombineMultiLanguage(new List<string> { lan["LAN_Save"], lan["LAN_Successful"] })
                        , true);
                    tip.ShowDialog();

                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    // The handler is removed before closing so the closed view model stops
                    // updating rows; passing true reports a successful save.
                    RaiseCloseRequest(true);
                }
                else
                {
                    // On failure the window stays open with all rows intact, so the operator can
                    // retry.
                    InformationDialog tip = new InformationDialog(
                        lan["LAN_Tip"],
                        CombineMultiLanguage(new List<string> { lan["LAN_Save"], lan["LAN_Failed"] })
                        , false);
                    tip.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 更新校准模式
        /// </summary>
        private void UpdateCalibrationMode()
        {
            // The mode is derived from the active row's position. With 4 rows, index 0 gives 1,
            // index 1 or 2 gives 2, and index 3 gives 3. Because index 0 is checked first, a
            // single-row grid would get 1.
            if (GridSelIndex == 0)
            {
                CalibrationMode = 1;
            }
            else if (GridSelIndex == MultipointCalInfos.Count - 1)
            {
                CalibrationMode = 3;
            }
            else
            {
                CalibrationMode = 2;
            }
         }

        /// <summary>
        /// 检查误差是否在范围内
        /// </summary>
        /// <param name="standardVal"></param>
        /// <param name="refVal"></param>
        /// <returns></returns>
        private bool CheckStandardDeviation(double standardVal, double refVal)
        {
            // Example: URV 30, LRV 0 and CheckRealFactor 0.02 give a tolerance of 0.6. With a
            // standard value of 10, a reading of 10.5 passes and 10.7 fails; the comparison is
            // strict, so a deviation equal to the tolerance also fails.
            double directPoint = Math.Abs(_ModuleInfo.URV - _ModuleInfo.LRV) * _ModuleInfo.CheckRealFactor;
            if (Math.Abs(refVal - standardVal) < directPoint)
            {
                return true;
            }

            var lan = LanguageHelper.LanguageResource;
            WarningInfoDialog dialog = new WarningInfoDialog(
                lan["LAN_Warning"],
                lan["LAN_IndicatingValueDeviationTooLargeWarning"]);
            dialog.ShowDialog();
            return false;
        }
    }
}
