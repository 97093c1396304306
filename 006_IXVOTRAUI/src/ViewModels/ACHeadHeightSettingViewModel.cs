/*
 * Lets the user edit the height-correction parameters on the HeightCorrection object passed to the
 * constructor: height difference, medium density, gravity, temperature, unit system and the
 * enabled flag. Each edit command opens a numeric keypad dialog. The keypad's range and unit
 * suffix depend on CurrentSystemOfUnit. On acceptance, the command writes the value and its
 * display text onto that object and then calls SaveHeadHeightParam, which mirrors the unit system
 * into IsMetric. Switching units converts height, density and gravity together. Each conversion
 * starts from private unrounded working copies, and only the stored values are rounded. Nothing is
 * sent to the controller from here.
 */
using Configuration;
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Obdalio.Business.Config;

namespace IXVOTRA.UI.ViewModels;

/// <summary>
/// Every command writes straight into HeightCorrection and then calls SaveHeadHeightParam. This
/// view model has no separate save or cancel step.
/// </summary>
public class ACHeadHeightSettingViewModel : WindowViewModelBase
{
    #region 绑定属性
    public ICommand ChangeEnabledCommand { get; private set; }
    public IRelayCommand<string> EditSystemOfUnitCommand { get; private set; }
    public ICommand EditHeightDifferenceCommand { get; private set; }
    public ICommand EditStandardDensityOfMediumCommand { get; private set; }
    public ICommand EditGravitationalAccelerationCommand { get; private set; }
    public ICommand EditTemperatureCommand { get; private set; }
    private HeightCorrection _HeightCorrection;
    public HeightCorrection HeightCorrection
    {
        get { return _HeightCorrection; }
        set
        {
            SetProperty(ref _HeightCorrection, value);
        }
    }
    /// <summary>
    /// Decides the keypad ranges, the suffixes and which preset density constants are offered. It
    /// is seeded from IsMetric in the constructor and written back to IsMetric by
    /// SaveHeadHeightParam.
    /// </summary>
    private SystemOfUnit _CurrentSystemOfUnit;
    public SystemOfUnit CurrentSystemOfUnit
    {
        get { return _CurrentSystemOfUnit; }
        set { SetProperty(ref _CurrentSystemOfUnit, value); }
    }
    /// <summary>
    /// Working copies of height, density and gravity in the current unit system. EditSystemOfUnit
    /// converts these, not the rounded values on HeightCorrection, so each switch starts from the
    /// last unrounded result rather than the 4, 3 or 2 decimal value that was stored.
    /// </summary>
    private double _HeadHeight = 0;
    private double _Density = 0;
    private double _Gravity = 0;
    #endregion

    #region 构造函数
    /// <summary>
    /// The working copies are seeded from the stored values. The unit system is taken from IsMetric
    /// before any edit can run, so the first switch converts in the right direction.
    /// </summary>
    public ACHeadHeightSettingViewModel(HeightCorrection heightCorrection) : base()
    {
        ChangeEnabledCommand = new RelayCommand(ChangeEnabled);
        EditSystemOfUnitCommand = new RelayCommand<string>(EditSystemOfUnit);
        EditHeightDifferenceCommand = new RelayCommand(EditHeightDifference);
        EditStandardDensityOfMediumCommand = new RelayCommand(EditStandardDensityOfMedium);
        EditGravitationalAccelerationCommand = new RelayCommand(EditGravitationalAcceleration);
        EditTemperatureCommand = new RelayCommand(EditTemperature);
        _HeightCorrection = heightCorrection;
        _HeightCorrection.Enabled = true;// 在此开启补偿
        CurrentSystemOfUnit = HeightCorrection.IsMetric ? Obdalio.Business.Config.SystemOfUnit.MetricSystem : Obdalio.Business.Config.SystemOfUnit.ImperialSystem;
        _HeadHeight = HeightCorrection.Height;
        // If the stored density exactly equals one of the imperial preset constants, it is
        // replaced by GetRealValue's longer literal before any later unit conversion uses it.
        _Density = GetRealValue(HeightCorrection.Density);
        _Gravity = HeightCorrection.Gravity;
    }
    #endregion

    #region 方法
    /// <summary>
    /// Exact-match lookup: a value equal to one of the four ConstantDefine imperial density presets
    /// returns the matching literal with more decimal places. Any other value, 0 included, comes
    /// back unchanged. It is applied only to the working density _Density, never to
    /// HeightCorrection.Density itself.
    /// </summary>
    private double GetRealValue(double value)
    {
        double result = value;
        switch (value)
        {
            case ConstantDefine.AirDensityInImperial:
                result = 0.080711610486462;
                break;
            case ConstantDefine.NitrogenDensityInImperial:
                result = 0.078089887640034;
                break;
            case ConstantDefine.WaterDensityInImperialc:
                result = 62.421972534000005;
                break;
            case ConstantDefine.OilDensityInImperial:
                result = 57.11610486861;
                break;
            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// 修改是否启用压力修正
    /// </summary>
    private void ChangeEnabled()
    {
        // Only the flag flips. The unit system is unchanged, so SaveHeadHeightParam just rewrites
        // the same IsMetric value.
        HeightCorrection.Enabled = !HeightCorrection.Enabled;
        SaveHeadHeightParam();
    }

    /// <summary>
    /// 修改单位制
    /// </summary>
    /// <param name="strSystemOfUnit"></param>
    private void EditSystemOfUnit(string strSystemOfUnit)
    {
        // Enum.Parse is case-sensitive here and throws if the command parameter names no
        // SystemOfUnit member.
        SystemOfUnit SystemOfUnit = (SystemOfUnit)Enum.Parse(typeof(SystemOfUnit), strSystemOfUnit);
        // Conversion happens only on a real change. Picking the system already in use skips both
        // branches and just reassigns and saves. Going Imperial to Metric converts the working
        // copies to SI. It stores height rounded to 4 decimals with " cm", density to 3 with "
        // kg/m³", and gravity to 2 with " m/s²". Temperature is not converted here.
        if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem && SystemOfUnit == SystemOfUnit.MetricSystem)
        {
            // _HeadHeight keeps the full converted value; only the local headHeight is rounded for
            // storage and text.
            _HeadHeight = UnitsConverter.ToSIHeight(_HeadHeight);
            double headHeight = Math.Round(_HeadHeight, 4);
            HeightCorrection.Height = headHeight;
            HeightCorrection.HeightText = headHeight.ToString() + " cm";
            _Density = UnitsConverter.ToSIDensity(_Density);
            double density = Math.Round(_Density, 3);
            HeightCorrection.Density = density;
            HeightCorrection.DensityText = density.ToString() + " kg/m³";
            _Gravity = UnitsConverter.ToSIGravity(_Gravity);
            double gravity = Math.Round(_Gravity, 2);
            HeightCorrection.Gravity = gravity;
            HeightCorrection.GravityText = gravity.ToString() + " m/s²";
        }
        else if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem && SystemOfUnit == SystemOfUnit.ImperialSystem)
        {
            _HeadHeight = UnitsConverter.ToBIHeight(_HeadHeight);
            double headHeight = Math.Round(_HeadHeight, 4);
            HeightCorrection.Height = headHeight;
            HeightCorrection.HeightText = headHeight.ToString() + " in";
            _Density = UnitsConverter.ToBIDensity(_Density);
            double density = Math.Round(_Density, 3);
            HeightCorrection.Density = density;
            HeightCorrection.DensityText = density.ToString() + " lb/ft³";
            _Gravity = UnitsConverter.ToBIGravity(_Gravity);
            double gravity = Math.Round(_Gravity, 2);
            HeightCorrection.Gravity = gravity;
            HeightCorrection.GravityText = gravity.ToString() + " ft/s²";
        }
        // Must come after the branches, which compare the requested system against the old
        // CurrentSystemOfUnit.
        CurrentSystemOfUnit = SystemOfUnit;
        SaveHeadHeightParam();
    }
    /// <summary>
    /// 修改压力差
    /// </summary>
    private void EditHeightDifference()
    {
        Configuration.LanguageResource languageResource = Configuration.LanguageHelper.LanguageResource;
        // Metric allows -1000 to 1000 cm. For imperial, the converted bounds are floored and
        // ceiled, so the whole-number range is at least as wide as the metric one. If neither
        // system is current, the suffix stays empty and the default ValueRangeType is used.
        string suffix = "";
        string tittle = languageResource["LAN_HeightDifference"].ToString();
        ValueRangeType valueRangeType = new ValueRangeType();
        if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
        {
            suffix = " cm";
            valueRangeType = new ValueRangeType(-1000, 1000, suffix);
        }
        else if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
        {
            suffix = " in";
            valueRangeType = new ValueRangeType(Math.Floor(UnitsConverter.ToBIHeight(-1000)), Math.Ceiling(UnitsConverter.ToBIHeight(1000)), suffix);
        }
        HeadHeightKeyboard keyPad = new HeadHeightKeyboard(tittle, valueRangeType, HeightCorrection.Height.ToString(),
            -1, IXVOTRA.NngClient.API.ControllerAPI.IsLiquidControl,IXVOTRA.UI.Views.HeadHeightType.AutoCalibrate);
        // GetValueOrDefault treats a null or false dialog result as cancel and leaves everything
        // untouched. An accepted value is stored unrounded, unlike the values written by a unit
        // switch.
        if (keyPad.ShowDialog().GetValueOrDefault())
        {
            _HeadHeight = double.Parse(keyPad.ReturnValue);
            HeightCorrection.Height = _HeadHeight;
            HeightCorrection.HeightText = _HeadHeight.ToString() + suffix;
            SaveHeadHeightParam();
        }
    }
    /// <summary>
    /// 修改工况介质密度
    /// </summary>
    private void EditStandardDensityOfMedium()
    {
        LanguageResource languageResource = LanguageHelper.LanguageResource;
        string suffix = "";
        string tittle = languageResource["LAN_StandardDensityOfMedium"].ToString();
        ValueRangeType valueRangeType = new ValueRangeType();
        double airDensity = 0;
        double nitrogenDensity = 0;
        double deionizedWaterDensity = 0;
        double diethylhexylSebacateOilDensity = 0;
        // The control type picks the preset pair offered on the keypad: air and nitrogen for gas,
        // deionized water and oil for liquid. The unused pair stays 0.
        bool isGas = !ControllerAPI.IsLiquidControl;
        if (isGas)
        {
            if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
            {
                suffix = " kg/m³";
                valueRangeType = new ValueRangeType(0.01, 2000, suffix);
                airDensity = ConstantDefine.AirDensityInMetric;
                nitrogenDensity = ConstantDefine.NitrogenDensityInMetric;
            }
            else if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
            {
                suffix = " lb/ft³";
                // The metric limits of 0.01 and 2000 kg/m³ are converted and rounded to 3
                // decimals. The imperial presets are rounded the same way, and DensityName
                // matching later relies on that rounding.
                valueRangeType = new ValueRangeType(Math.Round(UnitsConverter.ToBIDensity(0.01), 3), Math.Round(UnitsConverter.ToBIDensity(2000), 3), suffix);
                airDensity = Math.Round(UnitsConverter.ToBIDensity(ConstantDefine.AirDensityInMetric), 3);
                nitrogenDensity = Math.Round(UnitsConverter.ToBIDensity(ConstantDefine.NitrogenDensityInMetric), 3);
            }
        }
        else
        {
            if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
            {
                suffix = " kg/m³";
                valueRangeType = new ValueRangeType(0.01, 2000, suffix);
                deionizedWaterDensity = ConstantDefine.WaterDensityInMetric;
                diethylhexylSebacateOilDensity = ConstantDefine.OilDensityInMetric;
            }
            else if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
            {
                suffix = " lb/ft³";
                valueRangeType = new ValueRangeType(Math.Round(UnitsConverter.ToBIDensity(0.01), 3), Math.Round(UnitsConverter.ToBIDensity(2000), 3), suffix);
                deionizedWaterDensity = Math.Round(UnitsConverter.ToBIDensity(ConstantDefine.WaterDensityInMetric), 3);
                diethylhexylSebacateOilDensity = Math.Round(UnitsConverter.ToBIDensity(ConstantDefine.OilDensityInMetric), 3);
            }
        }
        GasDensityDigitalKeyboard keyPad = new GasDensityDigitalKeyboard(tittle, valueRangeType, HeightCorrection.Density.ToString(),
            airDensity, nitrogenDensity, deionizedWaterDensity, diethylhexylSebacateOilDensity, isGas);
        if (keyPad.ShowDialog().GetValueOrDefault())
        {
            var res = Convert.ToDouble(keyPad.ReturnValue);
            if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
            {
                if (isGas)
                {
                    // Exact double matching against preset values decides the display name. These
                    // constants must stay in step with the presets above: 1.293 and 1.251 in
                    // metric, and the rounded values 0.081 and 0.078 in imperial.
                    switch (res)
                    {
                        case ConstantDefine.AirDensityInMetric:
                            HeightCorrection.DensityName = languageResource["LAN_Air"];
                            break;
                        case ConstantDefine.NitrogenDensityInMetric:
                            HeightCorrection.DensityName = languageResource["LAN_Nitrogen"];
                            break;
                        default:
                            HeightCorrection.DensityName = languageResource["LAN_Custom"];
                            break;
                    }
                }
                else
                {
                    switch (res)
                    {
                        case ConstantDefine.WaterDensityInMetric:
                            HeightCorrection.DensityName = languageResource["LAN_DeionizedWater"];
                            break;
                        case ConstantDefine.OilDensityInMetric:
                            HeightCorrection.DensityName = languageResource["LAN_DiethylhexylSebacateOil"];
                            break;
                        default:
                            HeightCorrection.DensityName = languageResource["LAN_Custom"];
                            break;
                    }
                }
            }
            else if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
            {
                if (isGas)
                {
                    switch (res)
                    {
                        case ConstantDefine.AirDensityInImperial:
                            HeightCorrection.DensityName = languageResource["LAN_Air"];
                            break;
                        case ConstantDefine.NitrogenDensityInImperial:
                            HeightCorrection.DensityName = languageResource["LAN_Nitrogen"];
                            break;
                        default:
                            HeightCorrection.DensityName = languageResource["LAN_Custom"];
                            break;
                    }
                }
                else
                {
                    switch (res)
                    {
                        case ConstantDefine.WaterDensityInImperialc:
                            HeightCorrection.DensityName = languageResource["LAN_DeionizedWater"];
                            break;
                        case ConstantDefine.OilDensityInImperial:
                            HeightCorrection.DensityName = languageResource["LAN_DiethylhexylSebacateOil"];
                            break;
                        default:
                            HeightCorrection.DensityName = languageResource["LAN_Custom"];
                            break;
                    }
                }
            }
            // The stored density is the keypad value as entered. _Density goes through
            // GetRealValue instead, so an imperial preset picked here converts from its longer
            // literal on the next unit switch.
            double density = double.Parse(keyPad.ReturnValue);
            _Density = GetRealValue(density);
            HeightCorrection.Density = density;
            HeightCorrection.DensityText = density.ToString() + suffix;
            SaveHeadHeightParam();
        }
    }
    /// <summary>
    /// 修改当地重力加速度
    /// </summary>
    private void EditGravitationalAcceleration()
    {
        Configuration.LanguageResource languageResource = Configuration.LanguageHelper.LanguageResource;
        string suffix = "";
        string tittle = languageResource["LAN_GravitationalAcceleration"].ToString();
        ValueRangeType valueRangeType = new ValueRangeType();
        // Metric allows 9 to 10 m/s². The imperial bounds are the converted limits floored and
        // ceiled. The accepted value goes unrounded into both _Gravity and HeightCorrection.
        if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
        {
            suffix = " m/s²";
            valueRangeType = new ValueRangeType(9, 10, suffix);
        }
        else if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
        {
            suffix = " ft/s²";
            valueRangeType = new ValueRangeType(Math.Floor(UnitsConverter.ToBIGravity(9)), Math.Ceiling(UnitsConverter.ToBIGravity(10)), suffix);
        }
        DigitalKeyboard keyPad = new DigitalKeyboard(tittle, valueRangeType, HeightCorrection.Gravity.ToString());
        if (keyPad.ShowDialog().GetValueOrDefault())
        {
            _Gravity = double.Parse(keyPad.ReturnValue);
            HeightCorrection.Gravity = _Gravity;
            HeightCorrection.GravityText = _Gravity.ToString() + suffix;
            SaveHeadHeightParam();
        }
    }

    /// <summary>
    /// Range, suffix and limits come from HeightCorrection's own temperature fields, not from
    /// CurrentSystemOfUnit, and EditSystemOfUnit never converts temperature. The accepted value is
    /// rounded to 2 decimals; for example 23.456 is stored and shown as 23.46.
    /// </summary>
    private void EditTemperature()
    {
        Configuration.LanguageResource languageResource = Configuration.LanguageHelper.LanguageResource;
        string suffix = " " + HeightCorrection.TemperatureUnitText;
        string tittle = languageResource["LAN_Temperature"].ToString();
        ValueRangeType valueRangeType = new ValueRangeType(HeightCorrection.TemperatureLowerLimit, HeightCorrection.TemperatureUpperLimit, suffix);
        DigitalKeyboard numberPad = new DigitalKeyboard(tittle, valueRangeType, HeightCorrection.Temperature.ToString());
        if (numberPad.ShowDialog().GetValueOrDefault())
        {
            HeightCorrection.Temperature = Math.Round(double.Parse(numberPad.ReturnValue), 2);
            HeightCorrection.TemperatureText = HeightCorrection.Temperature.ToString() + suffix;
            SaveHeadHeightParam();
        }
    }
    /// <summary>
    /// 将当前单位制写入压力修正参数
    /// </summary>
    private void SaveHeadHeightParam()
    {
        // Each edit method calls this last. The edited fields are already set on HeightCorrection
        // by then, so only IsMetric remains to be synced.
        HeightCorrection.IsMetric = CurrentSystemOfUnit == SystemOfUnit.MetricSystem ? true : false;
    }
    #endregion
}
