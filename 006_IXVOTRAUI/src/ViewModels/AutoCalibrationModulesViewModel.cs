/*
 * Builds the auto-calibration screen from the modules that ModuleAPI.GetCalibrationPMs reports.
 * Dut modules fill DetectedCalibrationModules and a standard module becomes
 * StandardCalibrationModule. Each detected module is then checked for accuracy through ModuleAPI
 * and for range containment within the standard module's limits. Failures are shown red and
 * disabled; passes are preselected into validDetectedPMs. Starting calibration packs the
 * still-selected valid modules, the standard module, the height correction, the role and the
 * timeout into an AutoCalibrationModel for AutoCalibrationPointEditWindow, then reloads the module
 * list. The height correction is loaded from CommonData, edited through ACHeadHeightSettingWindow
 * and pushed to ServiceAPI.SetPressureAltitude, and its sign drives AltitudeTip.
 */
using Configuration;
using CommunityToolkit.Mvvm.Input;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Obdalio.Business.Config;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels;

public class AutoCalibrationModulesViewModel: WindowViewModelBase
{

    #region 绑定属性
    /// <summary>
    /// 检测到的可供修正的PM的列表
    /// </summary>
    private ObservableCollection<SysCalibrationModuleInfo> _DetectedCalibrationModules;

    /// <summary>
    /// Filled by InitModules with Dut and DutUnit modules only, and emptied only by UninitModules.
    /// </summary>
    public ObservableCollection<SysCalibrationModuleInfo> DetectedCalibrationModules
    {
        get { return _DetectedCalibrationModules; }
        set { SetProperty(ref _DetectedCalibrationModules, value); }
    }

    private SysCalibrationModuleInfo _StandardCalibrationModule;

    /// <summary>
    /// InitModules replaces this for every Standard or StandardUnit module it meets, so with
    /// several the last one wins. If none is reported, the previous value stays, which at first is
    /// the empty object from the constructor. Its Lrv and Urv bound the range check.
    /// </summary>
    public SysCalibrationModuleInfo StandardCalibrationModule
    {
        get { return _StandardCalibrationModule; }
        set { SetProperty(ref _StandardCalibrationModule, value); }
    }

    private string _AltitudeTip;
    /// <summary>
    /// 跟压力修正对比后，符合当前工况的标识:
    /// 当前工况的压力修正，后台是不会受影响的，允许随时开启或关闭；
    /// 标识用于提前告知用户待修正的值是否符合当前的工况,给用户正确的开启压力修正参考；
    /// ∆H = 0: 恰好符合当前工况；
    /// ∆H < 0 : 修正值比当前工况偏大
    /// ∆H > 0:  修正值比当前工况偏小
    /// </summary>
    public string AltitudeTip
    {
        get { return _AltitudeTip; }
        set
        {
            SetProperty(ref _AltitudeTip, value);
        }
    }

    private string _PressureAltitude;
    /// <summary>
    /// 当前工况参数
    /// </summary>
    public string PressureAltitude
    {
        get { return _PressureAltitude; }
        set { SetProperty(ref _PressureAltitude, value); }
    }

    /// <summary>
    /// Kept as the keypad's string, default "300", and passed unparsed into AutoCalibrationModel.
    /// </summary>
    private string _TimeoutInterval;
    /// <summary>
    /// 自动修正超时时间
    /// </summary>
    public string TimeoutInterval
    {
        get { return _TimeoutInterval; }
        set { SetProperty(ref _TimeoutInterval, value); }
    }

    private bool _IsShowPressureAltitude;
    /// <summary>
    /// 是否显示压力修正一行
    /// </summary>
    public bool IsShowPressureAltitude
    {
        get { return _IsShowPressureAltitude; }
        set { 
            SetProperty(ref _IsShowPressureAltitude, value); }
    }

    /// <summary>
    /// 开始自动修正命令
    /// </summary>
    public ICommand StartAuto_CalCommand { get; set; }
    /// <summary>
    /// 压力修正栏编辑命令
    /// </summary>
    public ICommand PressureAltitudeEditCommand { get; set; }
    /// <summary>
    /// 自动修正超时时间编辑命令
    /// </summary>
    public ICommand TimeoutIntervalEditCommand { get; set; }
    #endregion

    /// <summary>
    /// 自动修正角色
    /// </summary>
    public CalibrationRole Role;// 角色
    /// <summary>
    /// Null until the first CheckStandardModuleAvailable and rebuilt on each call. StartAutoCal
    /// reads it with ?. to cover the null case.
    /// </summary>
    private List<SysCalibrationModuleInfo> validDetectedPMs;// 修正检测到的合格PM

    #region 按钮前景设定属性
    /// <summary>
    /// 跟压力修正对比后 可提示工况参数是否符合条件
    /// </summary>
    HeightCorrection heightCorrection;
    #endregion
    #region 构造函数
    /// <summary>
    /// The role argument is cast to CalibrationRole by underlying numeric value, overwriting the
    /// User default set first. The module list and the height correction are both loaded before the
    /// window is shown.
    /// </summary>
    public AutoCalibrationModulesViewModel(IXVOTRA.Common.Enum.NngCalibrationRole role) : base() {

        Role = CalibrationRole.User;
        validDetectedPMs = null;

        _AltitudeTip = "∆H=0";
        _PressureAltitude = "0 cm";
        _TimeoutInterval = "300";
        _IsShowPressureAltitude = true;
        _DetectedCalibrationModules = new ObservableCollection<SysCalibrationModuleInfo>();
        _StandardCalibrationModule = new SysCalibrationModuleInfo();
        this.Role = (CalibrationRole)role;
        this.StartAuto_CalCommand = new RelayCommand(StartAutoCal);
        this.PressureAltitudeEditCommand = new RelayCommand(PressureAltitudeEdit);
        this.TimeoutIntervalEditCommand = new RelayCommand(TimeoutIntervalEdit);
        InitModules();
        InitHeighCorrectionConfig();
    }
    #endregion

    #region 事件
    #region 按钮事件

    /// <summary>
    /// 开始自动修正
    /// </summary>
    private void StartAutoCal()
    {

        LanguageResource languageResource = LanguageHelper.LanguageResource;
        // Where is lazy, so Count() and ToList() read IsSelectived at click time, picking up any
        // ticks the user removed. Only modules in validDetectedPMs can qualify, so a failed module
        // never reaches the model.
        var selectedItems = validDetectedPMs?.Where(o=>o.IsSelectived);
        if (selectedItems != null && selectedItems.Count() > 0)//检测到可用的被修正PM
        {
            //开始自动修正
            AutoCalibrationModel autoCalibrationModel = new AutoCalibrationModel();
            autoCalibrationModel.StandardCalPM = StandardCalibrationModule;
            autoCalibrationModel.DetectedCalPMs = selectedItems.ToList();
            autoCalibrationModel.HeightCorrection = heightCorrection;
            autoCalibrationModel.Role = Role;
            autoCalibrationModel.TimeoutInterval = TimeoutInterval;
            AutoCalibrationPointEditWindow window = new AutoCalibrationPointEditWindow(autoCalibrationModel);
            window.ShowDialog();
            // After the dialog closes, the list is cleared and rebuilt from the API. Validity and
            // selections are recomputed, and passing modules come back preselected.
            UninitModules();
            InitModules();
        }
        else
        {
            WarningInfoDialog warningInfoDialog = new WarningInfoDialog(languageResource["LAN_Tip"], languageResource["LAN_StandardModuleNotAvalableWarningInfo"], true);
            var ret = warningInfoDialog.ShowDialog();

        }
    }
    /// <summary>
    /// 检验标准模块是否具备自动修正的条件
    /// </summary>
    private void CheckStandardModuleAvailable()
    {
        // A failing module is coloured red and disabled, and it keeps the unselected state from
        // InitModules. A passing module is selected and given the ItemContentColor theme resource,
        // which FindResource requires to exist.
        validDetectedPMs = new List<SysCalibrationModuleInfo>();
        foreach (SysCalibrationModuleInfo detectPM in DetectedCalibrationModules)
        {
            if (!ModuleCanAutoCalibrationed(detectPM))
            {
                detectPM.RangTextColor = "#FFFF0000";
                detectPM.IsEnabled = false;
            }
            else
            {
                detectPM.IsSelectived = true;
                detectPM.RangTextColor = Application.Current.FindResource("ItemContentColor").ToString();
                validDetectedPMs.Add(detectPM);
            }
        }
    }
    /// <summary>
    /// 判断被修正模块能否具备自动修正的条件
    /// </summary>
    /// <param name="detectPM"></param>
    /// <returns></returns>
    private bool ModuleCanAutoCalibrationed(SysCalibrationModuleInfo detectPM)
    {
        // Both checks must pass. Because && short-circuits, the range check and its unit lookups
        // are skipped once accuracy fails.
        return CheckModuleAccuracyAvailable(detectPM) && CheckModuleRangeAvailable(detectPM);
    }

    /// <summary>
    /// 检验被修正模块的精度是否满足条件
    /// </summary>
    /// <param name="detectPM"></param>
    /// <returns></returns>
    private bool CheckModuleAccuracyAvailable(SysCalibrationModuleInfo detectPM)
    {
        bool isMultiRange;
        isMultiRange = detectPM.IsMultiRange;
        var isReturn = ModuleAPI.CheckAutoCalAccuracy(detectPM.ModuleIndex, Role,isMultiRange);
        return isReturn;
    }
    /// <summary>
    /// 检验被修正模块的量程是否满足条件
    /// </summary>
    /// <param name="detectPM"></param>
    /// <returns></returns>
    private bool CheckModuleRangeAvailable(SysCalibrationModuleInfo detectPM)
    {
        // Both detected limits are converted into the standard module's unit and must lie inside
        // the standard's limits, inclusive at both ends. With limits already in the same unit, a
        // standard of 0~1000 accepts a detected 0~700 but rejects -10~700. Both sets of limits are
        // the Gauge-offset ones built by InitModules.
        Unit detectPMUnit = Units.GetUnitById(detectPM.UnitId);

        Unit standardPMUnit = Units.GetUnitById(StandardCalibrationModule.UnitId);
        double detectPMLrv = Units.Convert(detectPM.Lrv, detectPMUnit, standardPMUnit);
        double detectPMUrv = Units.Convert(detectPM.Urv, detectPMUnit, standardPMUnit);
        return detectPMLrv >= StandardCalibrationModule.Lrv && detectPMUrv <= StandardCalibrationModule.Urv;
    }
    /// <summary>
    /// 初始化压力修正的配置
    /// </summary>
    private void InitHeighCorrectionConfig()
    {
        // 在刷新界面详细信息之前加载配置
        heightCorrection = CommonData.GetCalibrationHeightCorrection();
        PressureAltitude = heightCorrection.HeightText;

        // Only the sign of Height matters: for example, -12.5 gives "∆H<0". PressureAltitudeEdit
        // repeats this mapping after an edit.
        if (heightCorrection.Height == 0)
            AltitudeTip = $"∆H=0";
        else if (heightCorrection.Height < 0)
            AltitudeTip = $"∆H<0";
        else
            AltitudeTip = $"∆H>0";
    }

    /// <summary>
    /// 压力修正栏目编辑响应
    /// </summary>
    private void PressureAltitudeEdit()
    {
        //重新设置压力修正参数
        ACHeadHeightSettingWindow window = new ACHeadHeightSettingWindow(heightCorrection);
        // The dialog result is not checked. Whatever the settings window left on heightCorrection
        // is displayed and sent.
        window.ShowDialog();
        PressureAltitude = heightCorrection.HeightText;

        if (heightCorrection.Height == 0)
            AltitudeTip = $"∆H=0";
        else if (heightCorrection.Height < 0)
            AltitudeTip = $"∆H<0";
        else
            AltitudeTip = $"∆H>0";

        // Only these six values are sent. Enabled, DensityName and the display texts are not
        // copied to the controller model.
        IXVOTRA.NngComm.BusinessModel.Controller.NngHeightCorrection nngHeightCorrection = new IXVOTRA.NngComm.BusinessModel.Controller.NngHeightCorrection();
        nngHeightCorrection.Height = heightCorrection.Height;
        nngHeightCorrection.Gravity = heightCorrection.Gravity;
        nngHeightCorrection.Density = heightCorrection.Density;
        nngHeightCorrection.Temperature = heightCorrection.Temperature;
        nngHeightCorrection.IsMetric = heightCorrection.IsMetric;
        nngHeightCorrection.TemperatureUnitId = heightCorrection.TemperatureUnitId;
        ServiceAPI.SetPressureAltitude(nngHeightCorrection);
    }
    /// <summary>
    /// 自动修正超时时间编辑响应
    /// </summary>
    private void TimeoutIntervalEdit()
    {
        LanguageResource languageResource = LanguageHelper.LanguageResource;
        // Accepts 30 to 3600, with the LAN_TimeOut text as the suffix and an empty title. The
        // accepted string is stored without parsing.
        DigitalKeyboard numberPad = new DigitalKeyboard("", new ValueRangeType(30, 3600, languageResource["LAN_TimeOut"]), TimeoutInterval);
        if (numberPad.ShowDialog().GetValueOrDefault())
        {
            TimeoutInterval = numberPad.ReturnValue;
        }
    }
    #endregion

    #region 内部方法
    /// <summary>
    /// 将PM部件加到控件中
    /// </summary>
    private void InitModules()
    {
        //获取校验Pm信息
        NngCalibrationPMs nngPMsInfo1 = ModuleAPI.GetCalibrationPMs();
        // When the API returns null, no modules are added. The corner and validity steps below
        // still run on whatever the list holds, which is empty after UninitModules.
        if (nngPMsInfo1 != null)
        {
            //PM显式在列表中的集合
            string date = string.Empty;
            foreach (NngCalibrationPM mdl in nngPMsInfo1.Modules)
            {
                // For Gauge modules, the limits used for the range check are offset by 100 kPa, in
                // the module's unit. The displayed RangWithoutUnit still uses the raw limits.
                double offset = PressureUnit.ConvertFromKPa(100, Units.GetUnitById(mdl.UnitID) as PressureUnit);
                // The offset is computed for every module but applied only when InnerPType is
                // Gauge.
                double lrv = mdl.InnerPType == PressureType.Gauge ? mdl.Lrv - offset : mdl.Lrv;
                double urv = mdl.InnerPType == PressureType.Gauge ? mdl.Urv - offset : mdl.Urv;
                date = ModuleAPI.GetCalDate(mdl.ModuleIndex, Role);
                // A null or empty Accuracy becomes 0. Any other text goes through double.Parse,
                // which throws if it is not numeric.
                double accurary = string.IsNullOrEmpty(mdl.Accuracy) ? 0 : double.Parse(mdl.Accuracy);
                if ((mdl.PMType == IXVOTRA.Common.Enum.BoardPMType.Dut) || (mdl.PMType == IXVOTRA.Common.Enum.BoardPMType.DutUnit))
                {
                    DetectedCalibrationModules.Add(new SysCalibrationModuleInfo
                    {
                        ID = mdl.Id,
                        RangText = mdl.InnerRangText,
                        RangText1  = GetRangeTextFromMultiRange(mdl.InnerRangText, 0),
                        RangText2 = GetRangeTextFromMultiRange(mdl.InnerRangText, 1),
                        CalModuleType = mdl.PMType,
                        ModuleIndex = mdl.ModuleIndex,
                        Unit = mdl.UnitText,
                        Lrv = lrv,
                        Urv = urv,
                        UnitId = mdl.UnitID,
                        IsMultiRange = mdl.IsMultiRange,
                        RangWithoutUnit = $"({Math.Round(mdl.Lrv,2)}~{Math.Round(mdl.Urv,2)})",
                        PMType = mdl.PMType,
                        CalibrationDate = date,
                        IsSelectived = false,
                        Accuracy = accurary
                    });

                }
                else if ((mdl.PMType == IXVOTRA.Common.Enum.BoardPMType.Standard) || (mdl.PMType == IXVOTRA.Common.Enum.BoardPMType.StandardUnit))
                {
                    StandardCalibrationModule = new SysCalibrationModuleInfo
                    {
                        ID = mdl.Id,
                        RangText = mdl.InnerRangText,
                        RangText1 = GetRangeTextFromMultiRange(mdl.InnerRangText, 0),
                        RangText2 = GetRangeTextFromMultiRange(mdl.InnerRangText, 1),
                        CalModuleType = mdl.PMType,
                        ModuleIndex = mdl.ModuleIndex,
                        Unit = mdl.UnitText,
                        Lrv = lrv,
                        Urv = urv,
                        UnitId = mdl.UnitID,
                        IsMultiRange = mdl.IsMultiRange,
                        RangWithoutUnit = $"({Math.Round(mdl.Lrv,2)}~{Math.Round(mdl.Urv,2)})",
                        PMType = mdl.PMType,
                        CalibrationDate = date,
                        IsShowSplitOffline = false,
                        Accuracy = accurary
                    };
                }
            }
        }
        
        //设定边框圆角
        if (DetectedCalibrationModules.Count == 1)
        {
            // With one module it gets rounded corners all round and no split line. With two or
            // more, the first gets the top corners, the last gets the bottom corners, and only the
            // last hides its split line. An empty list is left alone.
            DetectedCalibrationModules.FirstOrDefault().StrCornerRadius = "5";
            DetectedCalibrationModules.FirstOrDefault().IsShowSplitOffline = false;
        }
        else if(DetectedCalibrationModules.Count >=2)
        {
            DetectedCalibrationModules.FirstOrDefault().StrCornerRadius = "5,5,0,0";
            DetectedCalibrationModules.LastOrDefault().IsShowSplitOffline = false;
            DetectedCalibrationModules.LastOrDefault().StrCornerRadius = "0,0,5,5";
        }
        // Runs after the loop because the range check needs the final StandardCalibrationModule.
        CheckStandardModuleAvailable();
    }

    /// <summary>
    /// Only the detected list is cleared. StandardCalibrationModule stays until InitModules meets a
    /// standard module again.
    /// </summary>
    private void UninitModules()
    {
        DetectedCalibrationModules.Clear();
    }

    /// <summary>
    /// Splits on "、" and labels the requested part. For example, "0~100 kPa、0~1 MPa" with index 1
    /// gives "R2: 0~1 MPa " with a trailing space. Split always returns at least one element, so a
    /// single-range module yields an empty string for index 1.
    /// </summary>
    private string GetRangeTextFromMultiRange(string rangeText, int index)
    {
        string[] strs = rangeText.Split("、");
        if (strs.Count() > 0 && index < strs.Count())
        {
            return $"R{index + 1}: {strs[index]} ";
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion
    #endregion

}
