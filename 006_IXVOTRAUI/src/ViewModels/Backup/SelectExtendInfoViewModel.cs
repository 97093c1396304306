/*
 * Lets the user pick which statistics and running-information values the controller should show,
 * while displaying their live values. Frames from ControllerAPI.LiveDataReceived are handled on
 * the UI dispatcher. The first frame carrying each list builds the bindable ExtendInfo items
 * through GetExtendInfo, and later frames only refresh values, colors and switch details in place
 * through UpdateStatisticsInfo and UpdateRealTimeInfo, matching items by Type. SelectItem and
 * Cleanup change only local IsChecked flags; SaveInfo, run from GoBack and GoHomepage, sends the
 * checked type names to the controller and detaches the live-data handler.
 */
using System.Collections.ObjectModel;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using System.Collections.Generic;
using System.Linq;
using Configuration;
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.Common.Enum;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.UI.ViewModels.Backup
{
    public class SelectExtendInfoViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// Filled once from the first frame that carries StatisticsInfo; after that this class
        /// never adds or removes items, only updates their values.
        /// </summary>
        private ObservableCollection<ExtendInfo> _StatisticsInfoList = new();
        public ObservableCollection<ExtendInfo> StatisticsInfoList
        {
            get => _StatisticsInfoList;
            set => SetProperty(ref _StatisticsInfoList, value);
        }

        private ObservableCollection<ExtendInfo> _RunningInfoList = new();
        public ObservableCollection<ExtendInfo> RunningInfoList
        {
            get => _RunningInfoList;
            set => SetProperty(ref _RunningInfoList, value);
        }

        /// <summary>
        /// Becomes true only when the multipurpose module pressure entry is present and the
        /// controller is not in liquid control; that entry is then held in ExtModuleInfo instead of
        /// RunningInfoList.
        /// </summary>
        private bool _IsShowExtModuleInfo = false;
        public bool IsShowExtModuleInfo
        {
            get => _IsShowExtModuleInfo;
            set => SetProperty(ref _IsShowExtModuleInfo, value);
        }

        /// <summary>
        /// Holds the module pressure entry apart from the lists; its IsChecked counts toward the
        /// selection limit in SelectItem and is sent by SaveInfo.
        /// </summary>
        private ExtendInfo _ExtModuleInfo = new ExtendInfo();
        public ExtendInfo ExtModuleInfo
        {
            get => _ExtModuleInfo;
            set => SetProperty(ref _ExtModuleInfo, value);
        }

        /// <summary>
        /// Follows the latest frame: false while the pressure type is ZeroingException, and ExtZero
        /// returns early while it is false.
        /// </summary>
        private bool _ExtZeroEnabled = true;

        public bool ExtZeroEnabled
        {
            get => _ExtZeroEnabled;
            set => SetProperty(ref _ExtZeroEnabled, value);
        }

        public IRelayCommand SelectItemCommand { get; set; }

        public IRelayCommand ResetExtendInfoCommand { get; set; }
        public IRelayCommand CleanupCommand { get; set; }
        public IRelayCommand ExtZeroCommand { get; set; }

        public SelectExtendInfoViewModel()
        {
            SelectItemCommand = new RelayCommand<ExtendInfo>(SelectItem);
            ResetExtendInfoCommand = new RelayCommand(ResetExtendInfo);
            CleanupCommand = new RelayCommand(Cleanup);
            ExtZeroCommand = new RelayCommand(ExtZero);
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        private void ReceiveLiveData(NngClient.Model.LiveData liveData)
        {
            // Invoke runs the body on the UI thread and blocks the calling thread until it
            // finishes, so this handler changes the bound collections only on that thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                ExtZeroEnabled = liveData.PType != PressureType.ZeroingException;

                // An empty list means no frame has filled it yet; a frame with null StatisticsInfo
                // changes nothing on either path.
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
                    UpdateStatisticsInfo(liveData.StatisticsInfo);
                }

                if (RunningInfoList.Count == 0)
                {
                    if (liveData.RealTimeInfo != null)
                    {
                        // Outside liquid control the module pressure entry is split into
                        // ExtModuleInfo and left out of RunningInfoList; in liquid control every
                        // entry, that one included, goes into the list and the separate panel
                        // stays hidden.
                        if (!ControllerAPI.IsLiquidControl)
                        {
                            var extModule = liveData.RealTimeInfo.FirstOrDefault(o => o.Type == ExtendInfoType.MulitipurposeModulePressure);
                            if (extModule != null)
                            {
                                IsShowExtModuleInfo = true;
                                ExtModuleInfo = GetExtendInfo(extModule);
                            }
                            else
                            {
                                IsShowExtModuleInfo = false;
                            }

                            for (int i = 0; i < liveData.RealTimeInfo.Count; i++)
                            {
                                if (liveData.RealTimeInfo[i].Type != ExtendInfoType.MulitipurposeModulePressure)
                                {
                                    // PressureSwitchCategory only affects the FullName of the
                                    // Switch entry; every other type ignores it.
                                    RunningInfoList.Add(GetExtendInfo(liveData.RealTimeInfo[i], liveData.PressureSwitchCategory));
                                }
                            }
                        }
                        else
                        {
                            IsShowExtModuleInfo = false;
                            for (int i = 0; i < liveData.RealTimeInfo.Count; i++)
                            {
                                RunningInfoList.Add(GetExtendInfo(liveData.RealTimeInfo[i], liveData.PressureSwitchCategory));
                            }
                        }
                    }
                }
                else if (liveData.RealTimeInfo != null)
                {
                    // Like the first-frame path, a frame without RealTimeInfo is skipped.
                    UpdateRealTimeInfo(liveData.RealTimeInfo, liveData.PressureSwitchCategory);

                    // Visibility is re-evaluated on every later frame: if the module entry
                    // disappears or liquid control turns on, the panel hides, but ExtModuleInfo
                    // keeps its last value and its IsChecked state.
                    var extModule = liveData.RealTimeInfo.FirstOrDefault(o => o.Type == ExtendInfoType.MulitipurposeModulePressure);
                    if (extModule != null && !ControllerAPI.IsLiquidControl)
                    {
                        IsShowExtModuleInfo = true;
                        // Only Value and ValueColor are refreshed; Name, FullName and IsChecked
                        // keep what GetExtendInfo set.
                        ExtModuleInfo.Value = extModule.ValueText;

                        if (UserConfig.Instance.Theme == ThemeType.Dark)
                        {
                            // Alarm values are red in either theme; otherwise the color depends on
                            // the theme, the same rule GetExtendInfo and both update methods
                            // apply.
                            ExtModuleInfo.ValueColor = extModule.IsAlarm ? "#FF0000" : "#F7F7F7";
                        }
                        else
                        {
                            ExtModuleInfo.ValueColor = extModule.IsAlarm ? "#FF0000" : "#333333";
                        }
                    }
                    else
                    {
                        IsShowExtModuleInfo = false;
                    }
                }
            });
        }

        /// <summary>
        /// Builds a display item from a controller entry: a short Name and a FullName of that name
        /// plus the localized description in parentheses, e.g. MaxValue gives Name "Max" and
        /// FullName "Max (" + the LAN_RunningInfo_Max text + ")". switchCategory matters only for
        /// the Switch type; statistics items are built with its default.
        /// </summary>
        private ExtendInfo GetExtendInfo(NngClient.Model.ExtendInfo nngExtendInfo, SwitchCategory switchCategory = SwitchCategory.MechanicalSwitch)
        {
            var extendInfo = new ExtendInfo();
            extendInfo.Type = nngExtendInfo.Type;

            var name = string.Empty;
            var fullName = string.Empty;
            LanguageResource lang = LanguageHelper.LanguageResource;

            // A type with no case here keeps an empty Name and FullName but still gets its value,
            // unit and flags copied below; only Supply and Switch set ShowType.
            switch (nngExtendInfo.Type)
            {
                case ExtendInfoType.MaxValue:
                    name = "Max";
                    fullName = name + " (" + lang["LAN_RunningInfo_Max"] + ")";
                    break;
                case ExtendInfoType.MinValue:
                    name = "Min";
                    fullName = name + " (" + lang["LAN_RunningInfo_Min"] + ")";
                    break;
                case ExtendInfoType.Average:
                    name = "Avg";
                    fullName = name + " (" + lang["LAN_RunningInfo_Avg"] + ")";
                    break;
                case ExtendInfoType.RateOfRise:
                    name = "Rate";
                    fullName = name + " (" + lang["LAN_RunningInfo_Rate"] + ")";
                    break;
                case ExtendInfoType.PeakToPeak:
                    name = "P-P";
                    fullName = name + " (" + lang["LAN_RunningInfo_PP"] + ")";
                    break;
                case ExtendInfoType.GasSourceOxygenConcentration:
                    name = "Ac";
                    fullName = name + " (" + lang["LAN_RunningInfo_Ac"] + ")";
                    break;
                case ExtendInfoType.IntegralP:
                    name = "I";
                    fullName = name + " (" + lang["LAN_RunningInfo_Int"] + ")";
                    break;
                case ExtendInfoType.Supply:
                    name = "Supply";
                    fullName = name + " (" + lang["LAN_RunningInfo_S1"] + ")";
                    extendInfo.ShowType = ExtendInfoShowType.Supply;
                    break;
                case ExtendInfoType.Vacuum:
                    name = "Vacuum";
                    fullName = name + " (" + lang["LAN_RunningInfo_S2"] + ")";
                    break;
                case ExtendInfoType.Pin:
                    name = "Pin";
                    fullName = name + " (" + lang["LAN_RunningInfo_Pin"] + ")";
                    break;
                case ExtendInfoType.Pctl:
                    name = "Pctl";
                    fullName = name + " (" + lang["LAN_RunningInfo_Pctl"] + ")";
                    break;
                case ExtendInfoType.IndependentPressurizationHigh:
                    name = "H";
                    fullName = name + " (" + lang["LAN_RunningInfo_IPMH"] + ")";
                    break;
                case ExtendInfoType.IndependentPressurizationLow:
                    name = "L";
                    fullName = name + " (" + lang["LAN_RunningInfo_IPML"] + ")";
                    break;
                case ExtendInfoType.PistonPosition:
                    name = "Piston";
                    fullName = name + " (" + lang["LAN_RunningInfo_Piston"] + ")";
                    break;
                case ExtendInfoType.MulitipurposeModulePressure:
                    name = "E";
                    fullName = name + " (" + lang["LAN_RunningInfo_Ext"] + ")";
                    break;
                case ExtendInfoType.Baro:
                    name = "Baro";
                    fullName = name + " (" + lang["LAN_RunningInfo_Baro"] + ")";
                    break;
                case ExtendInfoType.Switch:
                    name = "Switch";
                    // An unlisted category falls back to the mechanical switch text, the same
                    // result as MechanicalSwitch itself.
                    var switchString = switchCategory switch
                    {
                        SwitchCategory.MechanicalSwitch => lang["LAN_MechanicalSwitch"],
                        SwitchCategory.ElectronicNpn => lang["LAN_ElectronicSwitchNPN"],
                        SwitchCategory.ElectronicPnp => lang["LAN_ElectronicSwitchPNP"],
                        _ => lang["LAN_MechanicalSwitch"]
                    };
                    fullName = name + " (" + switchString + ")";
                    extendInfo.ShowType = ExtendInfoShowType.Switch;
                    break;
            }
            extendInfo.Name = name;
            extendInfo.FullName = fullName;
            extendInfo.Value = nngExtendInfo.ValueText;
            extendInfo.Unit = nngExtendInfo.UnitText;
            // IsChecked starts from the controller's own selection, so saved choices show as
            // checked; the update methods never overwrite it, so the user's changes survive later
            // frames.
            extendInfo.IsChecked = nngExtendInfo.IsChecked;
            extendInfo.IsOpen = nngExtendInfo.IsOn;
            extendInfo.SwitchOpenValue = nngExtendInfo.SwitchOpenValueText;
            extendInfo.SwitchCloseValue = nngExtendInfo.SwitchCloseValueText;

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
        /// Updates by Type lookup only: entries whose Type has no item are ignored, and with
        /// duplicate Types every entry writes into the first match, so the last one wins.
        /// </summary>
        private void UpdateStatisticsInfo(List<NngClient.Model.ExtendInfo> nngExtendInfoList)
        {
            foreach (var nngExtendInfo in nngExtendInfoList)
            {
                var extendInfo = StatisticsInfoList.FirstOrDefault(o => o.Type == nngExtendInfo.Type);
                if (extendInfo != null)
                {
                    extendInfo.Value = nngExtendInfo.ValueText;
                    if (UserConfig.Instance.Theme == ThemeType.Dark)
                    {
                        extendInfo.ValueColor = nngExtendInfo.IsAlarm ? "#FF0000" : "#F7F7F7";
                    }
                    else
                    {
                        extendInfo.ValueColor = nngExtendInfo.IsAlarm ? "#FF0000" : "#333333";
                    }
                }
            }
        }

        private void UpdateRealTimeInfo(List<NngClient.Model.ExtendInfo> nngExtendInfoList, SwitchCategory switchCategory)
        {
            foreach (var nngExtendInfo in nngExtendInfoList)
            {
                var extendInfo = RunningInfoList.FirstOrDefault(o => o.Type == nngExtendInfo.Type);
                if (extendInfo != null)
                {
                    extendInfo.Value = nngExtendInfo.ValueText;
                    // Switch items also get their on/off state, open and close values and FullName
                    // refreshed, because the category can differ between frames; the FullName has
                    // the same format GetExtendInfo builds.
                    if (nngExtendInfo.Type == ExtendInfoType.Switch)
                    {
                        extendInfo.IsOpen = nngExtendInfo.IsOn;
                        extendInfo.SwitchOpenValue = nngExtendInfo.SwitchOpenValueText;
                        extendInfo.SwitchCloseValue = nngExtendInfo.SwitchCloseValueText;
                        LanguageResource lang = LanguageHelper.LanguageResource;
                        var switchString = switchCategory switch
                        {
                            SwitchCategory.MechanicalSwitch => lang["LAN_MechanicalSwitch"],
                            SwitchCategory.ElectronicNpn => lang["LAN_ElectronicSwitchNPN"],
                            SwitchCategory.ElectronicPnp => lang["LAN_ElectronicSwitchPNP"],
                            _ => lang["LAN_MechanicalSwitch"]
                        };
                        extendInfo.FullName = "Switch (" + switchString + ")";
                    }
                    if (UserConfig.Instance.Theme == ThemeType.Dark)
                    {
                        extendInfo.ValueColor = nngExtendInfo.IsAlarm ? "#FF0000" : "#F7F7F7";
                    }
                    else
                    {
                        extendInfo.ValueColor = nngExtendInfo.IsAlarm ? "#FF0000" : "#333333";
                    }
                }
            }
        }

        /// <summary>
        /// Collects checked types as enum names in list order, statistics first, then running info,
        /// then the module entry, and hands them to SetOperationInfo; it also detaches the live
        /// handler, so no frames arrive here after it runs.
        /// </summary>
        private void SaveInfo()
        {
            var typeList = new List<string>();
            foreach (var info in StatisticsInfoList)
            {
                if (info.IsChecked)
                    typeList.Add(info.Type.ToString());
            }
            foreach (var info in RunningInfoList)
            {
                if (info.IsChecked)
                    typeList.Add(info.Type.ToString());
            }
            // The module entry is added by its type name whether or not its panel is currently
            // shown.
            if (ExtModuleInfo.IsChecked)
                typeList.Add(ExtendInfoType.MulitipurposeModulePressure.ToString());

            ControllerAPI.SetOperationInfo(typeList);
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
        }

        public override void GoBack()
        {
            SaveInfo();
            // Closes through RaiseCloseRequest rather than base.GoBack, after the selection has
            // been sent.
            RaiseCloseRequest(true);
        }

        public override void GoHomepage()
        {
            SaveInfo();
            base.GoHomepage();
        }

        private void SelectItem(ExtendInfo extendInfo)
        {
            if (extendInfo.IsChecked)
            {
                extendInfo.IsChecked = false;
            }
            else
            {
                // At most four checked items in total, module entry included: the lists' checked
                // count is compared with 3 when the module is checked, else 4. With the module
                // checked and three list items checked, 3 >= 3 refuses the new item; with the
                // module unchecked the same three give 3 < 4, so it becomes the fourth.
                if (StatisticsInfoList.Where(x => x.IsChecked).Count() + RunningInfoList.Where(x => x.IsChecked).Count() >= (ExtModuleInfo.IsChecked ? 3 : 4))
                {
                    // IsShowTip is raised and cleared within this one call, so it always ends
                    // false and the item ends unchecked.
                    extendInfo.IsShowTip = true;
                    extendInfo.IsChecked = false; //先将之设置为false，否则界面显示时会出现错行闪烁的情况，但是这样设置有个缺点，重复报警时，不会每次都显示红色。
                    extendInfo.IsShowTip = false;
                }
                else
                {
                    extendInfo.IsShowTip = false;
                    extendInfo.IsChecked = true;
                }
            }
        }

        private void ResetExtendInfo()
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            var questionDialog = new QuestionDialog(lang["LAN_Tip"], lang["LAN_ResetStatisticsInfoTip"], "", "");
            // Goes on only when the question dialog returns true; any other answer leaves the
            // controller untouched.
            if (questionDialog.ShowDialog()!.Value)
            {
                // Success shows nothing; the lists change only when later frames bring new values.
                bool result = ControllerAPI.SetOperationInfoReset();
                if (!result)
                {
                    var dialog = new InformationDialog(lang["LAN_Tip"], CombineMultiLanguage(new List<string> { lang["LAN_Reset"], lang["LAN_Failed"] }), false);
                    dialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Unchecks everything locally, module entry included; the controller learns of this only
        /// when SaveInfo runs on leaving the page.
        /// </summary>
        private void Cleanup()
        {
            foreach (var extendInfo in StatisticsInfoList)
            {
                extendInfo.IsChecked = false;
            }

            foreach (var extendInfo in RunningInfoList)
            {
                extendInfo.IsChecked = false;
            }

            ExtModuleInfo.IsChecked = false;
        }

        private void ExtZero()
        {
            // The command has no CanExecute, so the ZeroingException state taken from the latest
            // frame is checked here instead.
            if (ExtZeroEnabled == false)
                return;
            // Only a failed zeroing is reported, with the zero-clearing text as the title and in
            // the message.
            bool result = ControllerAPI.SetGasExtPMZero();
            if (!result)
            {
                LanguageResource lang = LanguageHelper.LanguageResource;
                var dialog = new InformationDialog(lang["LAN_ZeroClearing"], CombineMultiLanguage(new List<string> { lang["LAN_ZeroClearing"], lang["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
        }
    }
}
