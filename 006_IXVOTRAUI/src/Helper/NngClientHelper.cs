/*
 * Turns the extended-info entries of a live data sample into at most four display items and merges
 * them into an observable collection the view is bound to. Matching items are edited in place
 * rather than replaced. GetExtendInfoList pools the control entries, the measure entries and the
 * first electrical entry. It maps each checked entry to a short name, a localized full name, a
 * sort index and a show type, and sorts the results with ExtendInfoCompare. It then updates
 * matching items, removes stale ones and inserts new ones by sort index. GetValueColor supplies
 * the text color, and GetExectricalMeasureItemName supplies the electrical label.
 */
using Configuration;
using Framework;
using IXVOTRA.UI.Helper;
using IXVOTRA.UI.Models;
using IXVOTRA.NngClient.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.Helper
{
    public class NngClientHelper
    {
        /// <summary>
        /// Entries are taken in the order control, then measure, then electrical. Only checked
        /// entries count toward the limit of four. For example, with four checked control entries,
        /// no measure or electrical entry is shown.
        /// </summary>
        public static void GetExtendInfoList(IXVOTRA.NngClient.Model.LiveData liveData, ObservableCollection<ExtendInfo> ExtendInfoList,List<IXVOTRA.NngClient.Model.ExtendInfo> controlExtendInfoList, List<IXVOTRA.NngClient.Model.ExtendInfo> measureExtendInfoList)
        {
            // Copying the control list keeps the following AddRange and Add from changing the
            // caller's list.
            List<IXVOTRA.NngClient.Model.ExtendInfo> tempExtendInfoList = new List<IXVOTRA.NngClient.Model.ExtendInfo>(controlExtendInfoList);
            tempExtendInfoList.AddRange(measureExtendInfoList);
            if (liveData.ElectricalInfo != null && liveData.ElectricalInfo.Count>0)
            {
                // Only the first electrical entry is used; any further ones are ignored.
                tempExtendInfoList.Add(liveData.ElectricalInfo[0]);
            }

            List<IXVOTRA.UI.ExtendInfo> listExtendInfos = new List<IXVOTRA.UI.ExtendInfo>();

            LanguageResource languResource = LanguageHelper.LanguageResource;
            for (int i = 0; i < tempExtendInfoList.Count; i++)
            {
                
                // Unchecked entries are skipped before the cap is checked, so they never take one
                // of the four slots.
                if (!tempExtendInfoList[i].IsChecked) continue;
                string name = "";
                string fullName = "";
                int index = 0;
                // Every type keeps the Common show type except S1 and Switch. A type not handled
                // by the switch below keeps empty names and sort index 0.
                ExtendInfoShowType showType = ExtendInfoShowType.Common;
                switch (tempExtendInfoList[i].Type)
                {
                    case ExtendInfoType.MaxValue:
                        name = "Max";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Max"] + ")";
                        // The index is a display order, not a list position.
                        // AddExtendInfoBySortIndex keeps items in ascending order of it, so Rate
                        // (21) goes before Min (22) and Max (23).
                        index = 23;
                        break;
                    case ExtendInfoType.MinValue:
                        name = "Min";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Min"] + ")";
                        index = 22;
                        break;
                    case ExtendInfoType.Average:
                        name = "Avg";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Avg"] + ")";
                        index = 25;
                        break;
                    case ExtendInfoType.ChangeRate:
                        name = "Rate";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Rate"] + ")";
                        index = 21;
                        break;
                    case ExtendInfoType.PeakToPeak:
                        name = "P-P";
                        fullName = name + " (" + languResource["LAN_RunningInfo_PP"] + ")";
                        index = 24;
                        break;
                    case ExtendInfoType.Accumulator:
                        name = "Ac";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Ac"] + ")";
                        index = 6;
                        break;
                    case ExtendInfoType.Int:
                        name = "I";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Int"] + ")";
                        index = 7;
                        break;
                    case ExtendInfoType.S1:
                        name = "Supply";
                        fullName = name + " (" + languResource["LAN_RunningInfo_S1"] + ")";
                        index = 8;
                        // S1 gets the Regulator show type when the sample reports an electrically
                        // controlled pressure regulator, and the Pressure show type otherwise.
                        showType = liveData.HasElecPressureRugulator ? ExtendInfoShowType.Regulator : ExtendInfoShowType.Pressure;//电控调压模块时，s1状态新增一个调压图标
                        break;
                    case ExtendInfoType.S2:
                        name = "Vacuum";
                        fullName = name + " (" + languResource["LAN_RunningInfo_S2"] + ")";
                        index = 9;
                        break;
                    case ExtendInfoType.Pin:
                        name = "Pin";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Pin"] + ")";
                        index = 10;
                        break;
                    case ExtendInfoType.Pctl:
                        name = "Pctl";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Pctl"] + ")";
                        index = 11;
                        break;
                    case ExtendInfoType.IPMH:
                        name = "H";
                        fullName = name + " (" + languResource["LAN_RunningInfo_IPMH"] + ")";
                        index = 12;
                        break;
                    case ExtendInfoType.IPML:
                        name = "L";
                        fullName = name + " (" + languResource["LAN_RunningInfo_IPML"] + ")";
                        index = 13;
                        break;
                    case ExtendInfoType.PistonPosition:
                        name = "Piston";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Piston"] + ")";
                        index = 15;
                        break;
                    case ExtendInfoType.Ext:
                        name = "E";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Ext"] + ")";
                        index = 18;
                        break;
                    case ExtendInfoType.Baro:
                        name = "Baro";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Baro"] + ")";
                        index = 17;
                        break;
                    case ExtendInfoType.Switch:
                        name = "Switch";
                        fullName = name + " (" + languResource["LAN_RunningInfo_Switch"] + ")";
                        index = 16;
                        showType = ExtendInfoShowType.Switch;
                        break;
                    // Electrical entries take their short name from the measuring category and
                    // leave FullName empty. Their index of 1 is the lowest assigned here, so they
                    // sort ahead of every other type.
                    case ExtendInfoType.ElectricalA://电测
                        name = GetExectricalMeasureItemName(tempExtendInfoList[i].CurrentCategory);
                        index = 1;
                        break;
                }
                // Unit, value and switch texts are copied as preformatted strings. The alarm flag
                // becomes a theme-dependent color.
                listExtendInfos.Add(new ExtendInfo
                {
                    Type = tempExtendInfoList[i].Type,
                    ShowType = showType,
                    Name = name,
                    FullName = fullName,
                    Unit = tempExtendInfoList[i].UnitText,
                    Value = tempExtendInfoList[i].ValueText,
                    IsChecked = tempExtendInfoList[i].IsChecked,
                    IsOpen = tempExtendInfoList[i].IsOn,
                    SwitchOpenValue = tempExtendInfoList[i].SwitchOpenValueText,
                    SwitchCloseValue = tempExtendInfoList[i].SwitchCloseValueText,
                    SortIndex = index,
                    ValueColor = GetValueColor(tempExtendInfoList[i].IsAlarm),
                    SourceState = tempExtendInfoList[i].PressureSourceState,
                });
                // Stops after the fourth checked entry, so any later entries are not looked at.
                if (listExtendInfos.Count == 4)
                {
                    break;
                }
                
            }
            
            // Sorting happens after the cap, so it orders the four chosen items but does not
            // affect which four are chosen.
            listExtendInfos.Sort(new ExtendInfoCompare());
            if (ExtendInfoList != null)
            {
                // Walks backwards so that removing the item at i does not shift the items still to
                // be visited.
                for (int i = ExtendInfoList.Count - 1; i >= 0; i--)
                {
                    bool isFindType = false;
                    foreach (var item in listExtendInfos)
                    {
                        // Items are matched by Type alone. Type and ShowType are not copied, so an
                        // existing item keeps the show type it was created with.
                        if (ExtendInfoList[i].Type == item.Type)
                        {
                            ExtendInfoList[i].Name = item.Name;
                            ExtendInfoList[i].FullName = item.FullName;
                            ExtendInfoList[i].Unit = item.Unit;
                            ExtendInfoList[i].Value = item.Value;
                            ExtendInfoList[i].ValueColor = item.ValueColor;
                            ExtendInfoList[i].IsOpen = item.IsOpen;
                            ExtendInfoList[i].SwitchOpenValue = item.SwitchOpenValue;
                            ExtendInfoList[i].SwitchCloseValue = item.SwitchCloseValue;
                            ExtendInfoList[i].IsChecked = item.IsChecked;
                            ExtendInfoList[i].SortIndex = item.SortIndex;
                            // Every updated item gets a border here; the last item's border is
                            // cleared again after the merge.
                            ExtendInfoList[i].IsShowBorder = true;
                            ExtendInfoList[i].SourceState = item.SourceState;
                            isFindType = true;
                        }
                    }
                    // An item whose type is no longer among the chosen four is removed from the
                    // view.
                    if (!isFindType)
                    {
                        ExtendInfoList.Remove(ExtendInfoList[i]);
                    }
                }
                // Second pass: any chosen type not yet in the collection is inserted at its sort
                // position, not appended at the end.
                foreach (var item in listExtendInfos)
                {
                    bool isFindType = false;
                    foreach (var mitem in ExtendInfoList)
                    {
                        if (mitem.Type == item.Type)
                        {
                            isFindType = true;
                        }
                    }
                    if (!isFindType)
                    {
                        AddExtendInfoBySortIndex(ExtendInfoList, item);
                    }
                }
            }
            else
            {
                // This branch runs only when no collection was passed in; the new collection is
                // built from the already sorted list.
                ExtendInfoList = new ObservableCollection<ExtendInfo>(listExtendInfos);
            }

            // After all removals and inserts, the item that ends up last has no border, whatever
            // its type.
            if(ExtendInfoList.Count>0)
            ExtendInfoList[ExtendInfoList.Count - 1].IsShowBorder = false;//最后一项不显示边框
        }

        /// <summary>
        /// Maps the electrical measuring range to its label; any category not listed gets "------".
        /// </summary>
        private static string GetExectricalMeasureItemName(ElectricalCategory category) {
            string name = string.Empty;
            switch (category)
            {
                case ElectricalCategory._22mA:
                    name = "22 mA";
                    break;
                case ElectricalCategory._22mA_24V:
                    name = "22 mA & 24 V";
                    break;
                case ElectricalCategory._10V:
                    name = "10 V";
                    break;
                case ElectricalCategory._1V:
                    name = "1 V";
                    break;
                case ElectricalCategory._100mV:
                    name = "100 mV";
                    break;
                default:
                    name = "------";
                    break;
            }
            return name;
        }

        /// <summary>
        /// Inserts before the first item whose SortIndex is equal or greater, or appends when all
        /// are smaller. For example, with indexes 8, 16, 23, a new 21 is inserted at position 2,
        /// and a new 25 is appended. On an empty collection the loop does not run and the item is
        /// inserted at 0.
        /// </summary>
        private static void AddExtendInfoBySortIndex(ObservableCollection<ExtendInfo> ExtendInfoList, ExtendInfo extendInfo)
        {
            int selectedIndex = 0;
            for (int i = 0; i < ExtendInfoList.Count; i++)
            {
                if (ExtendInfoList[i].SortIndex >= extendInfo.SortIndex)
                {
                    selectedIndex = i;
                    break;
                }
                else
                {
                    if (i == ExtendInfoList.Count - 1)
                    {
                        ExtendInfoList.Add(extendInfo);
                        return;
                    }
                }
            }
            ExtendInfoList.Insert(selectedIndex, extendInfo);
        }
        /// <summary>
        /// Alarm values are red in both themes. Non-alarm values are light grey on the dark theme
        /// and dark grey otherwise.
        /// </summary>
        private static string GetValueColor(bool isAlarm)
        {
            string color = "#333333";
            if (UserConfig.Instance.Theme == ThemeType.Dark)
            {
                color = isAlarm ? "#FF0000" : "#CCCCCC";
            }
            else
            {
                color = isAlarm ? "#FF0000" : "#333333";
            }
            return color;
        }
    }
}
