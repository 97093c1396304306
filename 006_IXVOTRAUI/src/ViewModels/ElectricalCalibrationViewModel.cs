/*
 * Lists the calibratable channels of the first electrical USB device reported in live data and
 * opens the calibration command window for a chosen channel. ElectricalModuleInfo is the
 * per-channel record built here; it carries the id, decimals, range, unit and display styling, and
 * later view models add the check factors and points to it. InitData fills one record per channel,
 * picks an icon key by channel type and sets corner and separator styling by position in the list.
 * Selecting a channel sets the device's measurement item before opening the command window modally
 * with that same record.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using Microsoft.VisualBasic.Logging;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;



namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 仪表资源信息
    /// </summary>
    public class ElectricalModuleInfo : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        /// <summary>
        /// Taken from the device id, so every channel of one device shares it, and the channels are
        /// told apart by ChannelType.
        /// </summary>
        public string ModuleId { get; set; }
        /// <summary>
        /// The channel's decimals count, used both to round calibration points and to format live
        /// readings and standard values.
        /// </summary>
        public int Accuracy { get; set; }
        public int UnitId { get; set; }
        public ElectricalCalibrationChannelType ChannelType { get; set; }
        public ElectricalCategory Category { get; set; }
        /// <summary>
        /// This factor multiplies the span |URV - LRV| to give the half-width of the window in
        /// which a standard value may be entered.
        /// </summary>
        public double CheckStandardFactor { get; set; } //标准检查系数
        /// <summary>
        /// This factor multiplies the same span to give the largest allowed gap between a live
        /// reading and its standard value before moving to the next point.
        /// </summary>
        public double CheckRealFactor { get; set; } //检查系数

        /// <summary>
        /// 上限值
        /// </summary>
        public double URV { get; set; }

        /// <summary>
        /// 下限值
        /// </summary>
        public double LRV { get; set; }

        /// <summary>
        /// InitData fills this with URV formatted by "F", for example "30.00" for 30 under a
        /// culture with two default decimals.
        /// </summary>
        private string _Value = "---";
        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set { SetProperty(ref _Value, value); }
        }


        private string _Unit = "---";
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set { SetProperty(ref _Unit, value); }
        }

        private string _ValueUnitText = string.Empty;
        /// <summary>
        /// 值和单位
        /// </summary>
        public string ValueUnitText
        {
            // The getter ignores the backing field and always composes Value and Unit, for example
            // "30.00 V", so a value passed to the setter is not what is read back.
            get { return $"{Value} {Unit}"; }
            set { SetProperty(ref _ValueUnitText, value); }
        }

        private string _ModuleTypeImageStr = string.Empty;
        /// <summary>
        /// 模块类型图标
        /// </summary>
        public string ModuleTypeImageStr
        {
            get { return _ModuleTypeImageStr; }
            set { SetProperty(ref _ModuleTypeImageStr, value); }
        }


        private string _CalibrationDate = string.Empty;
        /// <summary>
        /// 校验日期
        /// </summary>
        public string CalibrationDate
        {
            get { return _CalibrationDate; }
            set { SetProperty(ref _CalibrationDate, value); }
        }

        /// <summary>
        /// InitData sets this to four comma-separated radii; items in the middle of the list keep
        /// the empty string.
        /// </summary>
        private string _StrCornerRadius = string.Empty;
        /// <summary>
        /// 边角指定
        /// </summary>
        public string StrCornerRadius
        {
            get { return _StrCornerRadius; }
            set { SetProperty(ref _StrCornerRadius, value); }
        }


        /// <summary>
        /// Stays true on every item except the last one, or the only one, which InitData clears.
        /// </summary>
        private bool _IsShowSplitOffline = true;
        /// <summary>
        /// 是否显示分割线和离线信息
        /// </summary>
        public bool IsShowSplitOffline
        {
            get { return _IsShowSplitOffline; }
            set { SetProperty(ref _IsShowSplitOffline, value); }
        }


        /// <summary>
        /// 校准点
        /// </summary>
        public List<double> Points { get; set; } = new List<double>();
    }

    /// <summary>
    /// 设置仪表校准业务在UIviewmodel
    /// </summary>
    public class ElectricalCalibrationViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// 用户角色
        /// </summary>
        private NngCalibrationRole _Role = new NngCalibrationRole();

        /// <summary>
        /// 模块信息
        /// </summary>
        private ObservableCollection<ElectricalModuleInfo> _ElectricalModuleInfoList = new ObservableCollection<ElectricalModuleInfo>();
        public ObservableCollection<ElectricalModuleInfo> ElectricalModuleInfoList
        {
            get { return _ElectricalModuleInfoList; }
            set { SetProperty(ref _ElectricalModuleInfoList, value); }
        }
        /// <summary>
        /// 进入校准通道
        /// </summary>
        public IRelayCommand SelectModuleCommand { get; private set; }

        /// <summary>
        /// The command is created before InitData, so it exists even when no device is found and
        /// the list stays empty.
        /// </summary>
        public ElectricalCalibrationViewModel(NngCalibrationRole role)
        {
            SelectModuleCommand = new RelayCommand<ElectricalModuleInfo>(SelectModule);
            _Role = role;
            InitData();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // If there is no electrical device, the method returns with an empty list and nothing
            // to select.
            if (ControllerAPI.GetLiveData().ElectricalUsbDeviceIDList == null || ControllerAPI.GetLiveData().ElectricalUsbDeviceIDList.Count == 0) return;

            // Only the first reported device is listed; any further devices are ignored here.
            string moduleId = ControllerAPI.GetLiveData().ElectricalUsbDeviceIDList[0];

            //获取当前模块信息
            var obj = ElectricalAPI.GetElectricalCalibrationChannelInfos(moduleId);
            for (int i = 0; i < obj.Channels.Count; i++)
            {
                ElectricalModuleInfo modInfo = new ElectricalModuleInfo();
                modInfo.ModuleId = obj.ElectricalUsbDeviceID;
                modInfo.Accuracy = obj.Channels[i].Decimals;
                modInfo.Value = obj.Channels[i].URV.ToString("F");
                modInfo.Unit = obj.Channels[i].UnitName;
                modInfo.ChannelType = obj.Channels[i].ChannelType;
                modInfo.Category = obj.Channels[i].Category;
                modInfo.URV = obj.Channels[i].URV;
                modInfo.LRV = obj.Channels[i].LRV;

                // Both voltage ranges share the voltage icon key. Channel types not listed here
                // keep an empty icon key.
                switch (obj.Channels[i].ChannelType)
                {
                    case ElectricalCalibrationChannelType.Voltage_0_30V:
                        modInfo.ModuleTypeImageStr = "electricalModule_VoltageMark_DrawingImage";
                        break;
                    case ElectricalCalibrationChannelType.Voltage_300_600V:
                        modInfo.ModuleTypeImageStr = "electricalModule_VoltageMark_DrawingImage";
                        break;
                    case ElectricalCalibrationChannelType.Current_0_300mA:
                        modInfo.ModuleTypeImageStr = "electricalModule_CurrentMark_DrawingImage";
                        break;
                    default:
                        break;
                }

                ElectricalModuleInfoList.Add(modInfo);
            }


            // With one channel, all four corners are rounded and its separator is hidden. With
            // several channels, the first gets top corners "8,8,0,0" and the last gets bottom
            // corners "0,0,8,8" and loses its separator.
            if (ElectricalModuleInfoList.Count == 1)
            {
                ElectricalModuleInfoList[0].StrCornerRadius = "8,8,8,8";
                ElectricalModuleInfoList[0].IsShowSplitOffline = false;
            }
            else if (ElectricalModuleInfoList.Count > 1)
            {
                ElectricalModuleInfoList[0].StrCornerRadius = "8,8,0,0";
                ElectricalModuleInfoList[ElectricalModuleInfoList.Count - 1].StrCornerRadius = "0,0,8,8";
                ElectricalModuleInfoList[ElectricalModuleInfoList.Count - 1].IsShowSplitOffline = false;
            }
        }

        private void SelectModule(ElectricalModuleInfo? moduleInfo)
        {
            //必须先设置测量项目
            ElectricalAPI.SetElectricalMeasurementItem(moduleInfo.ModuleId, moduleInfo.Category);

            // The record passed on is the same instance held in the list, so any points or factors
            // later stored on it are visible through this list item.
            ElectricalCalibrationCommandWindow window = new ElectricalCalibrationCommandWindow(_Role, moduleInfo);
            window.ShowDialog();
        }
    }
}
