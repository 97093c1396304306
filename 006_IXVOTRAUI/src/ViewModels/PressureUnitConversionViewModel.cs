/*
 * Shows a pressure value converted into up to ten units, split over two lists of five, with each
 * conversion computed by the remote APPAPI service against one base entry. The constructor
 * restores the unit layout, base unit and factor from UserConfig, or fetches the unit list from
 * ModuleAPI and makes its first unit the base at factor 1. Editing a value makes that entry the
 * new base and recomputes every other entry. Changing an entry's unit saves the layout and then
 * recomputes. Changing the decimal count re-rounds everything. Each of these changes is written
 * back to UserConfig and saved straight away.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.APP;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace IXVOTRA.UI.ViewModels;

public class PressureUnitConversionViewModel : WindowViewModelBase
{
    /// <summary>
    /// Size of each display list; units past index 9 (twice this) are never shown.
    /// </summary>
    private const int PressureUnitInfoListCount = 5;
    private ObservableCollection<PressureUnitConvertInfo> _PressureUnitInfoList1;
    public ObservableCollection<PressureUnitConvertInfo> PressureUnitInfoList1
    {
        get { return _PressureUnitInfoList1; }
        set { SetProperty(ref _PressureUnitInfoList1, value); }
    }

    private ObservableCollection<PressureUnitConvertInfo> _PressureUnitInfoList2;
    public ObservableCollection<PressureUnitConvertInfo> PressureUnitInfoList2
    {
        get { return _PressureUnitInfoList2; }
        set { SetProperty(ref _PressureUnitInfoList2, value); }
    }

    private int _PressureUnitDecimal;
    public int PressureUnitDecimal
    {
        get { return _PressureUnitDecimal; }
        set { SetProperty(ref _PressureUnitDecimal, value); }
    }

    /// <summary>
    /// The entry all others are converted from. The same object also sits in one of the two lists,
    /// so UpdatePressureUnitInfoList can tell it apart by reference.
    /// </summary>
    public PressureUnitConvertInfo BasePressureUnitInfo;
    private ObservableCollection<PressureDecimalsInfo> _PressureDecimalsList;

    public ObservableCollection<PressureDecimalsInfo> PressureDecimalsList
    {
        get { return _PressureDecimalsList; }
        set { SetProperty(ref _PressureDecimalsList, value); }
    }

    private PressureDecimalsInfo _CurrentPressureDecimals;

    public PressureDecimalsInfo CurrentPressureDecimals
    {
        get { return _CurrentPressureDecimals; }
        // The order matters: RefreshPressureDecimals stores the new PressureUnitDecimal before
        // PressureUnitDecimalSelectChange rounds the values with it.
        set
        {
            SetProperty(ref _CurrentPressureDecimals, value);
            RefreshPressureDecimals();
            PressureUnitDecimalSelectChange();
        }
    }

    public IRelayCommand ChangeUnitConvertValueCommand { get; set; }
    public IRelayCommand ChangeUnitConvertCommand { get; set; }

    public PressureUnitConversionViewModel()
    {
        ChangeUnitConvertCommand = new RelayCommand<PressureUnitConvertInfo>(ChangeUnitConvert);
        ChangeUnitConvertValueCommand = new RelayCommand<PressureUnitConvertInfo>(ChangeUnitConvertValue);

        PressureUnitInfoList1 = new ObservableCollection<PressureUnitConvertInfo>();
        PressureUnitInfoList2 = new ObservableCollection<PressureUnitConvertInfo>();

        // The selected decimal count is restored from config, and the matching
        // PressureDecimalsInfo below is flagged directly, because CurrentPressureDecimals is not
        // set here.
        PressureUnitDecimal = UserConfig.Instance.PressureUnitDecimal;
        PressureDecimalsList = new ObservableCollection<PressureDecimalsInfo>
        {
            new PressureDecimalsInfo(){Decimals=0,DecimalsExample="0",IsSelected=PressureUnitDecimal==0},
            new PressureDecimalsInfo(){Decimals=1,DecimalsExample="0.0",IsSelected=PressureUnitDecimal==1},
            new PressureDecimalsInfo(){Decimals=2,DecimalsExample="0.00",IsSelected=PressureUnitDecimal==2},
            new PressureDecimalsInfo(){Decimals=3,DecimalsExample="0.000",IsSelected=PressureUnitDecimal==3},
            new PressureDecimalsInfo(){Decimals=4,DecimalsExample="0.0000",IsSelected=PressureUnitDecimal==4},
            new PressureDecimalsInfo(){Decimals=5,DecimalsExample="0.00000",IsSelected=PressureUnitDecimal==5},
            new PressureDecimalsInfo(){Decimals=6,DecimalsExample="0.000000",IsSelected=PressureUnitDecimal==6}
        };

        // On a first run, or when config holds no base or no units, the layout is fetched and
        // persisted. If the fetch returns nothing, both lists stay empty and BasePressureUnitInfo
        // stays null, which makes later updates return early.
        if (UserConfig.Instance.BaseUnitId == -1
            || UserConfig.Instance.PressureUnitConvertInfos == null
            || UserConfig.Instance.PressureUnitConvertInfos.Count == 0)
        {
            var result = ModuleAPI.GetCurrentRangeUnits();
            if (result != null && result.Units.Count > 0)
            {
                InitPressureUnitInfoList(result.Units, result.Units[0].Id, 1);
                UserConfig.Instance.BaseUnitId = result.Units[0].Id;
                UserConfig.Instance.ConvertPressureFactor = 1;
                UserConfig.Instance.PressureUnitConvertInfos = result.Units;
                UserConfig.Instance.Save();
            }
        }
        else
        {
            var result = UserConfig.Instance.PressureUnitConvertInfos;
            InitPressureUnitInfoList(result, UserConfig.Instance.BaseUnitId, UserConfig.Instance.ConvertPressureFactor);
        }
    }

    private void RefreshPressureDecimals()
    {
        for (int i = 0; i < PressureDecimalsList.Count; i++)
        {
            // Clears every other flag so that only the entry whose Decimals matches the chosen
            // value stays selected.
            if (PressureDecimalsList[i].Decimals == CurrentPressureDecimals.Decimals)
            {
                PressureDecimalsList[i].IsSelected = true;
            }
            else
            {
                PressureDecimalsList[i].IsSelected = false;
            }
        }

        PressureUnitDecimal= CurrentPressureDecimals.Decimals;
        UserConfig.Instance.PressureUnitDecimal = PressureUnitDecimal;
        UserConfig.Instance.Save();
    }

    private void InitPressureUnitInfoList(List<NngUnit> PUnits, int baseUnitId, double convertFactor)
    {
        // The base entry takes its name from the unit with the base id. If no unit has that id,
        // the name is empty and the base object is never placed in either list.
        BasePressureUnitInfo = new PressureUnitConvertInfo()
        {
            ConvertPressureUnit = PUnits.FirstOrDefault(p => p.Id == baseUnitId) != null ? PUnits.FirstOrDefault(p => p.Id == baseUnitId).Name : string.Empty,
            ConvertPressureUnitId = baseUnitId,
            ConvertPressureValue = convertFactor,
            IsSelected = true
        };

        // Units are placed in order. For example, with 7 units, indexes 0–4 go to list 1 and 5–6
        // go to list 2. The loop stops at index 10.
        for (int i = 0; i < PUnits.Count; i++)
        {
            if (i < PressureUnitInfoListCount)
            {
                // The base object is added only for the first unit carrying its id. A later
                // duplicate id gets a fresh unselected entry instead.
                if (PUnits[i].Id == BasePressureUnitInfo.ConvertPressureUnitId && PressureUnitInfoList1.FirstOrDefault(p => p.ConvertPressureUnitId == BasePressureUnitInfo.ConvertPressureUnitId) == null)
                {
                    PressureUnitInfoList1.Add(BasePressureUnitInfo);
                }
                else
                {
                    PressureUnitInfoList1.Add(new PressureUnitConvertInfo()
                    {
                        ConvertPressureUnit = PUnits[i].Name,
                        ConvertPressureUnitId = PUnits[i].Id,
                        IsSelected = false
                    });
                }
            }
            else if (i >= PressureUnitInfoListCount && i < PressureUnitInfoListCount * 2)
            {
                // List 2 also checks list 1, so the base object appears at most once across both
                // lists.
                if (PUnits[i].Id == BasePressureUnitInfo.ConvertPressureUnitId 
                    && (PressureUnitInfoList1.FirstOrDefault(p => p.ConvertPressureUnitId == BasePressureUnitInfo.ConvertPressureUnitId) == null
                    && PressureUnitInfoList2.FirstOrDefault(p => p.ConvertPressureUnitId == BasePressureUnitInfo.ConvertPressureUnitId) == null))
                {
                    PressureUnitInfoList2.Add(BasePressureUnitInfo);
                }
                else
                {
                    PressureUnitInfoList2.Add(new PressureUnitConvertInfo()
                    {
                        ConvertPressureUnit = PUnits[i].Name,
                        ConvertPressureUnitId = PUnits[i].Id,
                        IsSelected = false
                    });
                }
            }
            else
            {
                break;
            }
        }

        // The collections are replaced rather than edited, so bindings receive a property change.
        // The entries keep their identities, including the base object.
        PressureUnitInfoList1 = new ObservableCollection<PressureUnitConvertInfo>(GetPressureUnitConverts(PressureUnitInfoList1.ToList(), BasePressureUnitInfo, PressureUnitDecimal));
        PressureUnitInfoList2 = new ObservableCollection<PressureUnitConvertInfo>(GetPressureUnitConverts(PressureUnitInfoList2.ToList(), BasePressureUnitInfo, PressureUnitDecimal));
    }

    private void UpdatePressureUnitInfoList(PressureUnitConvertInfo pressureValue)
    {
        if (BasePressureUnitInfo == null)
            return;
        // This is a reference comparison. ChangeUnitConvertValue always passes the base object,
        // while ChangeUnitConvert may pass any entry.
        if (pressureValue == BasePressureUnitInfo)
        {
            var param = new NngPressureUnitConvert();
            param.RefUnit = new NngConvertPUnitInfo();
            param.RefUnit.Coefficient = BasePressureUnitInfo.ConvertPressureValue;
            param.RefUnit.UnitId = BasePressureUnitInfo.ConvertPressureUnitId;
            param.Units = new List<NngConvertPUnitInfo>();

            foreach (var unit in PressureUnitInfoList1)
            {
                // Each non-base entry costs one service call. Entries that are not the base also
                // lose their selection, so the previous base is unhighlighted.
                if (!unit.Equals(pressureValue))
                {
                    // The base value is sent with 6 places and only the result is rounded to the
                    // chosen decimals.
                    double value = GetPressureUnitConvertValue(unit.ConvertPressureUnitId, pressureValue);
                    unit.ConvertPressureValue = Math.Round(value, PressureUnitDecimal);
                    unit.IsSelected = false;
                }
                else
                    unit.ConvertPressureValue = BasePressureUnitInfo.ConvertPressureValue;
            }

            foreach (var unit in PressureUnitInfoList2)
            {
                if (!unit.Equals(pressureValue))
                {
                    double value = GetPressureUnitConvertValue(unit.ConvertPressureUnitId, pressureValue);
                    unit.ConvertPressureValue = Math.Round(value, PressureUnitDecimal);
                    unit.IsSelected = false;
                }
                else
                    unit.ConvertPressureValue = BasePressureUnitInfo.ConvertPressureValue;
            }
        }
        else
        {
            // A non-base entry whose unit changed is recomputed alone, from the unchanged base.
            double value = GetPressureUnitConvertValue(pressureValue.ConvertPressureUnitId, BasePressureUnitInfo);
            pressureValue.ConvertPressureValue = Math.Round(value, PressureUnitDecimal);
        }
    }

    /// <summary>
    /// Converts the base value into one unit with a single service call. The base coefficient is
    /// rounded first; with the default 6, for example, 1.23456789 is sent as 1.234568.
    /// </summary>
    private double GetPressureUnitConvertValue(int pressureUnitID, PressureUnitConvertInfo baseUnitConvertInfo, int decimals = 6)
    {
        var param = new NngPressureUnitConvert();
        param.Units = new List<NngConvertPUnitInfo>();
        param.RefUnit = new NngConvertPUnitInfo()
        {
            UnitId = baseUnitConvertInfo.ConvertPressureUnitId,
            Coefficient = Math.Round(baseUnitConvertInfo.ConvertPressureValue, decimals)
        };
        param.Units.Add(new NngConvertPUnitInfo { UnitId = pressureUnitID });
        // The service's response replaces the request object.
        param = APPAPI.GetNngPressureUnitConvert(param);
        // Returns the coefficient of the first returned unit, or NaN when there is no response or
        // it has no units. Math.Round keeps NaN unchanged for the caller.
        return param != null && param.Units.Count > 0 ? param.Units.First().Coefficient : double.NaN;
    }

    /// <summary>
    /// Converts a whole list in one batch call and writes the rounded values and the service's unit
    /// names into the given entries, then returns that same list. It returns null if either
    /// argument is null.
    /// </summary>
    public static List<PressureUnitConvertInfo> GetPressureUnitConverts(List<PressureUnitConvertInfo> pressureUnitConvertInfos, PressureUnitConvertInfo baseUnitConvertInfo, int decimals = 6)
    {
        if (pressureUnitConvertInfos == null || baseUnitConvertInfo == null)
        {
            return null;
        }

        var param = new NngPressureUnitConvert();
        param.Units = new List<NngConvertPUnitInfo>();
        param.RefUnit = new NngConvertPUnitInfo()
        {
            UnitId = baseUnitConvertInfo.ConvertPressureUnitId,
            Coefficient = baseUnitConvertInfo.ConvertPressureValue
        };

        // One request item is added per entry, in list order, and each carries only its unit id.
        for (int i = 0; i < pressureUnitConvertInfos.Count; i++)
        {
            param.Units.Add(new NngConvertPUnitInfo { UnitId = pressureUnitConvertInfos[i].ConvertPressureUnitId });
        }

        param = APPAPI.GetNngPressureUnitConvert(param);
        if (param.Units != null && param.Units.Count > 0)
        {
            foreach (var pressureUnit in pressureUnitConvertInfos)
            {
                // Results are matched by unit id, not by position, so duplicate ids all take the
                // first match. Entries with no match keep their old value and name.
                var index = param.Units.FindIndex(t => t.UnitId == pressureUnit.ConvertPressureUnitId);
                if (index != -1)
                {
                    pressureUnit.ConvertPressureValue = Math.Round(param.Units[index].Coefficient, decimals);
                    pressureUnit.ConvertPressureUnit = param.Units[index].UnitName;
                }
            }
        }

        return pressureUnitConvertInfos;
    }

    /// <summary>
    /// 修改压力值，更新界面显示
    /// </summary>
    /// <param name="pressureValue"></param>
    private void ChangeUnitConvertValue(PressureUnitConvertInfo pressureValue)
    {
        // The keyboard opens with the entry's current value as its starting text.
        string unitValue = "";
        var _valueRange = new ValueRangeType(0, 10000, unitValue, true, true, double.NaN);
        var keyboard = new Framework.DigitalKeyboard("", _valueRange, pressureValue.ConvertPressureValue.ToString(), -1, false, false, default(AltitudeTipInfoType));
        // The entry is marked selected before the dialog, whether or not it is confirmed.
        pressureValue.IsSelected = true;
        if (keyboard.ShowDialog() == true)
        {
            // Double.Parse uses the current culture to read the keyboard text.
            pressureValue.ConvertPressureValue = Double.Parse(keyboard.ReturnValue);            
        }

        // The entry becomes the base even when the dialog is cancelled, and then its existing
        // value is the factor. Because it is now the base, the update below takes the
        // full-recompute branch.
        BasePressureUnitInfo = pressureValue;
        UserConfig.Instance.BaseUnitId = pressureValue.ConvertPressureUnitId;
        UserConfig.Instance.ConvertPressureFactor = pressureValue.ConvertPressureValue;
        UserConfig.Instance.Save();
        UpdatePressureUnitInfoList(pressureValue);
    }

    /// <summary>
    /// 修改压力单位
    /// </summary>
    /// <param name="pressureValue"></param>
    private void ChangeUnitConvert(PressureUnitConvertInfo pressureValue)
    {
        // The dialog opens with the entry's current unit id. The new unit is read from its view
        // model only when the dialog returns true.
        var selectUnitWindow = new SelectUnitWindow("", pressureValue.ConvertPressureUnitId, true);
        if (selectUnitWindow.ShowDialog() == true)
        {
            pressureValue.ConvertPressureUnit = (selectUnitWindow.DataContext as SelectUnitViewModel).SelectUnit;
            pressureValue.ConvertPressureUnitId = (selectUnitWindow.DataContext as SelectUnitViewModel).SelectUnitID;
            // The layout is rebuilt from list 1 then list 2, so the next construction restores the
            // same order, names and ids.
            var Pressures = new List<NngUnit>();
            foreach (var pressure in _PressureUnitInfoList1)
            {
                var p = new NngUnit();
                p.Id = pressure.ConvertPressureUnitId;
                p.Name = pressure.ConvertPressureUnit;
                Pressures.Add(p);
            }
            foreach (var pressure in _PressureUnitInfoList2)
            {
                var p = new NngUnit();
                p.Id = pressure.ConvertPressureUnitId;
                p.Name = pressure.ConvertPressureUnit;
                Pressures.Add(p);
            }
            // This holds when the edited entry is the base object itself: its id was just changed,
            // so the new base unit is stored. For another entry that picked the base's unit, the
            // same id is written again.
            if (pressureValue.ConvertPressureUnitId == BasePressureUnitInfo.ConvertPressureUnitId)
            {
                UserConfig.Instance.BaseUnitId = pressureValue.ConvertPressureUnitId;
            }

            UserConfig.Instance.PressureUnitConvertInfos = Pressures;
            UserConfig.Instance.Save();
            // If the edited entry is the base, every other entry is recomputed against its kept
            // value in the new unit. Otherwise only the edited entry is recomputed from the base.
            UpdatePressureUnitInfoList(pressureValue);
        }

    }
    /// <summary>
    /// 小数位数修改
    /// </summary>
    private void PressureUnitDecimalSelectChange()
    {
        // This re-runs the full recompute from the base, using the PressureUnitDecimal just
        // stored.
        UpdatePressureUnitInfoList(BasePressureUnitInfo);
    }

    /// <summary>
    /// 系统设置
    /// </summary>
    public override void SystemSettings()
    {
        // The settings window is shown modally; control returns only after it closes.
        SystemSettingWindow systemSettingWindow = new SystemSettingWindow();
        systemSettingWindow.ShowDialog();
    }
}

/// <summary>
/// 压力单位换算信息
/// </summary>
public class PressureUnitConvertInfo : ObservableObject
{

    /// <summary>
    /// A plain auto-property without change notification, unlike the other members, so a binding on
    /// it does not update when it is reassigned.
    /// </summary>
    public int ConvertPressureUnitId { get; set; }

    private double _ConvertPressureValue;
    public double ConvertPressureValue
    {
        get { return _ConvertPressureValue; }
        set { SetProperty(ref _ConvertPressureValue, value); }
    }

    private string _ConvertPressureUnit;
    public string ConvertPressureUnit
    {
        get { return _ConvertPressureUnit; }
        set { SetProperty(ref _ConvertPressureUnit, value); }
    }


    private bool _IsSelected;
    public bool IsSelected
    {
        get { return _IsSelected; }
        set { SetProperty(ref _IsSelected, value); }
    }
}

/// <summary>
/// 压力单位设置小数位数信息
/// </summary>
public class PressureDecimalsInfo : ObservableObject
{
    private int _Decimals;
    public int Decimals
    {
        get { return _Decimals; }
        set { SetProperty(ref _Decimals, value); }
    }

    private string _DecimalsExample;
    public string DecimalsExample
    {
        get { return _DecimalsExample; }
        set { SetProperty(ref _DecimalsExample, value); }
    }

    private bool _IsSelected;
    public bool IsSelected
    {
        get { return _IsSelected; }
        set { SetProperty(ref _IsSelected, value); }
    }

    /// <summary>
    /// Shows the bare decimal count; for example, the entry for "0.000" displays as 3.
    /// </summary>
    public override string ToString()
    {
        return Decimals.ToString();
    }
}
