/*
 * Builds the measurement settings screen for the WPF binding layer. It lists measurement ranges
 * and an optional electrical entry, tracks which one is selected, offers three pressure switch
 * types and runs edit commands against the controller. GetRangeInfo reads the controller's data
 * and rebuilds RangeInfoList, the electrical digit values and MeasureSetupInfo. Each edit that
 * succeeds calls GetRangeInfo again with _RangeId, so _RangeId is the shared state that decides
 * which range every edit targets. Switch entries are built once from live data, then recoloured in
 * place on selection or on a theme change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ICSharpCode.SharpZipLib.Tar;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.UI.Helper;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Obdalio.Core.Switch;
using static IXVOTRA.UI.ViewModels.MeasureSettingViewModel;

namespace IXVOTRA.UI.ViewModels
{
    public class MeasureSettingViewModel : WindowViewModelBase
    {
        /// <summary>
        /// The backing field is declared further down with an initializer, so this is never null at
        /// construction. GetRangeInfo clears and refills the same instance rather than assigning a
        /// new one, so views bound to it see the changes through collection notifications.
        /// </summary>
        public ObservableCollection<RangeInfo> RangeInfoList
        {
            get { return _RangeInfoList; }
            set { this.SetProperty(ref _RangeInfoList, value); }
        }

        private MeasureSetupInfo _MeasureSetupInfo;
        /// <summary>
        /// Reassigned at the end of every GetRangeInfo call and by SelectRangeInfo for any id other
        /// than "Electrical".
        /// </summary>
        public MeasureSetupInfo MeasureSetupInfo
        {
            get { return _MeasureSetupInfo; }
            set { this.SetProperty(ref _MeasureSetupInfo, value); }
        }

        private List<string> _DigitsList;
        public List<string> DigitsList
        {
            get { return _DigitsList; }
            set { this.SetProperty(ref _DigitsList, value); }
        }

        private bool _IsShowElectrical = false;
        /// <summary>
        /// Only SelectRangeInfo("Electrical") sets this to true. GetRangeInfo sets it back to false
        /// whenever the list ends up with more than one entry.
        /// </summary>
        public bool IsShowElectrical
        {
            get { return _IsShowElectrical; }
            set { this.SetProperty(ref _IsShowElectrical, value); }
        }

        public ObservableCollection<SwitchInfo> SwitchInfoList
        {
            get { return _SwitchInfoList; }
            set { this.SetProperty(ref _SwitchInfoList, value); }
        }

        public string _ResolvingTitl_22mA = string.Empty;
        /// <summary>
        /// Set once in the constructor by putting the range prefix before the localized
        /// "LAN_Resolving" text. The other two titles are built the same way.
        /// </summary>
        public string ResolvingTitl_22mA
        {
            get { return _ResolvingTitl_22mA; }
            set { this.SetProperty(ref _ResolvingTitl_22mA, value); }
        }

        public string _ResolvingTitl_10V = string.Empty;
        public string ResolvingTitl_10V
        {
            get { return _ResolvingTitl_10V; }
            set { this.SetProperty(ref _ResolvingTitl_10V, value); }
        }

        public string _ResolvingTitl_1V = string.Empty;
        public string ResolvingTitl_1V
        {
            get { return _ResolvingTitl_1V; }
            set { this.SetProperty(ref _ResolvingTitl_1V, value); }
        }

        private List<string> _DigitalList_22mA;
        /// <summary>
        /// Assigned only when the controller reports electrical categories. Each of the three lists
        /// offers "5", "6" and "7".
        /// </summary>
        public List<string> DigitalList_22mA
        {
            get { return _DigitalList_22mA; }
            set { this.SetProperty(ref _DigitalList_22mA, value); }
        }

        private List<string> _DigitalList_10V;
        public List<string> DigitalList_10V
        {
            get { return _DigitalList_10V; }
            set { this.SetProperty(ref _DigitalList_10V, value); }
        }

        private List<string> _DigitalList_1V;
        public List<string> DigitalList_1V
        {
            get { return _DigitalList_1V; }
            set { this.SetProperty(ref _DigitalList_1V, value); }
        }

        private int _CurDigital_22mA;
        /// <summary>
        /// Copied from the matching category's CurrentDigitals. If that category is missing, the
        /// previous value stays, which is 0 on first load.
        /// </summary>
        public int CurDigital_22mA
        {
            get { return _CurDigital_22mA; }
            set { this.SetProperty(ref _CurDigital_22mA, value); }
        }

        private int _CurDigital_10V;
        public int CurDigital_10V
        {
            get { return _CurDigital_10V; }
            set { this.SetProperty(ref _CurDigital_10V, value); }
        }

        private int _CurDigital_1V;
        public int CurDigital_1V
        {
            get { return _CurDigital_1V; }
            set { this.SetProperty(ref _CurDigital_1V, value); }
        }

        /// <summary>
        /// The string-typed commands receive the command parameter as text, such as a range id, a
        /// switch tag or a digit count.
        /// </summary>
        public IRelayCommand<string> SelectRangeInfoCommand { get; private set; }
        public ICommand EditUnitCommand { get; private set; }
        /// <summary>
        /// EditResolving parses its parameter with Int32.Parse, so the parameter has to be integer
        /// text.
        /// </summary>
        public IRelayCommand<string> EditResolvingCommand { get; set; }
        public ICommand EditHeadHeightCorrectionCommand { get; private set; }
        public ICommand EditFilteringCommand { get; private set; }
        public ICommand EditTareCommand { get; private set; }
        public IRelayCommand<string> SelectSwitchTypeCommand { get; private set; }
        public IRelayCommand<string> EditResolving_22mACommand { get; set; }
        public IRelayCommand<string> EditResolving_10VCommand { get; set; }
        public IRelayCommand<string> EditResolving_1VCommand { get; set; }

        /// <summary>
        /// Target range for every edit command. GetRangeInfo sets it, and so does SelectRangeInfo
        /// for module ids. Selecting "Electrical" leaves it on the last module range.
        /// </summary>
        private string _RangeId = string.Empty;

        /// <summary>
        /// The order matters here. GetRangeInfo must fill RangeInfoList before the optional
        /// preselection at the end can mark an item as selected.
        /// </summary>
        public MeasureSettingViewModel(string rangeId = "")
        {
            SelectRangeInfoCommand = new RelayCommand<string>(SelectRangeInfo);
            EditUnitCommand = new RelayCommand(EditUnit);
            EditResolvingCommand = new RelayCommand<string>(EditResolving);

            EditHeadHeightCorrectionCommand = new RelayCommand(EditHeadHeightCorrection);
            EditFilteringCommand = new RelayCommand(EditFiltering);
            EditTareCommand = new RelayCommand(EditTare);
            SelectSwitchTypeCommand = new RelayCommand<string>(SelectSwitchType);
            EditResolving_22mACommand = new RelayCommand<string>(EditResolving_22mA);
            EditResolving_10VCommand = new RelayCommand<string>(EditResolving_10V);
            EditResolving_1VCommand = new RelayCommand<string>(EditResolving_1V);

            this.ResolvingTitl_22mA = "22mA " + Configuration.LanguageHelper.LanguageResource["LAN_Resolving"];
            this.ResolvingTitl_10V = "10V " + Configuration.LanguageHelper.LanguageResource["LAN_Resolving"];
            this.ResolvingTitl_1V = "1V " + Configuration.LanguageHelper.LanguageResource["LAN_Resolving"];

            // An empty id makes GetRangeInfo use the range id from the controller's live data.
            GetRangeInfo("");
            DigitsList = new List<string>() { "5", "6", "7" };
            GetSwitchInfoList();
            RefreshThemeAction = new Action(RefreshTheme);//主题色切换

            // A caller-supplied id overrides the live-data range chosen above, both for selection
            // state and, unless it is "Electrical", for _RangeId.
            if (!string.IsNullOrEmpty(rangeId))
            {
                SelectRangeInfo(rangeId);
            }
        }

        private ObservableCollection<RangeInfo> _RangeInfoList = new ObservableCollection<RangeInfo>();

        /// <summary>
        /// Electrical is a pseudo-range. Selecting it only toggles IsShowElectrical and keeps
        /// _RangeId and MeasureSetupInfo on the previous module.
        /// </summary>
        private void SelectRangeInfo(string rangeId)
        {
            if (!string.Equals(rangeId, "Electrical"))
            {
                MeasureSetupInfo = CommonData.GetMeasureSetupInfo(rangeId);
                _RangeId = rangeId;
                IsShowElectrical = false;
            }
            else
            {
                IsShowElectrical = true;
            }

            //更新选择状态
            foreach (var item in RangeInfoList)
            {
                // Every item is compared, so only entries whose RangeId matches exactly stay
                // selected. An id that matches nothing clears all selections.
                item.IsSelected = item.RangeId == rangeId;
            }
        }

        /// <summary>
        /// One row in the range list. It holds the id the commands pass back, display text, the
        /// icon pair for the normal and selected states, and the corner radius string given by its
        /// position.
        /// </summary>
        public class RangeInfo : ObservableObject
        {
            public string RangeId { get; set; }

            private BoardPMType _PMType;
            public BoardPMType PMType
            {
                get { return _PMType; }
                set { this.SetProperty(ref _PMType, value); }
            }

            private string _RangeUnit = string.Empty;
            public string RangeUnit
            {
                get { return _RangeUnit; }
                set { this.SetProperty(ref _RangeUnit, value); }
            }

            private string _RangeText = string.Empty;
            public string RangeText
            {
                get { return _RangeText; }
                set { this.SetProperty(ref _RangeText, value); }
            }

            /// <summary>
            /// Replaced for the first and last rows only. Middle rows keep this square-cornered
            /// default.
            /// </summary>
            private string _StrCornerRadius = "0,0,0,0";
            public string StrCornerRadius
            {
                get { return _StrCornerRadius; }
                set { this.SetProperty(ref _StrCornerRadius, value); }
            }

            private bool _IsSelected = false;
            public bool IsSelected
            {
                get { return _IsSelected; }
                set { this.SetProperty(ref _IsSelected, value); }
            }

            /// <summary>
            /// These defaults are kept when PMType is Unknown and in the PMH case described below.
            /// </summary>
            private string _IconSource = "intModule_Range_DrawingImage";
            public string IconSource
            {
                get { return _IconSource; }
                set { this.SetProperty(ref _IconSource, value); }
            }

            private string _SelectedIconSource = "intModule_White_Range_DrawingImage";
            public string SelectedIconSource
            {
                get { return _SelectedIconSource; }
                set { this.SetProperty(ref _SelectedIconSource, value); }
            }
        }

        /// <summary>
        /// 获取量程信息
        /// </summary>
        private void GetRangeInfo(string rangeId = "")
        {
            // Falls back to the live-data range when no id is given, so a reload after an edit
            // keeps the range the user was on.
            _RangeId = string.IsNullOrEmpty(rangeId) ? IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().RangeId : rangeId;
            var data = IXVOTRA.NngClient.API.Module.ModuleAPI.GetMeasureSetupInfo(_RangeId);
            var BoardType = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().BoardType;
            // Clearing before rebuilding keeps entries from being duplicated across reloads.
            RangeInfoList.Clear();
            if (data != null && data.Modules.Count > 0)
            {
                for (int i = 0; i < data.Modules.Count; i++)
                {
                    RangeInfo info = new RangeInfo();
                    info.RangeId = data.Modules[i].RangeId;
                    info.RangeUnit = data.Modules[i].UnitTex;
                    // Module bounds go into the display text, e.g. LRV 0 and URV 10 give "(0~10)".
                    info.RangeText = "(" + data.Modules[i].ModuleLRV.ToString() + "~" + data.Modules[i].ModuleURV.ToString() + ")";
                    // Initial selection comes from the module data. A later SelectRangeInfo call
                    // overrides it.
                    info.IsSelected = data.Modules[i].Selected;
                    info.PMType = data.Modules[i].PMType;

                    switch (info.PMType)
                    {
                        case BoardPMType.Unknown:
                            break;
                        case BoardPMType.Int:
                            info.IconSource = "intModule_Range_DrawingImage";
                            info.SelectedIconSource = "intModule_White_Range_DrawingImage";
                            break;
                        case BoardPMType.PMH:
                            // For a PMH module on a board that is neither Gas nor Liquid the
                            // icons keep the int-module defaults.
                            if (BoardType == ControllerBoardType.Gas)
                            {
                                info.IconSource = "pmhModule_Range_DrawingImage";
                                info.SelectedIconSource = "pmhModule_White_Range_DrawingImage";
                            }
                            else if (BoardType == ControllerBoardType.Liquid)
                            {
                                info.IconSource = "intModule_Range_DrawingImage";
                                info.SelectedIconSource = "intModule_White_Range_DrawingImage";
                            }
                            break;
                        case BoardPMType.PML:
                            info.IconSource = "pmlModule_Range_DrawingImage";
                            info.SelectedIconSource = "pmlModule_White_Range_DrawingImage";
                            break;
                        case BoardPMType.ExtA:
                        case BoardPMType.ExtB:
                            info.IconSource = "extModule_Range_DrawingImage";
                            info.SelectedIconSource = "extModule_White_Range_DrawingImage";
                            break;
                        case BoardPMType.ATM:
                        case BoardPMType.BPM:
                            info.IconSource = "atmModule_Range_DrawingImage";
                            info.SelectedIconSource = "atmModule_White_Range_DrawingImage";
                            break;
                    }
                    RangeInfoList.Add(info);
                }
            }

            // The null-conditional chain yields null when any link is missing, and null > 0 is
            // false, so the electrical block is skipped.
            if (data?.ElectricalMeasureSetupInfo?.CategorySetupInfoList?.Count > 0)
            {
                RangeInfo rangeInfo = new RangeInfo();
                rangeInfo.RangeId = "Electrical";
                rangeInfo.RangeText = Configuration.LanguageHelper.LanguageResource["LAN_ElectricalModule"];
                // The electrical entry starts selected only when no module entries were added
                // before it.
                rangeInfo.IsSelected = RangeInfoList.Count == 0;
                rangeInfo.IconSource = "electrical_Range_DrawingImage";
                rangeInfo.SelectedIconSource = "electrical_White_Range_DrawingImage";
                RangeInfoList.Add(rangeInfo);

                // Rebuilt on each load alongside the electrical entry, so the digit pickers have
                // options only while electrical categories exist.
                DigitalList_22mA = new List<string>() { "5", "6", "7" };
                DigitalList_10V = new List<string>() { "5", "6", "7" };
                DigitalList_1V = new List<string>() { "5", "6", "7" };
                // FirstOrDefault takes the first entry for a category, so if a category appears
                // twice, the later entries are ignored.
                var eleInfo = data?.ElectricalMeasureSetupInfo?.CategorySetupInfoList?.FirstOrDefault(o => o.Category == ElectricalCategory._22mA);
                if (eleInfo != null)
                {
                    CurDigital_22mA = eleInfo.CurrentDigitals;
                }

                eleInfo = data?.ElectricalMeasureSetupInfo?.CategorySetupInfoList?.FirstOrDefault(o => o.Category == ElectricalCategory._10V);
                if (eleInfo != null)
                {
                    CurDigital_10V = eleInfo.CurrentDigitals;
                }

                eleInfo = data?.ElectricalMeasureSetupInfo?.CategorySetupInfoList?.FirstOrDefault(o => o.Category == ElectricalCategory._1V);
                if (eleInfo != null)
                {
                    CurDigital_1V = eleInfo.CurrentDigitals;
                }
            }

            //下角标
            if (RangeInfoList.Count == 1)
            {
                RangeInfoList[0].StrCornerRadius = "4,4,4,4";
            }
            else if (RangeInfoList.Count > 1)
            {
                RangeInfoList[0].StrCornerRadius = "4,4,0,0";
                RangeInfoList[RangeInfoList.Count - 1].StrCornerRadius = "0,0,4,4";
                // Any reload that produces several entries returns the view to module settings,
                // even if the electrical panel was showing.
                IsShowElectrical = false;
            }

            // Loaded after the list so the detail panel matches the range that _RangeId now points
            // to.
            MeasureSetupInfo = CommonData.GetMeasureSetupInfo(_RangeId);
        }

        /// <summary>
        /// Returns the localized label for the three known categories and an empty string for any
        /// other value.
        /// </summary>
        private string GetSwitchTypeText(SwitchCategory category)
        {
            var retMSg = string.Empty;
            switch (category)
            {
                case SwitchCategory.MechanicalSwitch:
                    retMSg = Configuration.LanguageHelper.LanguageResource["LAN_MechanicalSwitch"];
                    break;
                case SwitchCategory.ElectronicNpn:
                    retMSg = Configuration.LanguageHelper.LanguageResource["LAN_ElectronicSwitchNPN"];
                    break;
                case SwitchCategory.ElectronicPnp:
                    retMSg = Configuration.LanguageHelper.LanguageResource["LAN_ElectronicSwitchPNP"];
                    break;
            }
            return retMSg;
        }

        /// <summary>
        /// Opens the unit picker for the current range. Only an accepted dialog (ShowDialog
        /// returning true) sends the unit, which is read from the dialog's SelectUnitViewModel. A
        /// refused change shows a localized failure message. A successful one reloads the ranges so
        /// the new unit text appears.
        /// </summary>
        private void EditUnit()
        {
            SelectUnitWindow window = new SelectUnitWindow(_RangeId);
            if (window.ShowDialog().Value)
            {
                var succeed = IXVOTRA.NngClient.API.Module.ModuleAPI.SetRangeUnit(_RangeId, (window.DataContext as SelectUnitViewModel).SelectUnitID);
                if (!succeed)
                {
                    var lan = Configuration.LanguageHelper.LanguageResource;
                    var tips = new Framework.InformationDialog(lan["LAN_Setting"], CombineMultiLanguage(new List<string>() { lan["LAN_Setting"], lan["LAN_Failed"] }), false);
                    tips.ShowDialog();
                }
                else
                {
                    GetRangeInfo(_RangeId);
                }
            }
        }

        /// <summary>
        /// Sends the chosen resolution for the current range to the controller. On success it
        /// reloads the data so the display matches the controller.
        /// </summary>
        private void EditResolving(string resolving)
        {
            var succeed = IXVOTRA.NngClient.API.Module.ModuleAPI.SetRangeResolution(_RangeId, Int32.Parse(resolving));
            if (!succeed)
            {
                var lan = Configuration.LanguageHelper.LanguageResource;
                var tips = new Framework.InformationDialog(lan["LAN_Setting"], CombineMultiLanguage(new List<string>() { lan["LAN_Setting"], lan["LAN_Failed"] }), false);
                tips.ShowDialog();
            }
            else
            {
                GetRangeInfo(_RangeId);
            }
        }

        /// <summary>
        /// Head height, filtering and tare all follow the same pattern. The window saves its own
        /// settings, and this view model only reloads the range data when the dialog is accepted.
        /// </summary>
        private void EditHeadHeightCorrection()
        {
            var window = new HeadHeightSettingWindow();
            if (window.ShowDialog().Value)
            {
                GetRangeInfo(_RangeId);
            }
        }

        private void EditFiltering()
        {
            var window = new FilteringSettingWindow();
            if (window.ShowDialog().Value)
            {
                GetRangeInfo(_RangeId);
            }
        }

        private void EditTare()
        {
            var window = new TareSettingWindow();
            if (window.ShowDialog().Value)
            {
                GetRangeInfo(_RangeId);
            }
        }

        /// <summary>
        /// Initialized here so GetSwitchInfoList can clear and fill it from the constructor.
        /// </summary>
        private ObservableCollection<SwitchInfo> _SwitchInfoList = new ObservableCollection<SwitchInfo>();

        /// <summary>
        /// One selectable pressure switch option. Tag "1", "2" and "3" stand for mechanical, PNP
        /// and NPN, the same mapping SelectSwitchType uses.
        /// </summary>
        public class SwitchInfo : ObservableObject
        {
            private string _Tag = "1";
            public string Tag
            {
                get { return _Tag; }
                set { this.SetProperty(ref _Tag, value); }
            }

            private bool _IsChecked = false;
            public bool IsChecked
            {
                get { return _IsChecked; }
                set { this.SetProperty(ref _IsChecked, value); }
            }

            private string _SwitchText = string.Empty;
            public string SwitchText
            {
                get { return _SwitchText; }
                set { this.SetProperty(ref _SwitchText, value); }
            }

            private string _SwitchTextColor = "#111111";
            public string SwitchTextColor
            {
                get { return _SwitchTextColor; }
                set { this.SetProperty(ref _SwitchTextColor, value); }
            }

            private string _SwitchImageSource = "mechanicalSwitch_MeasureSetting_DrawingImage";
            public string SwitchImageSource
            {
                get { return _SwitchImageSource; }
                set { this.SetProperty(ref _SwitchImageSource, value); }
            }

            private string _StrCornerRadius = "8,8,0,0";
            public string StrCornerRadius
            {
                get { return _StrCornerRadius; }
                set { this.SetProperty(ref _StrCornerRadius, value); }
            }

            private bool _IsShowSplitLine = true;
            public bool IsShowSplitLine
            {
                get { return _IsShowSplitLine; }
                set { this.SetProperty(ref _IsShowSplitLine, value); }
            }
        }

        /// <summary>
        /// Walks every option. The option whose Tag equals the parameter is applied on the
        /// controller, and every other option is unchecked and given the theme's plain text colour.
        /// </summary>
        private void SelectSwitchType(string type)
        {
            //选中换文字颜色
            foreach (var info in SwitchInfoList)
            {
                if (string.Equals(type, info.Tag))
                {
                    // Tag "3" maps to NPN and "2" to PNP. Any other tag that reaches this point
                    // maps to mechanical.
                    var switchType = string.Equals("3", info.Tag) ? SwitchCategory.ElectronicNpn : string.Equals("2", info.Tag) ? SwitchCategory.ElectronicPnp : SwitchCategory.MechanicalSwitch;
                    // The controller is updated before the UI. The matching option is checked and
                    // highlighted only after the call succeeds. Non-matching options are unchecked
                    // whatever this returns.
                    var check = IXVOTRA.NngClient.API.ServiceAPI.SetPressureSwitchCategory(switchType);
                    if (!check)
                    {
                        var lan = Configuration.LanguageHelper.LanguageResource;
                        var tips = new Framework.InformationDialog(lan["LAN_Tip"], CombineMultiLanguage(new List<string>() { lan["LAN_Setting"], lan["LAN_Failed"] }), false);
                        tips.ShowDialog();
                    }
                    else
                    {
                        info.IsChecked = true;
                        info.SwitchTextColor = "#0053DE";
                        // Updates the label of a range entry with id "switch" if one exists.
                        // Otherwise nothing changes.
                        var rangeInfo = RangeInfoList.FirstOrDefault(o => o.RangeId == "switch");
                        if (rangeInfo != null) rangeInfo.RangeText = GetSwitchTypeText(switchType);
                    }
                }
                else
                {
                    info.IsChecked = false;
                    // The same colour choice as in GetSwitchInfoList and RefreshTheme. All three
                    // must agree so a theme change and a selection give the same result.
                    info.SwitchTextColor = Configuration.UserConfig.Instance.Theme == ThemeType.Light ? "#F7F7F7" : "#111111";
                }
            }
        }

        /// <summary>
        /// Builds the three fixed options in display order. The top and bottom corners are rounded,
        /// the last option hides its split line, and the option matching the controller's current
        /// switch category starts checked and highlighted.
        /// </summary>
        private void GetSwitchInfoList()
        {
            var lan = Configuration.LanguageHelper.LanguageResource;
            // The live pressure switch category decides which option is checked when the list is
            // first built.
            var type = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().PressureSwitchCategory;
            SwitchInfoList.Clear();
            SwitchInfoList.Add(new SwitchInfo()
            {
                Tag = "1",
                SwitchText = lan["LAN_MechanicalSwitch"],
                SwitchTextColor = type == SwitchCategory.MechanicalSwitch ? "#0053DE" : Configuration.UserConfig.Instance.Theme == ThemeType.Light ? "#F7F7F7" : "#111111",
                IsChecked = type == SwitchCategory.MechanicalSwitch ? true : false,
                SwitchImageSource = "mechanicalSwitch_MeasureSetting_DrawingImage",
                StrCornerRadius = "8,8,0,0",
                IsShowSplitLine = true
            });
            SwitchInfoList.Add(new SwitchInfo()
            {
                Tag = "2",
                SwitchText = lan["LAN_ElectronicSwitchPNP"],
                SwitchTextColor = type == SwitchCategory.ElectronicPnp ? "#0053DE" : Configuration.UserConfig.Instance.Theme == ThemeType.Light ? "#F7F7F7" : "#111111",
                IsChecked = type == SwitchCategory.ElectronicPnp ? true : false,
                SwitchImageSource = "electronicSwitchPNP_MeasureSetting_DrawingImage",
                StrCornerRadius = "0,0,0,0",
                IsShowSplitLine = true
            });
            SwitchInfoList.Add(new SwitchInfo()
            {
                Tag = "3",
                SwitchText = lan["LAN_ElectronicSwitchNPN"],
                SwitchTextColor = type == SwitchCategory.ElectronicNpn ? "#0053DE" : Configuration.UserConfig.Instance.Theme == ThemeType.Light ? "#F7F7F7" : "#111111",
                IsChecked = type == SwitchCategory.ElectronicNpn ? true : false,
                SwitchImageSource = "electronicSwitchNPN_MeasureSetting_DrawingImage",
                StrCornerRadius = "0,0,8,8",
                IsShowSplitLine = false
            });
        }

        /// <summary>
        /// Clears the collection and re-adds each item after setting its text colour for the
        /// current theme. The Reset and Add notifications make bound item views pick up the new
        /// colours. Checked items keep the highlight colour.
        /// </summary>
        private void RefreshTheme()
        {
            var newCollection = SwitchInfoList.DeepClone().ToList();
            SwitchInfoList.Clear();
            foreach (var item in newCollection)
            {
                if (item.IsChecked) item.SwitchTextColor = "#0053DE";
                else item.SwitchTextColor = Configuration.UserConfig.Instance.Theme == ThemeType.Light ? "#F7F7F7" : "#111111";
                SwitchInfoList.Add(item);
            }
        }

        /// <summary>
        /// Text that is not an integer is ignored, and nothing is sent to the controller. The 10V
        /// and 1V handlers below work the same way.
        /// </summary>
        private void EditResolving_22mA(string resolving)
        {
            if (Int32.TryParse(resolving, out int value))
            {
                SetElectricalDigitals(ElectricalCategory._22mA, value);
            }
        }

        private void EditResolving_10V(string resolving)
        {
            if (Int32.TryParse(resolving, out int value))
            {
                SetElectricalDigitals(ElectricalCategory._10V, value);
            }
        }

        private void EditResolving_1V(string resolving)
        {
            if (Int32.TryParse(resolving, out int value))
            {
                SetElectricalDigitals(ElectricalCategory._1V, value);
            }
        }

        /// <summary>
        /// Sends the digit count for one electrical category. On failure a localized message is
        /// shown. On success nothing is reloaded, so the CurDigital properties keep their old
        /// values until the next GetRangeInfo call.
        /// </summary>
        private void SetElectricalDigitals(ElectricalCategory category, int digitals)
        {
            var succeed = IXVOTRA.NngClient.API.ElectricalAPI.SetElectricalDigitals(category, digitals);
            if (!succeed)
            {
                var lan = Configuration.LanguageHelper.LanguageResource;
                var tips = new Framework.InformationDialog(lan["LAN_Setting"], CombineMultiLanguage(new List<string>() { lan["LAN_Setting"], lan["LAN_Failed"] }), false);
                tips.ShowDialog();
            }
        }
    }
}
