/*
 * Lists the stored calibration points, date and unit of one module and lets the user open the
 * point editor from that list. The constructor keeps the module info, role and single-calibration
 * flag, then loads the points at once. EditCalPoint opens the editor modally and reloads
 * afterwards, so the list reflects whatever the editor stored. Each load that passes the null
 * check replaces MultipointCalInfos with a new collection and falls back to one placeholder row
 * when nothing is read.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.ObjectModel;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    internal class SysCalMultipointHistoryViewModel : WindowViewModelBase
    {
        private SysCalibrationModuleInfo _SysCalibrationInfo;
        private string _Unit;
        private string _CalibrationDate = "----------";
        private ObservableCollection<MultipointCalInfo> _MultipointCalInfos;
        public SysCalibrationModuleInfo SysCalibrationInfo { get => _SysCalibrationInfo; set => SetProperty(ref _SysCalibrationInfo, value); }
        /// <summary>
        /// 标定值单位
        /// </summary>
        public string Unit { get => _Unit; set => SetProperty(ref _Unit, value); }
        /// <summary>
        /// 历史标定记录信息
        /// </summary>
        public ObservableCollection<MultipointCalInfo> MultipointCalInfos { get => _MultipointCalInfos; set => SetProperty(ref _MultipointCalInfos, value); }
        /// <summary>
        /// 校准日期
        /// </summary>
        public string CalibrationDate { get => _CalibrationDate; set => SetProperty(ref _CalibrationDate, value); }

        /// <summary>
        /// 编辑标定点击事件
        /// </summary>
        public System.Windows.Input.ICommand EditCalPointCommand { get; set; }

        public CalibrationRole Role = CalibrationRole.User;
        /// <summary>
        /// This flag is only forwarded to the edit window and does not change how points are read
        /// here.
        /// </summary>
        private bool IsSingleCalibration;

        public SysCalMultipointHistoryViewModel(SysCalibrationModuleInfo info, CalibrationRole role, bool isSingleCal = false)
        {
            SysCalibrationInfo = info;
            Role = role;
            IsSingleCalibration = isSingleCal;
            EditCalPointCommand = new RelayCommand(EditCalPoint);
            InitCalibrationPoint();
        }

        /// <summary>
        /// 标定
        /// </summary>
        private void EditCalPoint()
        {
            if (SysCalibrationInfo == null) return;
            // Exceptions from opening the editor are swallowed, so a failing editor leaves the
            // list as it was.
            try
            {
                SysCalPointEditWindow calibration = new SysCalPointEditWindow(SysCalibrationInfo, Role, IsSingleCalibration);
                calibration.ShowDialog();
                InitCalibrationPoint();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 初始化标定点
        /// </summary>
        private bool InitCalibrationPoint()
        {
            // With no module info the existing collection is left untouched, so after the
            // constructor's call it stays null.
            if (_SysCalibrationInfo == null) return false;

            try
            {
                MultipointCalInfos = new ObservableCollection<MultipointCalInfo>();
                // The role and the module's multi-range flag choose which set is read. A null
                // result leaves the new collection empty, so the placeholder row below is added.
                NngComm.BusinessModel.Module.NngCalPointList? list = ModuleAPI.ReadCalPointList(SysCalibrationInfo.ModuleIndex, Role, SysCalibrationInfo.IsMultiRange);
                if (list != null)
                {
                    CalibrationDate = list.CalDate;
                    Unit = list.UnitText;
                    for (int i = 0; i < list.PointList.Count; i++)
                    {
                        // Each row's ID is its position in the read list; for example, the third
                        // point gets ID 2. The point label is fixed at "---" and both state flags
                        // start false.
                        MultipointCalInfos.Add(
                        new MultipointCalInfo()
                        {
                            ID = i,
                            CalibrationPoint = "---",
                            RealCalValue = list.PointList[i].CalValue,
                            StandardCalValue = list.PointList[i].RefValue,
                            IsActive = false,
                            IsStable = false
                        });
                    }
                }
            }

            catch (System.Exception)
            {
                // This returns before the placeholder step, so a failed read can leave an empty or
                // partly filled collection.
                return false;
            }

            // An empty result, from a null list or zero points, shows one dashed row and resets
            // the date to its dashed default.
            if (MultipointCalInfos.Count == 0)
            {
                MultipointCalInfos.Add(
                new MultipointCalInfo()
                {
                    ID = 0,
                    CalibrationPoint = "---",
                    RealCalValue = "---",
                    StandardCalValue = "---",
                    IsActive = false,
                    IsStable = false
                });
                CalibrationDate = "----------";
            }
            return true;
        }
    }

}
