/*
 * Builds setup models for the UI from controller and module data. These models raise change
 * notifications. GetControlSetupInfo and GetMeasureSetupInfo each fetch one transfer object and
 * copy its fields into a new model. They round pressure values to the reported number of decimals
 * and build display strings from values, unit texts and localized resource entries. The control
 * setup and the calibration query both pass height-correction data through
 * ConvertHeightCorrection, so density names and unit suffixes match. GetMeasureSetupInfo keeps the
 * last range id in static state, so a later call without an argument queries the same range. When
 * a fetch yields null, the caller gets an unfilled model.
 */
using System;
using IXVOTRA.Common;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Module;
using Obdalio.Core;

namespace IXVOTRA.UI
{
    /// <summary>
    /// The three static fields below are the only state here, and every caller in the process
    /// shares them.
    /// </summary>
    public static class CommonData
    {
        /// <summary>
        /// Returns a new ControlSetupInfo on each call instead of updating an existing one, so a
        /// view bound to an earlier instance keeps the old values until it is given the new one. If
        /// ControllerAPI yields null, the result keeps its defaults: nested models null, texts null
        /// and edit flags false.
        /// </summary>
        public static ControlSetupInfo GetControlSetupInfo()
        {
            ControlSetupInfo controlSetupInfo = new ControlSetupInfo();
            var info = ControllerAPI.GetControlSetupInfo();

            if (info != null)
            {
                // This is the localized string table; the LAN_Closed entry supplies the text shown
                // below whenever a feature is switched off.
                var res = Configuration.LanguageHelper.LanguageResource;
                // Every Math.Round below uses this number of decimals. Math.Round throws
                // ArgumentOutOfRangeException outside 0 to 15 and rounds midpoints to even, so
                // with 2 decimals 0.125 becomes 0.12.
                int decimals = info.Decimals;
                controlSetupInfo.RangeSelectionMode = info.RangeSelectionMode;

                controlSetupInfo.PType = info.PType;
                // Only Gauge and Absolute get a label; Unknown, Vacuum and SealedGauge leave
                // PTypeText null, so a bound view shows nothing for them.
                switch (controlSetupInfo.PType)
                {
                    case PressureType.Unknown:
                        break;
                    case PressureType.Gauge:
                        controlSetupInfo.PTypeText = res["LAN_Gauge"];
                        break;
                    case PressureType.Absolute:
                        controlSetupInfo.PTypeText = res["LAN_Absolute"];
                        break;
                    case PressureType.Vacuum:
                        break;
                    case PressureType.SealedGauge:
                        break;
                }
                controlSetupInfo.EnableSetPType = info.EnableSetPType;

                controlSetupInfo.ControllerMode = info.ControllerMode;
                //Stability区块根据稳控模式进行可用度的改变
                switch (controlSetupInfo.ControllerMode)
                {
                    // Fast and Standard lock both stability and slew rate editing, and only Custom
                    // unlocks them; a mode not listed here keeps the false defaults of
                    // ControlSetupInfo.
                    case IXVOTRA.Common.Enum.ControlWorkingPattern.Fast:
                        controlSetupInfo.EnableSetStability = false;
                        controlSetupInfo.EnableSetSlewRate = false;
                        break;
                    case IXVOTRA.Common.Enum.ControlWorkingPattern.Standard:
                        controlSetupInfo.EnableSetStability = false;
                        controlSetupInfo.EnableSetSlewRate = false;
                        break;
                    case IXVOTRA.Common.Enum.ControlWorkingPattern.Custom:
                        controlSetupInfo.EnableSetStability = true;
                        controlSetupInfo.EnableSetSlewRate = true;
                        break;
                }

                // A new Stability object is filled field by field, so later edits through the view
                // change this object and not info.Stability.
                controlSetupInfo.Stability = new Stability();
                controlSetupInfo.Stability.IsStabilityValueInPercent = info.Stability.IsStabilityValueInPercent;
                controlSetupInfo.Stability.StabilityValueInPercent = info.Stability.StabilityValueInPercent;
                controlSetupInfo.Stability.StabilityValue = info.Stability.StabilityValue;
                controlSetupInfo.Stability.StabilityUnitId = info.Stability.StabilityUnitId;
                controlSetupInfo.Stability.StabilityUnitText = info.Stability.StabilityUnitText;
                controlSetupInfo.Stability.StabilityTime = info.Stability.StabilityTime;
                // The text shows either a percent of full scale or an absolute value with its
                // unit. Convert.ToDecimal keeps at most 15 significant digits of the double, so
                // 0.02 percent reads "±0.02 %FS" and an absolute 0.5 with unit text kPa reads "0.5
                // kPa".
                if (controlSetupInfo.Stability.IsStabilityValueInPercent)
                {
                    controlSetupInfo.Stability.StabilityText = "±" +
                       Convert.ToDecimal(controlSetupInfo.Stability.StabilityValueInPercent) +
                       " %FS";
                }
                else
                {
                    controlSetupInfo.Stability.StabilityText =
                       Convert.ToDecimal(controlSetupInfo.Stability.StabilityValue) +
                       " " + controlSetupInfo.Stability.StabilityUnitText;
                }
                controlSetupInfo.Stability.StabilityValueInPercentLower = info.Stability.StabilityValueInPercentLower;
                controlSetupInfo.Stability.StabilityValueInPercentUpper = info.Stability.StabilityValueInPercentUpper;
                controlSetupInfo.Stability.StabilityValueLower = info.Stability.StabilityValueLower;
                controlSetupInfo.Stability.StabilityValueUpper = info.Stability.StabilityValueUpper;
                // StabilityTime is a whole number of seconds, so 10 becomes "10 s".
                controlSetupInfo.Stability.StabilityTimeText = controlSetupInfo.Stability.StabilityTime + " s";
                controlSetupInfo.Stability.StabilitySecondLower = info.Stability.StabilitySecondLower;
                controlSetupInfo.Stability.StabilitySecondUpper = info.Stability.StabilitySecondUpper;

                controlSetupInfo.SlewRate = new SlewRate();
                controlSetupInfo.SlewRate.SlewRatePerSeconds = info.ControlSlewRate.SlewRateValuePerTime;
                controlSetupInfo.SlewRate.SlewRateLower = info.ControlSlewRate.ControlPressureRateLowerPerTime;
                controlSetupInfo.SlewRate.SlewRateUpper = info.ControlSlewRate.ControlPressureRateUpperPerTime;
                controlSetupInfo.SlewRate.UnitId = info.ControlSlewRate.PressureUnitId;
                controlSetupInfo.SlewRate.RateUnitId = info.ControlSlewRate.RateUnitId;
                controlSetupInfo.SlewRate.UnitText = info.ControlSlewRate.UnitText;
                // With type 1 the text is value plus unit, so 5 with unit text kPa/s gives "5
                // kPa/s". With any other type it is the localized maximum-rate label, and the next
                // line then clears Enabled.
                controlSetupInfo.SlewRate.SlewRatePerSecondsText
                   = info.ControlSlewRate.SlewRateType == 1 //判断条件SlewRateType: 1 速率(单位), 其他 最快速率
                      ? controlSetupInfo.SlewRate.SlewRatePerSeconds + " " + controlSetupInfo.SlewRate.UnitText
                      : res["LAN_ControlRate_Max"];
                controlSetupInfo.SlewRate.Enabled = info.ControlSlewRate.SlewRateType == 1;

                // Vent rate and vent pressure are built only for non-liquid control. For liquid
                // control VentRate and VentPressure stay null, so code reading them must allow for
                // null.
                if (!ControllerAPI.IsLiquidControl)
                {
                    controlSetupInfo.VentRate = new VentRate();
                    controlSetupInfo.VentRate.SlewRatePerSeconds = info.VentSlewRate.SlewRateValuePerTime;
                    controlSetupInfo.VentRate.SlewRateLower = info.VentSlewRate.ControlPressureRateLowerPerTime;
                    controlSetupInfo.VentRate.SlewRateUpper = Math.Round(info.VentSlewRate.ControlPressureRateUpperPerTime, decimals);
                    controlSetupInfo.VentRate.SlewRateUpper = info.VentSlewRate.ControlPressureRateUpperPerTime;
                    controlSetupInfo.VentRate.UnitId = info.VentSlewRate.PressureUnitId;
                    controlSetupInfo.VentRate.RateUnitId = info.VentSlewRate.RateUnitId;
                    controlSetupInfo.VentRate.UnitText = info.VentSlewRate.UnitText;
                    controlSetupInfo.VentRate.SlewRatePerSecondsText
                       //判断条件SlewRateType: 1 速率(单位), 其他 最快速率
                       = info.VentSlewRate.SlewRateType == 1
                         ? controlSetupInfo.VentRate.SlewRatePerSeconds + " " + controlSetupInfo.VentRate.UnitText
                         : res["LAN_ControlRate_Max"];
                    controlSetupInfo.VentRate.Enabled = info.VentSlewRate.SlewRateType == 1;
                }

                if (!ControllerAPI.IsLiquidControl)
                {
                    controlSetupInfo.VentPressure = new VentPressure();
                    // The value and both bounds are rounded before the text is built, so the text
                    // shows the rounded figure: 101.3254 with 2 decimals gives "101.33" plus the
                    // unit text.
                    controlSetupInfo.VentPressure.VentPressureValue = Math.Round(info.VentPressure.VentPressureValue, decimals);
                    controlSetupInfo.VentPressure.UnitId = info.VentPressure.UnitId;
                    controlSetupInfo.VentPressure.UnitText = info.VentPressure.UnitText;
                    controlSetupInfo.VentPressure.PType = info.VentPressure.PType;
                    controlSetupInfo.VentPressure.VentPressureLower = Math.Round(info.VentPressure.VentPressureLower, decimals);
                    controlSetupInfo.VentPressure.VentPressureUpper = Math.Round(info.VentPressure.VentPressureUpper, decimals);
                    controlSetupInfo.VentPressure.VentPressureValueText =
                       controlSetupInfo.VentPressure.VentPressureValue
                       + " " + controlSetupInfo.VentPressure.UnitText;
                }

                controlSetupInfo.TargetLimit = new TargetLimit();
                controlSetupInfo.TargetLimit.Enabled = info.TargetLimit.Enabled;
                // Lrv and Urv are rounded for display, while LowerLimit and UpperLimit are copied
                // unrounded and keep full precision.
                controlSetupInfo.TargetLimit.Lrv = Math.Round(info.TargetLimit.Lrv, decimals);
                controlSetupInfo.TargetLimit.Urv = Math.Round(info.TargetLimit.Urv, decimals);
                controlSetupInfo.TargetLimit.UnitId = info.TargetLimit.UnitId;
                controlSetupInfo.TargetLimit.UnitText = info.TargetLimit.UnitText;
                controlSetupInfo.TargetLimit.PType = info.TargetLimit.PType;
                controlSetupInfo.TargetLimit.LowerLimit = info.TargetLimit.LowerLimit;
                controlSetupInfo.TargetLimit.UpperLimit = info.TargetLimit.UpperLimit;
                // An enabled limit renders as a bracketed range, so Lrv 0 and Urv 700 with unit
                // text kPa give "(0~700) kPa". A disabled limit shows the localized Closed label.
                if (controlSetupInfo.TargetLimit.Enabled)
                {
                    controlSetupInfo.TargetLimit.TargetLimitText = "("
                       + controlSetupInfo.TargetLimit.Lrv + "~" + controlSetupInfo.TargetLimit.Urv + ") "
                       + controlSetupInfo.TargetLimit.UnitText;
                }
                else
                {
                    controlSetupInfo.TargetLimit.TargetLimitText = res["LAN_Closed"];
                }

                controlSetupInfo.IsAutoZero = info.IsAutoZero;

                // This uses the same mapper as GetCalibrationHeightCorrection.
                // info.HeightCorrection must not be null, because the mapper reads its fields
                // without a check.
                controlSetupInfo.HeightCorrection = ConvertHeightCorrection(info.HeightCorrection);
                if (controlSetupInfo.HeightCorrection.Enabled)
                {
                    // Builds the same value-plus-suffix string as HeightCorrection.HeightText: 12
                    // metric gives "12 cm" and 12 imperial gives "12 in".
                    controlSetupInfo.HeightCorrectionText = controlSetupInfo.HeightCorrection.Height.ToString()
                       + (info.HeightCorrection.IsMetric ? " cm" : " in");
                }
                else
                {
                    controlSetupInfo.HeightCorrectionText = res["LAN_Closed"];
                }

                controlSetupInfo.Tare = new Tare();
                controlSetupInfo.Tare.Enabled = info.Tare.Enabled;
                // TareValue is rounded before TareValueText is built. TareText reuses that text
                // only when tare is enabled, so a disabled tare still carries its value text in
                // Tare.TareValueText.
                controlSetupInfo.Tare.TareValue = Math.Round(info.Tare.TareValue, decimals);
                controlSetupInfo.Tare.TareUnitId = info.Tare.TareUnitId;
                controlSetupInfo.Tare.TareUnitText = info.Tare.TareUnitText;
                controlSetupInfo.Tare.TareValueText = controlSetupInfo.Tare.TareValue
                   + " " + controlSetupInfo.Tare.TareUnitText;
                if (controlSetupInfo.Tare.Enabled)
                {
                    controlSetupInfo.TareText = controlSetupInfo.Tare.TareValueText;
                }
                else
                {
                    controlSetupInfo.TareText = res["LAN_Closed"];
                }
                // Cavity type, cavity volume and zero point strategy are copied as they are, with
                // no display text.
                controlSetupInfo.IsFixedCavity = info.VolumeOption.VolumeTypeIsFixed;
                controlSetupInfo.VolumeOfCavity = info.VolumeOption.VolumeML;
                controlSetupInfo.ZeroPointControlMode = info.ZeroPointCtrlStrategy;

                // Dwell seconds and their bounds are copied without rounding and get no text.
                controlSetupInfo.VentConvertMeasure = new VentConvertMeasure();
                controlSetupInfo.VentConvertMeasure.Enable = info.VentConvertMeasure.Enable;
                controlSetupInfo.VentConvertMeasure.DwellSeconds = info.VentConvertMeasure.DwellSeconds;
                controlSetupInfo.VentConvertMeasure.DwellSecondsLower = info.VentConvertMeasure.DwellSecondsLower;
                controlSetupInfo.VentConvertMeasure.DwellSecondsUpper = info.VentConvertMeasure.DwellSecondsUpper;

                // FixedATMPVText arrives ready-made from the controller instead of being composed
                // here like the other texts.
                controlSetupInfo.FixedAtmValueInfo = new FixedAtmValueInfo();
                controlSetupInfo.FixedAtmValueInfo.FixedATMPV = info.FixedATMPVInfo.FixedATMPV;
                controlSetupInfo.FixedAtmValueInfo.FixedATMPVText = info.FixedATMPVInfo.FixedATMPVText;
                controlSetupInfo.FixedAtmValueInfo.FixedATMPV_Lower = info.FixedATMPVInfo.FixedATMPV_Lower;
                controlSetupInfo.FixedAtmValueInfo.FixedATMPV_Upper = info.FixedATMPVInfo.FixedATMPV_Upper;
                controlSetupInfo.FixedAtmValueInfo.UnitId = info.FixedATMPVInfo.UnitId;
                controlSetupInfo.FixedAtmValueInfo.UnitText = info.FixedATMPVInfo.UnitText;
                controlSetupInfo.MuteControlEnable = info.MuteControlEnable;
                controlSetupInfo.ManualStepMode = info.ManualStepMode;
                controlSetupInfo.SetPointStrategy = info.SetPointStrategy;
            }

            return controlSetupInfo;
        }

        /// <summary>
        /// RangeId is read and written by GetMeasureSetupInfo. All three fields are public and
        /// static, so a change by any caller is seen by every other caller.
        /// </summary>
        public static int UnitId = -1;
        public static string UnitText = string.Empty;
        public static string RangeId = string.Empty;

        /// <summary>
        /// 获得设置信息（测量设置）
        /// </summary>
        /// <returns></returns>
        public static MeasureSetupInfo GetMeasureSetupInfo(string rangeId = "")
        {
            // A non-empty argument replaces the stored range id for later calls, and an empty
            // argument reuses the stored id.
            if (rangeId == "") rangeId = RangeId; else RangeId = rangeId;

            MeasureSetupInfo measureSetupInfo = new MeasureSetupInfo();
            // If the module returns null, the new MeasureSetupInfo is returned without any field
            // filled.
            NngMeasureSetupInfo info = ModuleAPI.GetMeasureSetupInfo(rangeId);
            if (info != null)
            {
                var res = Configuration.LanguageHelper.LanguageResource;
                int decimals = info.Decimals;
                measureSetupInfo.RangeText = info.RangeText;
                measureSetupInfo.UnitId = info.UnitId;
                measureSetupInfo.UnitText = info.UnitText;
                measureSetupInfo.Resolution = info.Resolution;
                measureSetupInfo.Filter = new Filter();
                measureSetupInfo.Filter.RangeId = info.Filter.RangeId;
                measureSetupInfo.Filter.Enabled = info.Filter.Enabled;
                measureSetupInfo.Filter.FilterType = info.Filter.FilterType;
                measureSetupInfo.Filter.FirstOrderFilterFactor = info.Filter.FirstOrderFilterFactor;
                measureSetupInfo.Filter.FilterTime = info.Filter.FilterTime;
                // FilterTimeText is built whether or not the filter is enabled.
                measureSetupInfo.Filter.FilterTimeText = info.Filter.FilterTime.ToString() + " s";
                if (measureSetupInfo.Filter.Enabled)
                {
                    // Any filter type other than FirstOrder is labelled as average filtering.
                    // First order appends its factor, giving the label plus ", 0.5"; average
                    // appends its time text, giving the label plus ", 2 s".
                    measureSetupInfo.FilterText = info.Filter.FilterType == IXVOTRA.Common.Enum.NngFilterType.FirstOrder ?
                       Configuration.LanguageHelper.LanguageResource["LAN_FirstOrderFiltering"] + ", " + measureSetupInfo.Filter.FirstOrderFilterFactor :
                       Configuration.LanguageHelper.LanguageResource["LAN_AverageFiltering"] + ", " + measureSetupInfo.Filter.FilterTimeText;
                }
                else
                {
                    measureSetupInfo.FilterText = res["LAN_Closed"];
                }
            }
            return measureSetupInfo;
        }

        /// <summary>
        /// 获得校准时的海拔高度修正值
        /// </summary>
        public static HeightCorrection GetCalibrationHeightCorrection()
        {
            // Fetches the pressure altitude settings from the service API and maps them by the
            // same rules as the control setup, so calibration and control views name densities and
            // units alike.
            IXVOTRA.NngComm.BusinessModel.Controller.NngHeightCorrection nngHeightCorrection = IXVOTRA.NngClient.API.ServiceAPI.GetPressureAltitude();
            return ConvertHeightCorrection(nngHeightCorrection);

        }

        /// <summary>
        /// Expects a non-null input, since every line reads its fields directly. IsMetric picks the
        /// cm, kg/m³ and m/s² suffixes or the in, lb/ft³ and ft/s² ones.
        /// </summary>
        private static HeightCorrection ConvertHeightCorrection(IXVOTRA.NngComm.BusinessModel.Controller.NngHeightCorrection nngHeightCorrection)
        {
            var res = Configuration.LanguageHelper.LanguageResource;
            HeightCorrection heightCorrection = new HeightCorrection();
            heightCorrection.Enabled = nngHeightCorrection.Enabled;
            heightCorrection.IsMetric = nngHeightCorrection.IsMetric;
            heightCorrection.Height = nngHeightCorrection.Height;
            heightCorrection.HeightText = heightCorrection.Height + (nngHeightCorrection.IsMetric ? " cm" : " in");
            heightCorrection.Density = nngHeightCorrection.Density;
            // Density is matched by exact equality against the preset constants for the current
            // unit system and fluid kind, so a value differing even slightly from a preset is
            // named Custom. Gas control offers air and nitrogen, and liquid control offers water
            // and oil.
            if (nngHeightCorrection.IsMetric)
            {
                if (!ControllerAPI.IsLiquidControl)
                {
                    switch (nngHeightCorrection.Density)//是否气动
                    {
                        case ConstantDefine.AirDensityInMetric:
                            heightCorrection.DensityName = res["LAN_Air"];
                            break;
                        case ConstantDefine.NitrogenDensityInMetric:
                            heightCorrection.DensityName = res["LAN_Nitrogen"];
                            break;
                        default:
                            heightCorrection.DensityName = res["LAN_Custom"];
                            break;
                    }
                }
                else
                {
                    switch (nngHeightCorrection.Density)
                    {
                        case ConstantDefine.WaterDensityInMetric:
                            heightCorrection.DensityName = res["LAN_DeionizedWater"];
                            break;
                        case ConstantDefine.OilDensityInMetric:
                            heightCorrection.DensityName = res["LAN_DiethylhexylSebacateOil"];
                            break;
                        default:
                            heightCorrection.DensityName = res["LAN_Custom"];
                            break;
                    }
                }
            }
            else
            {
                if (!ControllerAPI.IsLiquidControl)
                {
                    switch (nngHeightCorrection.Density)
                    {
                        case ConstantDefine.AirDensityInImperial:
                            heightCorrection.DensityName = res["LAN_Air"];
                            break;
                        case ConstantDefine.NitrogenDensityInImperial:
                            heightCorrection.DensityName = res["LAN_Nitrogen"];
                            break;
                        default:
                            heightCorrection.DensityName = res["LAN_Custom"];
                            break;
                    }
                }
                else
                {
                    switch (nngHeightCorrection.Density)//液压
                    {
                        case ConstantDefine.WaterDensityInImperialc:
                            heightCorrection.DensityName = res["LAN_DeionizedWater"];
                            break;
                        case ConstantDefine.OilDensityInImperial:
                            heightCorrection.DensityName = res["LAN_DiethylhexylSebacateOil"];
                            break;
                        default:
                            heightCorrection.DensityName = res["LAN_Custom"];
                            break;
                    }
                }
            }
            heightCorrection.DensityText = heightCorrection.Density + (nngHeightCorrection.IsMetric ? " kg/m³" : " lb/ft³");
            heightCorrection.Gravity = nngHeightCorrection.Gravity;
            heightCorrection.GravityText = heightCorrection.Gravity + (nngHeightCorrection.IsMetric ? " m/s²" : " ft/s²");
            heightCorrection.Temperature = nngHeightCorrection.Temperature;
            // Only the text is rounded to 2 places, so 23.456 shows as "23.46" while Temperature
            // keeps the full value.
            heightCorrection.TemperatureText = Math.Round(nngHeightCorrection.Temperature, 2)
                + " " + nngHeightCorrection.TemperatureUnitText;
            heightCorrection.TemperatureLowerLimit = nngHeightCorrection.TemperatureLowerLimit;
            heightCorrection.TemperatureUpperLimit = nngHeightCorrection.TemperatureUpperLimit;
            heightCorrection.TemperatureUnitId = nngHeightCorrection.TemperatureUnitId;
            heightCorrection.TemperatureUnitText = nngHeightCorrection.TemperatureUnitText;
            return heightCorrection;
        }
    }
}
