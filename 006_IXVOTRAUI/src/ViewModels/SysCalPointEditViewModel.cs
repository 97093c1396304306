/*
 * Lets the user review and edit the calibration points of one module before a multipoint
 * calibration starts. The constructor sets the pressure-source choice and field visibility from
 * the module type and the controller board type. It then loads points and limits from ModuleAPI
 * and the height correction from CommonData. EditPoint replaces the selected point and rejects
 * duplicates, and PressureAltitudeEdit edits the height correction and sends it to ServiceAPI.
 * SavePoint checks point spacing, dedupes and sorts the points, opens SysCalMultipointWindow, and
 * calls Cancel once that window closes.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Obdalio.Business;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels;

public class SysCalPointEditViewModel : WindowViewModelBase
{
    public int ModuleIndex { get; set; }

    /// <summary>
    /// Filled from ReadModuleCalPointList; they bound the keyboard range in EditPoint and set the
    /// spacing thresholds in SavePoint.
    /// </summary>
    public double LowLim { get; set; }
    public double HighLim { get; set; }

    private HeightCorrection heightCorrection;

    public CalibrationRole Role = CalibrationRole.User;
    /// <summary>
    /// In single-point mode the stored point list is ignored and one point equal to 100 kPa,
    /// converted to the module's unit, is used instead.
    /// </summary>
    private bool IsSingleCalibration = false;

    #region xaml data member

    /// <summary>
    /// Index of the selected grid row; EditPoint writes the new value at this index, not at the
    /// position of the value passed in.
    /// </summary>
    private int _GridSelIndex;
    public int GridSelIndex
    {
        get { return _GridSelIndex; }
        set { SetProperty(ref _GridSelIndex, value); }
    }

    private bool _IsShowHeight = true;
    public bool IsShowHeight
    {
        get { return _IsShowHeight; }
        set { SetProperty(ref _IsShowHeight, value); }
    }
    private string _PressureAltitude = "0";
    public string PressureAltitude
    {
        get { return _PressureAltitude; }
        set { SetProperty(ref _PressureAltitude, value); }
    }

    /// <summary>
    /// Updated only in PressureAltitudeEdit, so it shows "∆H=0" until the height is edited,
    /// whatever height was loaded.
    /// </summary>
    private string _AltitudeTip = "∆H=0";
    public string AltitudeTip
    {
        get { return _AltitudeTip; }
        set { SetProperty(ref _AltitudeTip, value); }
    }

    private string _PressureSouce;
    public string CurrentPressureSource
    {
        get { return _PressureSouce; }
        set { SetProperty(ref _PressureSouce, value); }
    }

    private List<string> _PressureSouceList = new List<string>();
    public List<string> PressureSouceList
    {
        get { return _PressureSouceList; }
        set { SetProperty(ref _PressureSouceList, value); }
    }

    private bool _IsShowHeightAndSource = true;
    public bool IsShowHeightAndSource
    {
        get { return _IsShowHeightAndSource; }
        set { SetProperty(ref _IsShowHeightAndSource, value); }
    }


    private string _Unit;
    public string Unit
    {
        get { return _Unit; }
        set { SetProperty(ref _Unit, value); }
    }

    private ObservableCollection<double> _Calpoints;
    public ObservableCollection<double> Calpoints
    {
        get { return _Calpoints; }
        set { SetProperty(ref _Calpoints, value); }
    }

    private SysCalibrationModuleInfo _CalModule;
    public SysCalibrationModuleInfo CalModule
    {
        get { return _CalModule; }
        set { SetProperty(ref _CalModule, value); }
    }

    /// <summary>
    /// Widened to 1066 on AC1 boards, where the height field is hidden.
    /// </summary>
    private int _PressureSourceWidth = 528;
    public int PressureSourceWidth
    {
        get { return _PressureSourceWidth; }
        set { SetProperty(ref _PressureSourceWidth, value); }
    }

    #endregion

    public ICommand SavePointCommand { get; set; }
    public ICommand EditPointCommand { get; set; }
    public ICommand PressureAltitudeEditCommand { get; set; }

    public SysCalPointEditViewModel(SysCalibrationModuleInfo module, CalibrationRole role, bool isSingleCal = false)
    {
        ModuleIndex = module.ModuleIndex;
        CalModule = module;
        Role = role;
        IsSingleCalibration = isSingleCal;
        var lang = LanguageHelper.LanguageResource;
        ControllerBoardType ct = ControllerAPI.GetLiveData().BoardType;
        PressureSouceList.AddRange(new string[] { lang["LAN_ExternalPressure"], lang["LAN_InternalPressure"] });
        // For the two WG_0_32mA board types, both the height and source selectors are hidden and
        // the source is fixed to external; every other type defaults to internal.
        if (module.CalModuleType == BoardPMType.WG_0_32mA_B || module.CalModuleType == BoardPMType.WG_0_32mA_D)
        {
            IsShowHeightAndSource = false;
            CurrentPressureSource = lang["LAN_ExternalPressure"];
        }
        else
        {
            CurrentPressureSource = lang["LAN_InternalPressure"];
        }
        if (ct == ControllerBoardType.AC1)
        {
            IsShowHeight = false;
            PressureSourceWidth = 1066;
        }
        var module1 = ModuleAPI.GetModuleInfoByIndex(ModuleIndex);
        EditPointCommand = new RelayCommand<double>(EditPoint);
        SavePointCommand = new RelayCommand(SavePoint);
        PressureAltitudeEditCommand = new RelayCommand(PressureAltitudeEdit);
        InitSysCalPoint();
        InitHeighCorrectionConfig();
    }

    /// <summary>
    /// Always starts a fresh collection. Stored points are text parsed with double.Parse under the
    /// current culture, and their order is kept as read.
    /// </summary>
    public void InitSysCalPoint()
    {
        Calpoints = new ObservableCollection<double>();
        var calpoints = ModuleAPI.ReadModuleCalPointList(ModuleIndex, Role);
        Unit = calpoints.UnitText;
        LowLim = calpoints.Low;
        HighLim = calpoints.High;
        if (IsSingleCalibration)
        {
            PressureUnit unit = Units.GetUnitById(CalModule.UnitId) as PressureUnit;
            var calpoint = PressureUnit.ConvertFromKPa(100, unit);
            Calpoints.Add(calpoint);
        }
        else
        {
            foreach (var item in calpoints.PointList)
            {
                Calpoints.Add(double.Parse(item));
            }
        }
    }

    void InitHeighCorrectionConfig()
    {
        heightCorrection = CommonData.GetCalibrationHeightCorrection();
        // Only the height text is shown here; AltitudeTip is not derived from the loaded height.
        PressureAltitude = heightCorrection.HeightText;
    }

    /// <summary>
    /// The height text, tip and service values are read back from the same object passed to the
    /// window once it closes, whatever the dialog result. So the service is updated on every call.
    /// </summary>
    void PressureAltitudeEdit()
    {
        ACHeadHeightSettingWindow window = new ACHeadHeightSettingWindow(heightCorrection);
        window.ShowDialog();
        PressureAltitude = heightCorrection.HeightText;
        // The tip shows only the sign of the height, for example -3 gives "∆H<0".
        if (heightCorrection.Height == 0) AltitudeTip = "∆H=0";
        else if (heightCorrection.Height < 0) AltitudeTip = "∆H<0";
        else AltitudeTip = "∆H>0";

        NngHeightCorrection info = new NngHeightCorrection();
        info.Height = heightCorrection.Height;
        info.Gravity = heightCorrection.Gravity;
        info.Density = heightCorrection.Density;
        info.Temperature = heightCorrection.Temperature;
        info.IsMetric = heightCorrection.IsMetric;
        info.TemperatureUnitId = heightCorrection.TemperatureUnitId;
        ServiceAPI.SetPressureAltitude(info);
    }

    /// <summary>
    /// Negative points are spaced-checked only when LowLim is below zero, against 5% of |LowLim|.
    /// Positive points are checked against 5% of the span. Zero falls in neither check. Example:
    /// LowLim -100 and HighLim 100 give a threshold of 10 for positive points, so 50 and 58 are
    /// rejected (gap 8). The first pair that is too close shows an error and nothing is saved.
    /// </summary>
    private void SavePoint()
    {
        var lang = LanguageHelper.LanguageResource;

        if (LowLim < 0)
        {
            var minus = Calpoints.Where(o => o < 0).OrderBy(o => o).ToList();
            if (minus.Count > 1)
            {
                double threshold = Math.Abs(LowLim) * 0.05;
                for (int i = 0; i < minus.Count - 1; i++)
                {
                    double cha = Math.Abs(minus[i] - minus[i + 1]);
                    if (cha < threshold)
                    {
                        // The threshold is printed with 7 decimals and then trimmed: 0.05 becomes
                        // "0.0500000" and then "0.05", while 10 becomes "10." and then "10".
                        string message = string.Format(lang["LAN_IntervalIsTooSmall"], $"{minus[i]}、{minus[i + 1]}",
                            threshold.ToString("F7").TrimEnd('0').Trim('.') + " " + CalModule.Unit);
                        ErrorInfoDialog info = new ErrorInfoDialog(lang["LAN_Tip"], message);
                        info.ShowDialog();
                        return;
                    }
                }
            }
        }
        var plus = Calpoints.Where(o => o > 0).OrderBy(o => o).ToList();
        if (plus.Count > 1)
        {
            double threshold = Math.Abs(HighLim - LowLim) * 0.05;
            for (int i = 0; i < plus.Count - 1; i++)
            {
                double cha = Math.Abs(plus[i] - plus[i + 1]);
                if (cha < threshold)
                {
                    string message = string.Format(lang["LAN_IntervalIsTooSmall"], $"{plus[i]}、{plus[i + 1]}", 
                        threshold.ToString("F7").TrimEnd('0').Trim('.') + " " + CalModule.Unit);
                    ErrorInfoDialog info = new ErrorInfoDialog(lang["LAN_Tip"], message);
                    info.ShowDialog();
                    return;
                }
            }
        }

        var calibrationPoints = ConvertMultipointCalInfo();
        // The source is chosen by comparing the displayed text with the localized "internal"
        // string, so both must come from the same language resource.
        var isInternal = CurrentPressureSource.Equals(LanguageHelper.LanguageResource["LAN_InternalPressure"]);
        var multipointCal = new SysCalMultipointWindow(CalModule, calibrationPoints, Role, isInternal, heightCorrection, IsSingleCalibration);
        multipointCal.ShowDialog();
        // Called after the multipoint window closes, whether or not calibration finished there.
        Cancel();
    }

    /// <summary>
    /// Numbers the cleaned points from 0 in ascending order, with "---" as the measured value until
    /// measured; only the first entry starts active.
    /// </summary>
    ObservableCollection<MultipointCalInfo> ConvertMultipointCalInfo()
    {
        var collection = new ObservableCollection<MultipointCalInfo>();
        // Calpoints is replaced so the grid also shows the cleaned list. Because HashSet order is
        // not defined, sorting follows: [5, 1, 5, 3] becomes [1, 3, 5].
        Calpoints = new ObservableCollection<double>(DelRepeat(Calpoints.ToList()));
        Calpoints = new ObservableCollection<double>(Calpoints.OrderBy(o => o));
        for (int i = 0; i < Calpoints.Count; i++)
        {
            collection.Add(new MultipointCalInfo
            {
                CalibrationPoint = Calpoints[i].ToString(),
                ID = i,
                RealCalValue = "---",
                StandardCalValue = Calpoints[i].ToString(),
                IsActive = false,
                IsStable = false,
            });
        }
        collection.First().IsActive = true;

        return collection;
    }
    
    void EditPoint(double value)
    {
        string g = "";
        // The keyboard limits input to LowLim through HighLim; the value passed in only pre-fills
        // it.
        ValueRangeType range = new ValueRangeType(LowLim, HighLim, unit: g, integer: true, decimals: true, ratio: double.NaN);
        DigitalKeyboard keyboard = new DigitalKeyboard("", range, value.ToString(), 6);
        if (keyboard.ShowDialog() == true)
        {
            double dValue = double.Parse(keyboard.ReturnValue);
            var index = Calpoints.IndexOf(dValue);
            // The duplicate test uses exact double equality, and entering the row's own current
            // value again is accepted as an ordinary edit.
            if (index >= 0 && index != GridSelIndex)
            {
                var lang = LanguageHelper.LanguageResource;
                ErrorInfoDialog info = new ErrorInfoDialog(lang["LAN_Tip"], lang["LAN_ExistsSameCalibrationPoint"]);
                info.ShowDialog();
            }
            else
            {
                Calpoints[GridSelIndex] = double.Parse(keyboard.ReturnValue);
            }
        }
    }
    
    /// <summary>
    /// Drops repeats by exact double equality; the result order is not the input order.
    /// </summary>
    List<double> DelRepeat(List<double> list)
    {
        List<double> l = new List<double>(new HashSet<double>(list));
        return l;
    }
}
