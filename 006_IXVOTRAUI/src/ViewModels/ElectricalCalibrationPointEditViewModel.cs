/*
 * Prepares one electrical channel for calibration and lists its calibration points. The
 * constructor first cancels zero on the device and, for every role other than Manufacturer, clears
 * the manufacturer calibration data. Only then does it read the points and the two check factors
 * for this role and channel type into the module info. Saving copies the grid's points back into
 * that same module info object and opens the multipoint window modally with it, where the factors
 * bound standard-value entry and the deviation check.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.Electrical;
using IXVOTRA.UI.Views;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 仪表校准-编辑校准点
    /// </summary>
    public class ElectricalCalibrationPointEditViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// 用户角色
        /// </summary>
        private NngCalibrationRole _Role = new NngCalibrationRole();

        /// <summary>
        /// 模块信息
        /// </summary>
        private ElectricalModuleInfo _ModuleInfo;

        private string _CalibrationUnit = string.Empty;
        /// <summary>
        /// 单位
        /// </summary>
        public string CalibrationUnit
        {
            get { return _CalibrationUnit; }
            set { SetProperty(ref _CalibrationUnit, value); }
        }


        private ObservableCollection<double> _Calpoints = new ObservableCollection<double>();
        /// <summary>
        /// 校准点
        /// </summary>
        public ObservableCollection<double> Calpoints
        {
            get { return _Calpoints; }
            set { SetProperty(ref _Calpoints, value); }
        }


        private int _GridSelIndex;
        /// <summary>
        /// 选中的表格下标
        /// </summary>
        public int GridSelIndex
        {
            get { return _GridSelIndex; }
            set { SetProperty(ref _GridSelIndex, value); }
        }




        /// <summary>
        /// 保存
        /// </summary>
        public ICommand SavePointCommand { get; private set; }

        /// <summary>
        /// 编辑
        /// </summary>
        public ICommand EditPointCommand { get; private set; }

        public ElectricalCalibrationPointEditViewModel(NngCalibrationRole role, ElectricalModuleInfo info)
        {
            //这两个方法是仪表独有的，为了安全，任何的进入校准模式都需要调用
            ElectricalAPI.SetElectricalCancelZero(info.ModuleId, info.Category);
            // The clear runs before InitCalibrationPoints, so the points read afterwards already
            // reflect it.
            if (role != NngCalibrationRole.Manufacturer)
            {
                ElectricalAPI.ClearElectricalCalibrationData(info.ModuleId, NngCalibrationRole.Manufacturer, info.ChannelType);
            }

            SavePointCommand = new RelayCommand(SavePoint);
            EditPointCommand = new RelayCommand<double>(EditPoint);
            _Role = role;
            _ModuleInfo = info;
            InitCalibrationPoints();
        }


        /// <summary>
        /// 初始化校准点
        /// </summary>
        /// <returns></returns>
        private bool InitCalibrationPoints()
        {
            if (_ModuleInfo == null) return false;

            // The points are requested for the caller's role, so different roles can see different
            // point lists for the same channel.
            NngElectricalCalibrationPoints points = ElectricalAPI.GetElectricalCalibrationPoints(_ModuleInfo.ModuleId, _Role, _ModuleInfo.ChannelType);

            CalibrationUnit = "(" + _ModuleInfo.Unit + ")";
            // Storing the factors on the module info is what lets the multipoint window compute
            // its entry window and its deviation tolerance.
            _ModuleInfo.CheckStandardFactor = points.CheckStandardFactor;
            _ModuleInfo.CheckRealFactor = points.CheckRealFactor;
            for (int i = 0; i < points.Points.Count; i++)
            {
                // Each point is rounded to the channel's decimals; for example, 9.99951 with
                // Accuracy 3 becomes 10.
                Calpoints.Add(Math.Round(points.Points[i], _ModuleInfo.Accuracy));
            }
            return true;
        }



        private void SavePoint()
        {
            // The list is replaced in place with the grid's current points, and the multipoint
            // view model builds its rows from this list.
            _ModuleInfo.Points.Clear();

            for (int i = 0; i < Calpoints.Count; i++)
            {
                _ModuleInfo.Points.Add(Calpoints[i]);
            }

            ElectricalCalibrationMultipointWindow multiPoints = new ElectricalCalibrationMultipointWindow(_Role, _ModuleInfo);
            // ShowDialog blocks until the multipoint window closes.
            var res = multiPoints.ShowDialog();
        }

        private void EditPoint(double value)
        {
            
        }
    }
}
