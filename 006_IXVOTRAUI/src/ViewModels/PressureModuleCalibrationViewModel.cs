/*
 * Lists the pressure modules that can be system-calibrated and opens a command list window for the
 * one the user picks. The constructor stores the role and fills SysCalibrationInfoInfoList once
 * from ModuleAPI.GetCalibrationPMs. SysCalibration hands the role and the chosen entry to
 * SysCalCommandListWindow. Each entry also carries rounded range text and corner and separator
 * styling that depends on its position in the list.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureModuleCalibrationViewModel : WindowViewModelBase
    {
        private NngCalibrationRole Role;
        private ObservableCollection<SysCalibrationModuleInfo> _SysCalibrationInfoList = new ObservableCollection<SysCalibrationModuleInfo>();
        /// <summary>
        /// Filled once by InitSysCalibrationInfo, which appends to the existing collection rather
        /// than replacing it.
        /// </summary>
        public ObservableCollection<SysCalibrationModuleInfo> SysCalibrationInfoInfoList
        {
            get => _SysCalibrationInfoList;
            set
            {
                SetProperty(ref _SysCalibrationInfoList, value);
            }
        }

        public ICommand SysCalibrationCommand { get; set; }
        public PressureModuleCalibrationViewModel(NngCalibrationRole role)
        {
            Role = role;
            // The command parameter is the list entry that was clicked.
            SysCalibrationCommand = new RelayCommand<SysCalibrationModuleInfo>(SysCalibration);
            InitSysCalibrationInfo();
        }
        private void SysCalibration(SysCalibrationModuleInfo obj)
        {
            // The cast converts the role by its numeric value into the core calibration role type
            // the window expects.
            SysCalCommandListWindow window = new SysCalCommandListWindow((Obdalio.Core.CalibrationRole)Role, obj);
            window.ShowDialog();
        }
        private void InitSysCalibrationInfo()
        {
            // A null result leaves the list empty.
            var data = ModuleAPI.GetCalibrationPMs();
            if (data != null)
            {
                // Reset for each module, so only a module that qualifies is marked as
                // supporting single-point calibration.
                bool isSupportSinglePointCalibration = false;
                foreach (var pm in data.Modules)
                {
                    isSupportSinglePointCalibration = false;
                    // A module qualifies when its inner pressure type is absolute or its board
                    // type is PM_PT_Lo or Inner.
                    if (pm.InnerPType == Obdalio.Core.PressureType.Absolute || pm.PMType == BoardPMType.PM_PT_Lo || pm.PMType == BoardPMType.Inner)
                        isSupportSinglePointCalibration = true;

                    // RangWithoutUnit rounds both bounds to two decimals, so Lrv -0.123 and Urv
                    // 100.456 give "(-0.12 ~ 100.46)".
                    SysCalibrationInfoInfoList.Add(new SysCalibrationModuleInfo()
                    {
                        ID = pm.Id,
                        RangText = pm.InnerRangText,
                        CalModuleType = pm.PMType,
                        ModuleIndex = pm.ModuleIndex,
                        Unit = pm.UnitText,
                        Lrv = pm.Lrv,
                        Urv = pm.Urv,
                        UnitId = pm.UnitID,
                        IsSupportSinglePointCalibration = isSupportSinglePointCalibration,
                        IsMultiRange = pm.IsMultiRange,
                        RangWithoutUnit = $"({Math.Round(pm.Lrv, 2)} ~ {Math.Round(pm.Urv, 2)})",
                        PMType = pm.PMType,
                    });
                    // The entry just appended is this module, so Inner modules get the prefix on
                    // their own range text: "X" becomes "Inner&X".
                    if (pm.PMType == BoardPMType.Inner)
                    {
                        var matInfo = SysCalibrationInfoInfoList.LastOrDefault();
                        matInfo.RangText = matInfo.RangText.Insert(0, "Inner&");
                    }
                }

                // A single entry gets all four corners rounded and no separator. With more
                // entries, the first gets top corners and the last gets bottom corners and no
                // separator. With three entries, only index 0 and index 2 are changed.
                if (SysCalibrationInfoInfoList != null && SysCalibrationInfoInfoList.Count > 0)
                {
                    if (SysCalibrationInfoInfoList.Count == 1)
                    {
                        SysCalibrationInfoInfoList[0].IsShowSplitOffline = false;
                        SysCalibrationInfoInfoList[0].StrCornerRadius = "5,5,5,5";
                    }
                    else
                    {
                        SysCalibrationInfoInfoList[0].StrCornerRadius = "5,5,0,0";
                        SysCalibrationInfoInfoList[SysCalibrationInfoInfoList.Count - 1].IsShowSplitOffline = false;
                        SysCalibrationInfoInfoList[SysCalibrationInfoInfoList.Count - 1].StrCornerRadius = "0,0,5,5";
                    }

                }

            }

        }
    }
}
