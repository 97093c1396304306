/*
 * Builds and refreshes a page of statistics, running, external-pressure and electrical readings
 * from live controller frames, and lets the user choose which reading types are selected. The
 * constructor wires the commands and subscribes ReceiveLiveData to ControllerAPI.LiveDataReceived.
 * Each frame is handled on the UI thread. The first frame that carries a list builds that list
 * through GetExtendInfo, and later frames update the existing items in place, matched by type.
 * SelectItem limits how many types can be checked. SaveInfo sends the checked type names and
 * unsubscribes, and it runs from both GoBack and GoHomepage. The remaining commands pass zeroing,
 * reset and electrical requests to the controller APIs or open dialogs.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using LiveChartsCore.Defaults;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Obdalio.Core;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.Views;
using IXVOTRA.NngClient.Model;
using IXVOTRA.Common.Enum;
using Obdalio.Core.Switch;

namespace IXVOTRA.UI.ViewModels
{
    public class SelectExtendInfoViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// Latest frame received. It is assigned before GetExtendInfo runs, because the S1 case
        /// reads HasElecPressureRugulator from it. It is null until the first frame arrives.
        /// </summary>
        private IXVOTRA.NngClient.Model.LiveData _NngLiveData;

        private ObservableCollection<ExtendInfo> _StatisticsInfoList = new ObservableCollection<ExtendInfo>();
        public ObservableCollection<ExtendInfo> StatisticsInfoList
        {
            get { return _StatisticsInfoList; }
            set { SetProperty(ref _StatisticsInfoList, value); }
        }

        private ObservableCollection<ExtendInfo> _RunningInfoList = new ObservableCollection<ExtendInfo>();
        public ObservableCollection<ExtendInfo> RunningInfoList
        {
            get { return _RunningInfoList; }
            set { SetProperty(ref _RunningInfoList, value); }
        }

        private bool _IsShowExtModuleInfo = false;
        public bool IsShowExtModuleInfo
        {
            get { return _IsShowExtModuleInfo; }
            set { SetProperty(ref _IsShowExtModuleInfo, value); }
        }

        private ExtendInfo _ExtModuleInfo = new ExtendInfo();
        public ExtendInfo ExtModuleInfo
        {
            get { return _ExtModuleInfo; }
            set { SetProperty(ref _ExtModuleInfo, value); }
        }

        /// <summary>
        /// Set false on every frame whose pressure type is External. ExtZero checks it and returns
        /// early when it is false.
        /// </summary>
        private bool _ExtZeroEnabled = true;
        public bool ExtZeroEnabled
        {
            get { return _ExtZeroEnabled; }
            set { SetProperty(ref _ExtZeroEnabled, value); }
        }


        private ExtendInfo _CurrElectricalModuleInfo = new ExtendInfo();
        public ExtendInfo CurrElectricalModuleInfo 
        {
            get { return _CurrElectricalModuleInfo; }
            set { SetProperty(ref _CurrElectricalModuleInfo, value); }
        }
        private bool _IsShowElectricalModuleInfo = false;
        public bool IsShowElectricalModuleInfo
        {
            get { return _IsShowElectricalModuleInfo; }
            set { SetProperty(ref _IsShowElectricalModuleInfo, value); }
        }

        #region Command
        public IRelayCommand SelectItemCommand { get; set; }
        public IRelayCommand ResetExtendInfoCommand { get; set; }
        public IRelayCommand CleanupCommand { get; set; }
        public IRelayCommand ExtZeroCommand { get; set; }
        public IRelayCommand DetectionCommand { get; set; }
        public IRelayCommand SelectElectricalModuleCommand { get; set; }
        public IRelayCommand ElectricalZeroCommand { get; set; }
        public IRelayCommand ElectricalSetParamterCommand { get; set; } 
        #endregion
        /// <summary>
        /// Each command delegates to a private method below. The live-data subscription made here
        /// is removed only in SaveInfo.
        /// </summary>
        public SelectExtendInfoViewModel()
        {
            SelectItemCommand = new RelayCommand<ExtendInfo>(SelectItem);
            ResetExtendInfoCommand = new RelayCommand(ResetExtendInfo);
            CleanupCommand = new RelayCommand(Cleanup);
            ExtZeroCommand = new RelayCommand(ExtZero);
            DetectionCommand = new RelayCommand(Detection);
            SelectElectricalModuleCommand = new RelayCommand<ElectricalItem>(SelectElectricalModule);
            ElectricalZeroCommand = new RelayCommand(ElectricalZero);
            ElectricalSetParamterCommand = new RelayCommand(ElectricalSetParamter);

            // Frames keep updating this view model until GoBack or GoHomepage calls SaveInfo.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the body on the UI thread and blocks the calling thread until the
        /// body finishes. This is needed because the body changes collections and properties that
        /// the view binds to.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            App.Current.Dispatcher.Invoke(() =>
            {
                // This is re-evaluated on every frame, so the Ext zero button follows the current
                // pressure type.
                ExtZeroEnabled = liveData.PType != PressureType.External;

                _NngLiveData = liveData;
                // An empty list means this is the build pass. If the list stays empty because the
                // frame had no StatisticsInfo, the next frame tries to build it again.
                if (StatisticsInfoList.Count == 0)
                {
                    if (liveData.StatisticsInfo != null)
                    {
                        for (int i = 0; i < liveData.StatisticsInfo.Count; i++)
                        {
                            StatisticsInfoList.Add(GetExtendInfo(liveData.StatisticsInfo[i]));
                        }
                    }
                }
                else if (liveData.StatisticsInfo != null)
                {
                    // Types absent from the first frame are never added later.
                    UpdateStatisticsInfo(liveData.StatisticsInfo);
                }

                if (RunningInfoList.Count == 0)
                {
                    if (liveData.RealTimeInfo != null)
                    {
                        // In liquid control, Ext stays in the running list as an ordinary row, and
                        // the separate Ext panel is hidden.
                        if (IXVOTRA.NngClient.API.ControllerAPI.IsLiquidControl)
                        {
                            IsShowExtModuleInfo = false;
                            for (int i = 0; i < liveData.RealTimeInfo.Count; i++)
                            {
                                var rti = GetExtendInfo(liveData.RealTimeInfo[i], liveData.PressureSwitchCategory);
                                RunningInfoList.Add(rti);
                            }
                        }
                        else
                        {
                            // In gas control Ext is pulled out into its own panel and skipped in the
                            // running list so it is not shown twice.
                            var etmp = liveData.RealTimeInfo.FirstOrDefault(o => o.Type == ExtendInfoType.Ext);
                            if (etmp != null)
                            {
                                IsShowExtModuleInfo = true;
                                ExtModuleInfo = GetExtendInfo(etmp);
                            }
                            else
                            {
                                IsShowExtModuleInfo = false;
                            }
                            for (int i = 0; i < liveData.RealTimeInfo.Count; i++)
                            {
                                if (liveData.RealTimeInfo[i].Type == ExtendInfoType.Ext)
                                    continue;
                                var rti = GetExtendInfo(liveData.RealTimeInfo[i], liveData.PressureSwitchCategory);
                                RunningInfoList.Add(rti);
                            }
                        }
                    }
                }
                else if (liveData.RealTimeInfo != null)
                {
                    // Like the build path, a frame without RealTimeInfo is skipped.
                    UpdateRealTimeInfo(liveData.RealTimeInfo, liveData.PressureSwitchCategory);

                    // Ext is looked up in the raw frame, because in gas control RunningInfoList
                    // has no Ext row for UpdateRealTimeInfo to match.
                    var exitTmp = liveData.RealTimeInfo.FirstOrDefault(o => o.Type == ExtendInfoType.Ext);

                    // In liquid control the Ext panel is hidden even when the frame contains Ext.
                    if (exitTmp != null && !IXVOTRA.NngClient.API.ControllerAPI.IsLiquidControl)
                    {
                        IsShowExtModuleInfo = true;
                        // The existing ExtModuleInfo object is updated instead of replaced, so the
                        // user's IsChecked choice on the panel is kept.
                        ExtModuleInfo.Value = exitTmp.ValueText;

                        if (UserConfig.Instance.Theme == ThemeType.Dark)
                        {
                            ExtModuleInfo.ValueColor = exitTmp.IsAlarm ? "#FF0000" : "#F7F7F7";
                        }
                        else
                        {
                            ExtModuleInfo.ValueColor = exitTmp.IsAlarm ? "#FF0000" : "#333333";
                        }
                    }
                    else
                    {
                        IsShowExtModuleInfo = false;
                    }
                }

                // Only the first electrical entry is shown. An absent or empty ElectricalInfo
                // hides the panel but leaves CurrElectricalModuleInfo as it was.
                if (liveData.ElectricalInfo != null && liveData.ElectricalInfo.Count > 0)
                {
                    IsShowElectricalModuleInfo = true;
                    var eleInfo = liveData.ElectricalInfo[0];

                    CurrElectricalModuleInfo.Type = ExtendInfoType.ElectricalA;
                    CurrElectricalModuleInfo.Value = eleInfo.ValueText;
                    CurrElectricalModuleInfo.Unit = eleInfo.UnitText;
                    CurrElectricalModuleInfo.IsDefultChecked = eleInfo.IsDefultChecked;
                    // The item list and IsChecked are copied only while the list is empty. This
                    // keeps later frames from overwriting the user's check state or duplicating
                    // items. Value, unit, category, range text and device ID are refreshed on
                    // every frame.
                    if (CurrElectricalModuleInfo.ElectricalItemList.Count == 0)
                    {
                        CurrElectricalModuleInfo.IsChecked = eleInfo.IsChecked;
                        foreach (var item in eleInfo.ExectricalItems)
                        {
                            CurrElectricalModuleInfo.ElectricalItemList.Add(new ElectricalItem() { 
                                Category = item.Category,
                                Title = item.Title,
                                RangeText = item.RangeText
                            });
                        }
                    }
                    CurrElectricalModuleInfo.CurrentCategory = eleInfo.CurrentCategory;
                    CurrElectricalModuleInfo.FullName = eleInfo.CurrentRangeText;
                    CurrElectricalModuleInfo.ElectricalUsbDeviceID = eleInfo.ElectricalUsbDeviceID;
                }
                else
                {
                    IsShowElectricalModuleInfo = false;
                }
            });
        }

        /// <summary>
        /// Converts a frame entry into a display item. The switch sets a short Name and a FullName
        /// of the form "Name (localized text)". For example, MaxValue gives Name "Max" and FullName
        /// "Max (" + lan["LAN_RunningInfo_Max"] + ")". A type not listed leaves both as empty
        /// strings. Statistics calls omit switchCategory, so it defaults to MechanicalSwitch. The
        /// value, unit, switch and source fields are copied across unchanged.
        /// </summary>
        private ExtendInfo GetExtendInfo(IXVOTRA.NngClient.Model.ExtendInfo nngExtendInfo, SwitchCategory switchCategory = SwitchCategory.MechanicalSwitch)
        {
            var extendInfo = new ExtendInfo();
            extendInfo.Type = nngExtendInfo.Type;

            string name = string.Empty;
            string fullName = string.Empty;

            var lan = LanguageHelper.LanguageResource;
            switch (nngExtendInfo.Type)
            {
                case ExtendInfoType.MaxValue:
                    name = "Max";
                    fullName = name + " (" + lan["LAN_RunningInfo_Max"] + ")";
                    break;
                case ExtendInfoType.MinValue:
                    name = "Min";
                    fullName = name + " (" + lan["LAN_RunningInfo_Min"] + ")";
                    break;
                case ExtendInfoType.Average:
                    name = "Avg";
                    fullName = name + " (" + lan["LAN_RunningInfo_Avg"] + ")";
                    break;
                case ExtendInfoType.ChangeRate:
                    name = "Rate";
                    fullName = name + " (" + lan["LAN_RunningInfo_Rate"] + ")";
                    break;
                case ExtendInfoType.PeakToPeak:
                    name = "P-P";
                    fullName = name + " (" + lan["LAN_RunningInfo_PP"] + ")";
                    break;
                case ExtendInfoType.Accumulator:
                    name = "Ac";
                    fullName = name + " (" + lan["LAN_RunningInfo_Ac"] + ")";
                    break;
                case ExtendInfoType.Integration:
                    name = "I";
                    fullName = name + " (" + lan["LAN_RunningInfo_Int"] +")";
                    break;
                case ExtendInfoType.S1:
                    name = "Supply";
                    fullName = name + " (" + lan["LAN_RunningInfo_S1"] + ")";
                    // This reads _NngLiveData, so it depends on ReceiveLiveData having assigned
                    // the frame before calling here.
                    extendInfo.ShowType = _NngLiveData.HasElecPressureRugulator ? ExtendInfoShowType.SP2P : ExtendInfoShowType.Supply; //不调压时只显示Supply
                    break;
                case ExtendInfoType.S2:
                    name = "Vacuum";
                    fullName = name + " (" + lan["LAN_RunningInfo_S2"] + ")";
                    break;
                case ExtendInfoType.Pin:
                    name = "Pin";
                    fullName = name + " (" + lan["LAN_RunningInfo_Pin"] + ")";
                    break;
                case ExtendInfoType.Pctl:
                    name = "Pctl";
                    fullName = name + " (" + lan["LAN_RunningInfo_Pctl"] + ")";
                    break;
                case ExtendInfoType.IPMH:
                    name = "H";
                    fullName = name + " (" + lan["LAN_RunningInfo_IPMH"] + ")";
                    break;
                case ExtendInfoType.IPML:
                    name = "L";
                    fullName = name + " (" + lan["LAN_RunningInfo_IPML"] + ")";
                    break;
                case ExtendInfoType.PistonPosition:
                    name = "Piston";
                    fullName = name + " (" + lan["LAN_RunningInfo_Piston"] + ")";
                    break;
                case ExtendInfoType.Ext:
                    name = "E";
                    fullName = name + " (" + lan["LAN_RunningInfo_Ext"] + ")";
                    break;
                case ExtendInfoType.Baro:
                    name = "Baro";
                    fullName = name + " (" + lan["LAN_RunningInfo_Baro"] + ")";
                    break;
                case ExtendInfoType.Switch:
                    name = "Switch";

                    // NPN and PNP map to their own labels. Every other category, including the
                    // default, uses the mechanical-switch label.
                    string switchText = switchCategory switch
                    {
                        SwitchCategory.ElectronicNpn => lan["LAN_ElectronicSwitchNPN"],
                        SwitchCategory.ElectronicPnp => lan["LAN_ElectronicSwitchPNP"],
                        _ => lan["LAN_MechanicalSwitch"],
                    };
                    fullName = name + " (" + switchText + ")";

                    // Switch is the only case here besides S1 that sets ShowType. Other types keep
                    // the ExtendInfo default.
                    extendInfo.ShowType = ExtendInfoShowType.Switch;
                    break;
            }
            extendInfo.Name = name;
            extendInfo.FullName = fullName;
            extendInfo.Value = nngExtendInfo.ValueText;
            extendInfo.Unit = nngExtendInfo.UnitText;
            extendInfo.IsChecked = nngExtendInfo.IsChecked;
            extendInfo.IsOpen = nngExtendInfo.IsOn;
            extendInfo.SwitchOpenValue = nngExtendInfo.SwitchOpenValueText;
            extendInfo.SwitchCloseValue = nngExtendInfo.SwitchCloseValueText;
            extendInfo.SourceState = nngExtendInfo.PressureSourceState;
            // An alarm is red in both themes. Otherwise the value is near-white on the dark theme
            // and dark grey on the light theme. The same pair of colours is repeated in
            // ReceiveLiveData and both Update methods, so a colour change must be made in all four
            // places.
            if (UserConfig.Instance.Theme == ThemeType.Dark)
            {
                extendInfo.ValueColor = nngExtendInfo.IsAlarm ? "#FF0000" : "#F7F7F7";
            }
            else
            {
                extendInfo.ValueColor = nngExtendInfo.IsAlarm ? "#FF0000" : "#333333";
            }

            return extendInfo;
        }

        /// <summary>
        /// Each frame entry is matched to the first list item of the same Type, and only its value
        /// text and colour change. Entries with no matching item are ignored, and IsChecked is
        /// never touched, so selections survive updates.
        /// </summary>
        private void UpdateStatisticsInfo(List<IXVOTRA.NngClient.Model.ExtendInfo> nngExtendInfoList)
        {
            foreach (var nngExtendInfo in nngExtendInfoList)
            {
                var sttmp = StatisticsInfoList.FirstOrDefault(o => o.Type == nngExtendInfo.Type);
                if (sttmp != null)
                {
                    sttmp.Value = nngExtendInfo.ValueText;
                    if (UserConfig.Instance.Theme == ThemeType.Dark)
                    {
                        sttmp.ValueColor = nngExtendInfo.IsAlarm ? "#FF0000" : "#F7F7F7";
                    }
                    else
                    {
                        sttmp.ValueColor = nngExtendInfo.IsAlarm ? "#FF0000" : "#333333";
                    }
                }
            }
        }

        /// <summary>
        /// Matches by Type in the same way as UpdateStatisticsInfo, and also refreshes the
        /// pressure-source state. In gas control the Ext entry finds no row here and is left to the
        /// caller.
        /// </summary>
        private void UpdateRealTimeInfo(List<IXVOTRA.NngClient.Model.ExtendInfo> nngExtendInfoList, SwitchCategory switchCategory)
        {
            foreach (var nngExtendInfo in nngExtendInfoList)
            {
                var rttmp = RunningInfoList.FirstOrDefault(o => o.Type == nngExtendInfo.Type);
                if (rttmp != null)
                {
                    rttmp.Value = nngExtendInfo.ValueText;
                    rttmp.SourceState = nngExtendInfo.PressureSourceState;

                    // Only the Switch row carries on/off state and thresholds, so those fields are
                    // refreshed only for it.
                    if (nngExtendInfo.Type == ExtendInfoType.Switch)
                    {
                        rttmp.IsOpen = nngExtendInfo.IsOn;
                        rttmp.SwitchOpenValue = nngExtendInfo.SwitchOpenValueText;
                        rttmp.SwitchCloseValue = nngExtendInfo.SwitchCloseValueText;
                        var lan = LanguageHelper.LanguageResource;
                        string switchText = switchCategory switch
                        {
                            SwitchCategory.ElectronicNpn => lan["LAN_ElectronicSwitchNPN"],
                            SwitchCategory.ElectronicPnp => lan["LAN_ElectronicSwitchPNP"],
                            _ => lan["LAN_MechanicalSwitch"],
                        };
                        // FullName is rebuilt on every frame, so the label follows a
                        // switch-category change reported by a later frame.
                        rttmp.FullName = "Switch (" + switchText + ")";
                    }

                    if (UserConfig.Instance.Theme == ThemeType.Dark)
                    {
                        rttmp.ValueColor = nngExtendInfo.IsAlarm ? "#FF0000" : "#F7F7F7";
                    }
                    else
                    {
                        rttmp.ValueColor = nngExtendInfo.IsAlarm ? "#FF0000" : "#333333";
                    }
                }
            }
        }

        /// <summary>
        /// Sends every checked type by name, then unsubscribes from live data. Ext and ElectricalA are
        /// added from their own panels because they are not in either list.
        /// </summary>
        private void SaveInfo()
        {
            // Names come from ExtendInfoType.ToString(), so the list holds enum member names.
            var selectList = new List<string>();
            foreach (var item in StatisticsInfoList)
            {
                if (item.IsChecked)
                    selectList.Add(item.Type.ToString());
            }
            foreach (var item in RunningInfoList)
            {
                if (item.IsChecked)
                    selectList.Add(item.Type.ToString());
            }
            if (ExtModuleInfo.IsChecked)
                selectList.Add(ExtendInfoType.Ext.ToString());
            if(CurrElectricalModuleInfo.IsChecked)
                selectList.Add(ExtendInfoType.ElectricalA.ToString());

            // The selection is sent before the handler is removed, and this runs once per exit
            // through GoBack or GoHomepage.
            ControllerAPI.SetOperationInfo(selectList);

            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
        }

        public override void GoBack()
        {
            // Saving comes first, so the selection is sent and updates stop before the close
            // request is raised.
            SaveInfo();
            RaiseCloseRequest(true);
        }

        public override void GoHomepage()
        {
            SaveInfo();
            base.GoHomepage();
        }

        /// <summary>
        /// Unchecking is always allowed. Checking is allowed only while the current selection count
        /// is below the limit.
        /// </summary>
        private void SelectItem(ExtendInfo extendInfo)
        {
            if (extendInfo.IsChecked)
            {
                extendInfo.IsChecked = false;
            }
            else
            {
                // other checkbox + elec checkbox + maxnum
                int eleNum = IsShowElectricalModuleInfo ? (CurrElectricalModuleInfo.IsChecked ? 1 : 0) : 0;
                // The limit is four selections in total: checked list items, plus the electrical
                // module when its panel is shown and it is checked, plus Ext, which lowers the
                // threshold to 3. Example: Ext is checked with two statistics and one running item
                // checked, so 3 >= 3 and the new item is refused. Without Ext the same three give
                // 3 < 4, so it is accepted as the fourth.
                bool c = StatisticsInfoList.Where(x => x.IsChecked).Count() + RunningInfoList.Where(x => x.IsChecked).Count() + eleNum >= (ExtModuleInfo.IsChecked ? 3 : 4);
                if(c)
                {
                    extendInfo.IsShowTip = true;
                    extendInfo.IsChecked = false;
                    extendInfo.IsShowTip = false;
                }
                else
                {
                    extendInfo.IsShowTip = false;
                    extendInfo.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// The reset request is sent only after the question dialog returns true. A failed request
        /// shows an information dialog, and a successful one shows nothing.
        /// </summary>
        private void ResetExtendInfo()
        {
            var lan = LanguageHelper.LanguageResource;
            var questionDialog = new QuestionDialog(lan["LAN_Tip"], lan["LAN_ResetStatisticsInfoTip"],"","");
            // ShowDialog returns a nullable bool, and .Value reads it directly.
            if (!questionDialog.ShowDialog().Value)
                return;
            var ret = IXVOTRA.NngClient.API.ControllerAPI.SetOperationInfoReset();

            if (!ret)
            {
                var informationDialog = new InformationDialog(lan["LAN_Tip"], CombineMultiLanguage(new List<string> { lan["LAN_Reset"], lan["LAN_Failed"] }), false);
                informationDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Clears the list selections and the Ext selection. The electrical module's IsChecked is
        /// left as it is.
        /// </summary>
        private void Cleanup()
        {
            foreach (var item in StatisticsInfoList)
            {
                item.IsChecked = false;
            }
            foreach (var item in RunningInfoList)
            {
                item.IsChecked = false;
            }
            ExtModuleInfo.IsChecked = false;
        }

        /// <summary>
        /// The guard repeats the live ExtZeroEnabled state, so the zero request is not sent while
        /// the pressure type is External.
        /// </summary>
        private void ExtZero()
        {
            if (!ExtZeroEnabled)
                return;

            var ret = IXVOTRA.NngClient.API.ControllerAPI.SetGasExtPMZero();
            if (!ret)
            {
                var lan = LanguageHelper.LanguageResource;
                var informationDialog = new InformationDialog(lan["LAN_ZeroClearing"], CombineMultiLanguage(new List<string> { lan["LAN_ZeroClearing"], lan["LAN_Failed"] }), false);
                informationDialog.ShowDialog();
            }
        }

        private void Detection()
        {
            SupplyDetectionWindow supplyDetectionWindow = new SupplyDetectionWindow();
            supplyDetectionWindow.ShowDialog();
        }

        /// <summary>
        /// The chosen category is sent to the device identified by the ID from the latest frame.
        /// CurrentCategory changes only when a later frame reports the new category.
        /// </summary>
        private void SelectElectricalModule(ElectricalItem electricalItem)
        {
            ElectricalAPI.SetElectricalMeasurementItem(CurrElectricalModuleInfo.ElectricalUsbDeviceID, electricalItem.Category);
        }

        private void ElectricalZero()
        {
            // Zeroes the currently reported category on the same device.
            ElectricalAPI.SetElectricalZero(CurrElectricalModuleInfo.ElectricalUsbDeviceID, CurrElectricalModuleInfo.CurrentCategory);
        }

        private void ElectricalSetParamter()
        {
            MeasureSettingWindow window = new MeasureSettingWindow("Electrical");
            window.ShowDialog();
        }

    }
}
