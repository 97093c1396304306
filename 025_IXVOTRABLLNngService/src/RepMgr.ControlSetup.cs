/*
 * Builds and applies the controller's control setup for NNG request handlers.
 * GetNngControlSetupInfo reads a clone of ControlOption, the unit settings, the personalization
 * config and board-specific limits. It converts the stored kPa values into the active pressure
 * unit, and rates into the user's rate unit, rounds them to the controller's decimals and fills
 * one NngControlSetupInfo. Most setters take the model from the message, change a clone of
 * ControlOption, pass it to SetControlOption and save config only when that returns true. Height
 * correction and tare instead recompute the nominal target around the changed correction.
 */
using System;
using System.IO.Ports;
using Obdalio.Business;
using Obdalio.Business.Config;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.BLL;
using IXVOTRA.BLL.Controller;
using Obdalio.Message.NNG;
using Obdalio.Message.NNG.CommMsg;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using Obdalio.Core;
using Obdalio.DotNetEx;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.BLL.NngService.ConfigHelper;
using IXVOTRA.BLL.Controller.Liquid;
using IXVOTRA.BLL.App.Steps;

namespace IXVOTRA.BLL.NngService
{
    internal partial class RepMgr
    {
        /// <summary>
        /// Works on a clone of ControlOption rather than the live object, and fills each sub-model
        /// (slew rates, vent pressure, stability, target limits, height correction, tare, volume,
        /// fixed atmosphere) from that one copy plus the config readers.
        /// </summary>
        private static NngControlSetupInfo GetNngControlSetupInfo()
        {
            var info = new NngControlSetupInfo();

            var op = ServiceManager.Controller.ControlOption.Clone();
            var pressureUnit = ServiceManager.Controller.PressureUnit;
            var pressureUnitName = ServiceManager.Controller.PressureUnitName;
            var pressureUnitCommunicationName = ServiceManager.Controller.PressureUnitCommunicationName;
            var pressureType = op.PressureType;

            // cfg supplies the rate unit RUnit used for every per-time value. specialCfg supplies
            // the board-specific lower and upper bounds, all stored in kPa or seconds.
            var cfg = UserConfigManager.GetPersonalizationConfig();
            var specialCfg = ControllerConfigHelper.GetSpecialBoardFeatureConfig();
            info.PressureUnitId = pressureUnit.Id;
            info.PressureUnitText = pressureUnitName;
            info.PressureUnitCommucationText = pressureUnitCommunicationName;
            info.PType = pressureType;
            var pc = MfrConfigManager.GetProductFeatureConfig();
            // EnableSetPType keeps its default unless the product feature allows changing the
            // pressure type; GetEnableSetPType applies the same test.
            if (pc.IsSupportPressureTypeChange)
            {
                info.EnableSetPType = true;
            }

            info.ControllerMode = op.ControllerMode;
            info.RangeSelectionMode = op.RangeSelectionMode;
            info.Decimals = ServiceManager.Controller.Decimals;

            info.ZeroPointCtrlStrategy = op.ZeroPointCtrlStrategy;

            info.MuteControlEnable = op.MuteControlEnable;
            info.ManualStepMode = ServiceManager.ManualStep.ManualStepMode;
            info.SetPointStrategy = op.SetPointStrategy;

            info.ControlSlewRate = new();
            // SlewRateType is 0 when the maximum rate is enabled and 1 when a set rate is used.
            info.ControlSlewRate.SlewRateType = (byte)(op.ControlSlewRateOption.MaxRateEnable ? 0 : 1);

            // Each bound is converted from kPa/s to the pressure unit, then from per-second to
            // cfg.RUnit, and rounded to info.Decimals. Both the per-time and the per-second forms
            // are sent.
            info.ControlSlewRate.ControlPressureRateLowerPerTime = ServiceManager.GetDoubleRoundByCalculateDigits(
                Units.Convert(PressureUnit.ConvertFromKPa(specialCfg.ControlRateLower_kPaPreSecond, pressureUnit), RateUnit._1_s, cfg.RUnit),
               info.Decimals);

            info.ControlSlewRate.ControlPressureRateLowerPerSecond = ServiceManager.GetDoubleRoundByCalculateDigits(
                 PressureUnit.ConvertFromKPa(specialCfg.ControlRateLower_kPaPreSecond, pressureUnit),
                 info.Decimals);

            info.ControlSlewRate.ControlPressureRateUpperPerTime = ServiceManager.GetDoubleRoundByCalculateDigits(
                Units.Convert(PressureUnit.ConvertFromKPa(specialCfg.ControlRateUpper_kPaPreSecond, pressureUnit), RateUnit._1_s, cfg.RUnit),
               info.Decimals);

            info.ControlSlewRate.ControlPressureRateUpperPerSecond = ServiceManager.GetDoubleRoundByCalculateDigits(
                PressureUnit.ConvertFromKPa(specialCfg.ControlRateUpper_kPaPreSecond, pressureUnit),
                info.Decimals);

            var controllerSlewRateConfig = UserConfigManager.GetControllerSlewRateConfig();
            // With the maximum rate enabled the rate comes from the controller slew rate config,
            // otherwise from the option's internal value. Either way it is then clamped to the
            // board bounds. For example, with bounds 0.1 and 50 kPa/s, a value of 80 is sent as
            // 50.
            var control_SlewRate_kPaPreSecond = op.ControlSlewRateOption.MaxRateEnable ? controllerSlewRateConfig.SlewRatekPaPerSeconds : op.ControlSlewRateOption.SlewRate_kPa_sec_ForInternalCalc;

            if (control_SlewRate_kPaPreSecond < specialCfg.ControlRateLower_kPaPreSecond)
            {
                control_SlewRate_kPaPreSecond = specialCfg.ControlRateLower_kPaPreSecond;
            }
            if (control_SlewRate_kPaPreSecond > specialCfg.ControlRateUpper_kPaPreSecond)
            {
                control_SlewRate_kPaPreSecond = specialCfg.ControlRateUpper_kPaPreSecond;
            }

            info.ControlSlewRate.SlewRateValuePerTime = ServiceManager.GetDoubleRoundByCalculateDigits(
                  Units.Convert(PressureUnit.ConvertFromKPa(control_SlewRate_kPaPreSecond, pressureUnit), RateUnit._1_s, cfg.RUnit),
                 info.Decimals);

            // The text uses the same rounded number. GetMaxDigits takes the digit count from the
            // per-time value computed just above, so that value must be set first.
            info.ControlSlewRate.SlewRateValuePerTimeText = ServiceManager.GetDoubleRoundByCalculateDigits(
  Units.Convert(PressureUnit.ConvertFromKPa(control_SlewRate_kPaPreSecond, pressureUnit), RateUnit._1_s, cfg.RUnit),
 info.Decimals).ToString(ServiceManager.GetMaxDigits(info.ControlSlewRate.SlewRateValuePerTime, info.Decimals), true);

            info.ControlSlewRate.SlewRateValuePerSecond = ServiceManager.GetDoubleRoundByCalculateDigits(
              PressureUnit.ConvertFromKPa(control_SlewRate_kPaPreSecond, pressureUnit),
              info.Decimals);
            info.ControlSlewRate.PressureUnitId = pressureUnit.Id;
            info.ControlSlewRate.PressureUnitText = pressureUnit.Name;

            info.ControlSlewRate.RateUnitId = cfg.RUnit.Id;
            info.ControlSlewRate.RateUnitText = cfg.RUnit.Name;

            // Every "1" is removed from the rate unit name before it is joined to the pressure
            // unit name, so a rate unit whose name contains that digit loses it in the combined
            // label.
            info.ControlSlewRate.UnitText = (pressureUnit.Name + cfg.RUnit.Name.Replace("1", ""));
            info.ControlSlewRate.UnitCommunicationText = pressureUnit.CommunicationName + cfg.RUnit.Name.Replace("1", "");

            // The vent slew rate is filled only for non-liquid boards. On liquid boards
            // VentSlewRate is never assigned here. The vent rate is clamped with the same
            // control-rate bounds as the control rate, and this block sets no per-second bounds
            // and no communication unit text.
            if (!ServiceManager.Controller.Board.IsLiquidControl)
            {
                info.VentSlewRate = new();
                info.VentSlewRate.SlewRateType = (byte)(op.VentSlewRateOption.MaxRateEnable ? 0 : 1);
                var ventSlewRateConfig = UserConfigManager.GetVentSlewRateConfig();
                var vent_SlewRate_kPaPreSecond = op.VentSlewRateOption.MaxRateEnable ? ventSlewRateConfig.SlewRatekPaPerSeconds : op.VentSlewRateOption.SlewRate_kPa_sec_ForInternalCalc;
                if (vent_SlewRate_kPaPreSecond < specialCfg.ControlRateLower_kPaPreSecond)
                {
                    vent_SlewRate_kPaPreSecond = specialCfg.ControlRateLower_kPaPreSecond;
                }
                if (vent_SlewRate_kPaPreSecond > specialCfg.ControlRateUpper_kPaPreSecond)
                {
                    vent_SlewRate_kPaPreSecond = specialCfg.ControlRateUpper_kPaPreSecond;
                }

                info.VentSlewRate.SlewRateValuePerTime = ServiceManager.GetDoubleRoundByCalculateDigits(
                       Units.Convert(PressureUnit.ConvertFromKPa(vent_SlewRate_kPaPreSecond, pressureUnit), RateUnit._1_s, cfg.RUnit),
                     info.Decimals);

                info.VentSlewRate.SlewRateValuePerTimeText = ServiceManager.GetDoubleRoundByCalculateDigits(
                       Units.Convert(PressureUnit.ConvertFromKPa(vent_SlewRate_kPaPreSecond, pressureUnit), RateUnit._1_s, cfg.RUnit),
                     info.Decimals).ToString(ServiceManager.GetMaxDigits(info.VentSlewRate.SlewRateValuePerTime, info.Decimals), true);

                info.VentSlewRate.SlewRateValuePerSecond = ServiceManager.GetDoubleRoundByCalculateDigits(
                    PressureUnit.ConvertFromKPa(vent_SlewRate_kPaPreSecond, pressureUnit),
                    info.Decimals);

                info.VentSlewRate.ControlPressureRateLowerPerTime = ServiceManager.GetDoubleRoundByCalculateDigits(
                     Units.Convert(PressureUnit.ConvertFromKPa(specialCfg.ControlRateLower_kPaPreSecond, pressureUnit), RateUnit._1_s, cfg.RUnit),
                    info.Decimals);

                info.VentSlewRate.ControlPressureRateUpperPerTime = ServiceManager.GetDoubleRoundByCalculateDigits(
                    Units.Convert(PressureUnit.ConvertFromKPa(specialCfg.ControlRateUpper_kPaPreSecond, pressureUnit), RateUnit._1_s, cfg.RUnit),
                   info.Decimals);

                info.VentSlewRate.PressureUnitId = pressureUnit.Id;
                info.VentSlewRate.PressureUnitText = pressureUnit.Name;

                info.VentSlewRate.RateUnitId = cfg.RUnit.Id;
                info.VentSlewRate.RateUnitText = cfg.RUnit.Name;

                info.VentSlewRate.UnitText = (pressureUnit.Name + cfg.RUnit.Name.Replace("1", ""));
            }

            info.VentPressure = new();

            info.VentPressure.PType = pressureType;
            double autoVentvalue = op.AutoVentPressurekPa;
            // The auto-vent pressure is treated as gauge, and 100 kPa is added for absolute
            // display. For example, 5 kPa becomes 105 kPa before the unit conversion.
            if (pressureType == PressureType.Absolute) autoVentvalue += 100;
            info.VentPressure.VentPressureValue = PressureUnit.ConvertFromKPa(autoVentvalue, pressureUnit);

            // VentPressureValue itself is not rounded; only its text is formatted to
            // info.Decimals.
            info.VentPressure.VentPressureValueText = info.VentPressure.VentPressureValue.ToString(info.Decimals, true);

            info.VentPressure.UnitId = pressureUnit.Id;

            info.VentPressure.UnitText = pressureUnitName;
            info.VentPressure.UnitCommunicationText = pressureUnitCommunicationName;

            double lowerValue = specialCfg.VentPressureLower_KPa;
            double upperValue = specialCfg.VentPressureUpper_KPa;
            // The bounds are shifted by the same 100 kPa, so the value and its limits share one
            // reference.
            if (pressureType == PressureType.Absolute)
            {
                lowerValue += 100;
                upperValue += 100;
            }
            // The vent and stability bounds use Math.Round, while the slew-rate values go through
            // GetDoubleRoundByCalculateDigits.
            info.VentPressure.VentPressureLower = Math.Round(
                PressureUnit.ConvertFromKPa(lowerValue, pressureUnit),
                info.Decimals);

            info.VentPressure.VentPressureUpper = Math.Round(
                PressureUnit.ConvertFromKPa(upperValue, pressureUnit),
                info.Decimals);
            info.Stability = new();
            info.Stability.IsStabilityValueInPercent = op.StabilityOption.IsStabilityValueInPercent;
 
            // The percentage and its bounds are passed through without any unit conversion.
            info.Stability.StabilityValueInPercent = op.StabilityOption.StablilityToleranceByFSPercent;

            info.Stability.StabilityValueInPercentLower = specialCfg.StabilityInPercentLower;
            info.Stability.StabilityValueInPercentUpper = specialCfg.StabilityInPercentUpper;

            // The stability band is a single-sided kPa value converted to the active pressure
            // unit.
            var stabilityValue = PressureUnit.ConvertFromKPa(op.StabilityOption.StablilityValuekPaInSingleSide, pressureUnit);

            info.Stability.StabilityValue = ServiceManager.GetDoubleRoundByCalculateDigits(stabilityValue, info.Decimals, 16);

            info.Stability.StabilityValueLower =Math.Round(
                        PressureUnit.ConvertFromKPa(
                          specialCfg.StabilityValueInSingleSideLower_kPa, pressureUnit),
                        info.Decimals);
            info.Stability.StabilityValueUpper = Math.Round(
                       PressureUnit.ConvertFromKPa(
                         specialCfg.StabilityValueInSingleSideUpper_kPa, pressureUnit),
                       info.Decimals);

            info.Stability.StabilityUnitId = pressureUnit.Id;
            info.Stability.StabilityUnitText = pressureUnit.Name;

            // Stability time and its bounds are plain seconds and need no conversion.
            info.Stability.StabilityTime = op.StabilityOption.StabilityTimeSeconds;

            info.Stability.StabilitySecondLower = specialCfg.StabilitySecondLower;
            info.Stability.StabilitySecondUpper = specialCfg.StabilitySecondUpper;

            info.TargetLimit = new();
            info.TargetLimit.Enabled = op.SetpointLimits.Enabled;
            // Lrv and Urv come from the setpoint limits for the current pressure type. LowerLimit
            // and UpperLimit below are the outer bounds those values may take. The texts use the
            // controller's Digits and Decimals with round-up accuracy.
            info.TargetLimit.Lrv = PressureUnit.ConvertFromKPa(op.SetpointLimits.GetLowerValue(pressureType), pressureUnit);
            info.TargetLimit.LrvText = PressureUnit.ConvertFromKPa(op.SetpointLimits.GetLowerValue(pressureType), pressureUnit)
                .ToString(ServiceManager.Controller.Digits, ServiceManager.Controller.Decimals, AccuracyType.RoundUp);
            info.TargetLimit.Urv = PressureUnit.ConvertFromKPa(op.SetpointLimits.GetUpperValue(pressureType), pressureUnit);
            info.TargetLimit.UrvText = PressureUnit.ConvertFromKPa(op.SetpointLimits.GetUpperValue(pressureType), pressureUnit)
                .ToString(ServiceManager.Controller.Digits, ServiceManager.Controller.Decimals, AccuracyType.RoundUp);
            info.TargetLimit.UnitId = pressureUnit.Id;
            info.TargetLimit.UnitText = pressureUnitName;
            info.TargetLimit.PType = pressureType;

            info.TargetLimit.LowerLimit = PressureUnit.ConvertFromKPa(op.SetpointLimits.Option.GetLowerLimitValue(pressureType), pressureUnit);
            info.TargetLimit.LowerLimitText = PressureUnit.ConvertFromKPa(op.SetpointLimits.Option.GetLowerLimitValue(pressureType), pressureUnit)
                .ToString(ServiceManager.Controller.Digits, ServiceManager.Controller.Decimals, AccuracyType.RoundUp);
            info.TargetLimit.UpperLimit = PressureUnit.ConvertFromKPa(op.SetpointLimits.Option.GetUpperLimitValue(pressureType), pressureUnit);
            info.TargetLimit.UpperLimitText = PressureUnit.ConvertFromKPa(op.SetpointLimits.Option.GetUpperLimitValue(pressureType), pressureUnit)
                .ToString(ServiceManager.Controller.Digits, ServiceManager.Controller.Decimals, AccuracyType.RoundUp);
            info.IsAutoZero = op.IsAutoZero;
            var whcfg = UserConfigManager.GetHeightCorrectionConfig();
            NngHeightCorrection nhc = new();
            nhc.Enabled = whcfg.Enable;
            nhc.IsMetric = whcfg.UnitsType == UnitsType.Metric;
            nhc.Height = whcfg.Height;
            nhc.Density = whcfg.Density;
            nhc.Gravity = whcfg.Gravity;
            // A second read of the personalization config, used here only for the temperature unit
            // TUnit.
            var sheta = UserConfigManager.GetPersonalizationConfig();
            // The temperature is sent both as stored in Celsius and converted to TUnit. The fixed
            // range of 0 to 50 °C is converted and rounded to 2 places; in Fahrenheit that gives
            // 32 to 122.
            nhc.Temperature_Celsius = whcfg.TemperatureValue;
            nhc.Temperature = TemperatureUnit.ConvertFromCelsius(whcfg.TemperatureValue, sheta.TUnit);
            nhc.TemperatureLowerLimit = Math.Round((double)TemperatureUnit.ConvertFromCelsius(0.0f, sheta.TUnit), 2);
            nhc.TemperatureUpperLimit = Math.Round((double)TemperatureUnit.ConvertFromCelsius(50.0f, sheta.TUnit), 2);
            nhc.TemperatureUnitId = sheta.TUnit.Id;
            nhc.TemperatureUnitText = sheta.TUnit.Name;

            info.HeightCorrection = nhc;
            NngTare nngtare = new();
            var ta = UserConfigManager.GetTareConfig();
            nngtare.Enabled = ta.Enable;
            // The tare is stored in kPa and shown in the active pressure unit, with its text
            // formatted to info.Decimals.
            nngtare.TareValue = PressureUnit.ConvertFromKPa(ta.TareValue, pressureUnit);
            nngtare.TareValueText = nngtare.TareValue.ToString(info.Decimals, true);
            nngtare.TareUnitId = pressureUnit.Id;
            nngtare.TareUnitText = pressureUnitName;
            info.Tare = nngtare;

            NngVolumeOption nngvo = new();
            // The volume counts as fixed only for Manual. The (int) cast drops any fractional
            // millilitres.
            nngvo.VolumeTypeIsFixed = op.VolumeType == VesselVolumeType.Manual;
            nngvo.VolumeML = (int)(op.VolumeML_Fixed);

            info.VolumeOption = nngvo;
            NngVentConvertMeasure vcm = new();
            vcm.Enable = op.VentConvertMeasure_Enable;
            vcm.DwellSeconds = op.VentConvertMeasure_DwellSeconds;
            info.VentConvertMeasure = vcm;
            NngFixedATMPVInfo fatmpv = new();
            // The fixed atmosphere is always kPa absolute, whatever the user's pressure unit. Its
            // decimals are one more than GetPressureDecmial returns, and the 60 to 120 kPa bounds
            // are set here rather than read from config.
            fatmpv.FixedATMPV = Math.Round((double)op.FixedATMPV_kPa_Abs, ServiceManager.GetPressureDecmial(op.FixedATMPV_kPa_Abs, 0.0001) + 1);
            fatmpv.FixedATMPVText = fatmpv.FixedATMPV.ToString(ServiceManager.GetPressureDecmial(fatmpv.FixedATMPV, 0.0001) + 1, true);
            fatmpv.FixedATMPV_Lower = 60d;
            fatmpv.FixedATMPV_Upper = 120d;
            fatmpv.UnitId = PressureUnit.kPa.Id;
            fatmpv.UnitText = PressureUnit.kPa.Name + ".a";
            info.FixedATMPVInfo = fatmpv;
            return info;
        }

        /// <summary>
        /// Ignores the message, reloads the control option config and returns true whenever
        /// LoadControlOptionConfig returns normally.
        /// </summary>
        private static NngBooleanModel RestoreControlSetupInfo(NngCommMsg msg)
        {
            ControllerConfigHelper.LoadControlOptionConfig();

            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Ignores the message and reports the same product-feature flag that
        /// GetNngControlSetupInfo puts into EnableSetPType.
        /// </summary>
        private static NngBooleanModel GetEnableSetPType(NngCommMsg msg)
        {
            bool enable = false;
            var pc= MfrConfigManager.GetProductFeatureConfig();
            if (pc.IsSupportPressureTypeChange)
            {
                enable = true;
            }

            return new NngBooleanModel(enable);
        }

        /// <summary>
        /// SetControlOption is called with false as its second argument, and the volume config is
        /// saved only when it accepts the option.
        /// </summary>
        private static NngBooleanModel SetVolumeOption(NngCommMsg msg)
        {
            var nngVo = msg.GetNngModel<NngVolumeOption>();

            var op = ServiceManager.Controller.ControlOption.Clone();

            // Any volume type that is not fixed maps to Adaption. The fixed volume is still stored
            // either way.
            op.VolumeType = nngVo.VolumeTypeIsFixed ? VesselVolumeType.Manual : VesselVolumeType.Adaption;
            op.VolumeML_Fixed = nngVo.VolumeML;

            bool bok = false;
            bok = ServiceManager.Controller.SetControlOption(op, false);
            if (bok)
            {
                ControllerConfigHelper.SaveVolumeOptionConfig();
            } 

            return new NngBooleanModel(bok);
        }

        private static NngBooleanModel SetVentConvertMeasure(NngCommMsg msg)
        {
            var nngVCM = msg.GetNngModel<NngVentConvertMeasure>();
            var op = ServiceManager.Controller.ControlOption.Clone();
            op.VentConvertMeasure_Enable = nngVCM.Enable;
            // The dwell time is clamped to bounds carried in the same request, and the upper check
            // runs second. With bounds 5 and 60, a request of 2 becomes 5. If the lower bound
            // exceeds the upper, the upper bound wins.
            if (nngVCM.DwellSeconds < nngVCM.DwellSecondsLower)
            {
                nngVCM.DwellSeconds = nngVCM.DwellSecondsLower;
            }

            if (nngVCM.DwellSeconds > nngVCM.DwellSecondsUpper)
            {
                nngVCM.DwellSeconds = nngVCM.DwellSecondsUpper;
            }
            op.VentConvertMeasure_DwellSeconds = nngVCM.DwellSeconds;
            bool bok = false;
            bok = ServiceManager.Controller.SetControlOption(op, false);
            if (bok)
            {
                ControllerConfigHelper.SaveVentConvertMeasureConfig();
            }
            return new NngBooleanModel(bok);
        }

        private static NngBooleanModel SetFixedATMPV(NngCommMsg msg)
        {
            var fatmpv = msg.GetNngModel<NngFixedATMPVInfo>();
            var op = ServiceManager.Controller.ControlOption.Clone();
            // The value is narrowed to float and stored with no check against the 60 to 120 kPa
            // bounds sent by GetNngControlSetupInfo.
            op.FixedATMPV_kPa_Abs = (float)fatmpv.FixedATMPV;
            bool bok = ServiceManager.Controller.SetControlOption(op, false);
            if (bok)
            {
                ControllerConfigHelper.SaveControllerConfig();
            }
            return new NngBooleanModel(bok);
        }

        private static NngBooleanModel SetMuteControl(NngCommMsg msg)
        {
            var bm = msg.GetNngModel<NngBooleanModel>();
            var op = ServiceManager.Controller.ControlOption.Clone();
            op.MuteControlEnable = bm.BooleanValue;
            bool bok = ServiceManager.Controller.SetControlOption(op, false);

            if (bok)
            {
                ControllerConfigHelper.SaveControllerConfig();
            }

            return new NngBooleanModel(bok);
        }

        /// <summary>
        /// Enum.TryParse accepts member names and numeric strings, and IsDefined then rejects
        /// numbers that are not members, such as "99". Unlike the other setters, this one writes to
        /// the live ControlOption without SetControlOption, then saves and returns true.
        /// </summary>
        private static NngBooleanModel SetSetPointStrategy(NngCommMsg msg)
        {
            var sign = msg.GetNngModel<NngStringModel>();
            bool bok = false;
            if (Enum.TryParse(sign.StringValue, out SetPointStrategy spt) &&
            Enum.IsDefined(typeof(SetPointStrategy), spt))
            {
                ServiceManager.Controller.ControlOption.SetPointStrategy = spt;
                ControllerConfigHelper.SaveControllerConfig();
                bok = true;
            }

            return new NngBooleanModel(bok);
        }

        private static NngBooleanModel SetZeroPointControlStrategy(NngCommMsg msg)
        {
            bool bok = false;
            var sign = msg.GetNngModel<NngStringModel>();
            // Same parse-and-define check as SetSetPointStrategy, but here the strategy goes
            // through a clone and SetControlOption, and is saved only when accepted.
            if (Enum.TryParse(sign.StringValue, out ZeroPointControlStrategy zpcs) &&
            Enum.IsDefined(typeof(ZeroPointControlStrategy), zpcs))
            {
                var newStrategy = zpcs;

                var op = ServiceManager.Controller.ControlOption.Clone();
                op.ZeroPointCtrlStrategy = newStrategy;

                bok = ServiceManager.Controller.SetControlOption(op, false);

                if (bok)
                {
                    ControllerConfigHelper.SaveControllerConfig();
                }
            }
            return new NngBooleanModel(bok);
        }

        /// <summary>
        /// Returns true and saves the height correction config whether or not the inner method
        /// applied it; it skips the board when no controlling function is selected.
        /// </summary>
        private static NngBooleanModel SetHeightCorrection(NngCommMsg msg)
        {
            var hcp = msg.GetNngModel<NngHeightCorrection>();
            bool bok = false;
            SetHeightCorrection(hcp);
            ControllerConfigHelper.SaveHeightCorrectionConfig(hcp);
            bok = true;
            return new NngBooleanModel(bok);
        }
        /// <summary>
        /// The reverse step runs before the new settings reach the board and the forward step after
        /// it. The raw pressure behind the nominal target is kept while the height correction
        /// around it changes, and the target is then restored in the controller's pressure unit.
        /// </summary>
        private static void SetHeightCorrection(NngHeightCorrection para)
        {
            // With no controlling function selected there is no reference for the correction, so
            // the board settings and the target are left unchanged.
            if (ServiceManager.Controller.SelectedControllingFuncItem == null)
                return;

            var baseValue_kPa = ServiceManager.Controller.Board.TargetParams.NominalTargetPressure_kPa;
            var RawfKPa = ControllerHelper.CalculateReverseCorrectedValue_kPa_ForHeightAndTare(ServiceManager.Controller.Board.IsLiquidControl, ServiceManager.Controller.PressureType, ServiceManager.Controller.SelectedControllingFuncItem, baseValue_kPa, ServiceManager.Controller.Board.GetAtmosphere_kPa_Abs());
            // The temperature is passed in the unit named by TemperatureUnitId. The as-cast yields
            // null when that id does not name a temperature unit.
            ServiceManager.SetBoardHeightCorrection(
                   para.Enabled,
                   para.IsMetric ? UnitsType.Metric : UnitsType.US,
                   para.Height,
                   para.Density,
                   para.Gravity,
                   para.Temperature,
                   Units.GetUnitById(para.TemperatureUnitId) as TemperatureUnit);

            baseValue_kPa = ControllerHelper.CalculateForwardCorrectedValue_kPa_ForHeightAndTare(ServiceManager.Controller.Board.IsLiquidControl, ServiceManager.Controller.PressureType, ServiceManager.Controller.SelectedControllingFuncItem, RawfKPa, ServiceManager.Controller.Board.GetAtmosphere_kPa_Abs());
            var pUnit = ServiceManager.Controller.PressureUnit;
            var basef = PressureUnit.ConvertFromKPa(baseValue_kPa, pUnit);

            ServiceManager.Controller.Board.TargetParams.UpdateNominalPressure(pUnit, basef);
        }

        /// <summary>
        /// Like the height correction handler, it always reports true and saves the tare config
        /// even when the board is left unchanged.
        /// </summary>
        private static NngBooleanModel SetTare(NngCommMsg msg)
        {
            var tpara = msg.GetNngModel<NngTare>();
            bool bok = false;
            SetTare(tpara);
            ControllerConfigHelper.SaveTareConfig(tpara);
            bok = true;
            return new NngBooleanModel(bok);
        }
        /// <summary>
        /// Uses the same reverse, apply, forward order as the height correction. The target keeps
        /// its raw pressure while the tare changes, and the tare value is read in the unit given by
        /// TareUnitId.
        /// </summary>
        private static void SetTare(NngTare para)
        {
            if (ServiceManager.Controller.SelectedControllingFuncItem == null)
                return;
            
            var baseValue_kPa = ServiceManager.Controller.Board.TargetParams.NominalTargetPressure_kPa;
            var RawfKPa = ControllerHelper.CalculateReverseCorrectedValue_kPa_ForHeightAndTare(ServiceManager.Controller.Board.IsLiquidControl, ServiceManager.Controller.PressureType, ServiceManager.Controller.SelectedControllingFuncItem, baseValue_kPa, ServiceManager.Controller.Board.GetAtmosphere_kPa_Abs());
            ServiceManager.SetBoardTare(
                para.Enabled,
                para.TareValue,
                   Units.GetUnitById(para.TareUnitId) as PressureUnit);

            baseValue_kPa = ControllerHelper.CalculateForwardCorrectedValue_kPa_ForHeightAndTare(ServiceManager.Controller.Board.IsLiquidControl, ServiceManager.Controller.PressureType, ServiceManager.Controller.SelectedControllingFuncItem, RawfKPa, ServiceManager.Controller.Board.GetAtmosphere_kPa_Abs());
            var pUnit = ServiceManager.Controller.PressureUnit;
            var basef = PressureUnit.ConvertFromKPa(baseValue_kPa, pUnit);

            ServiceManager.Controller.Board.TargetParams.UpdateNominalPressure(pUnit, basef);
        }

        /// <summary>
        /// An unparsable or undefined mode string returns false before any option is changed.
        /// </summary>
        private static NngBooleanModel SetRangeSelectionMode(NngCommMsg msg)
        {
            var sign = msg.GetNngModel<NngStringModel>();

            if (!Enum.TryParse(sign.StringValue, out RangeSelectionMode mode) ||
                !Enum.IsDefined(typeof(RangeSelectionMode), mode))
            {
                return new NngBooleanModel(false);
            }
            var bok=SetRangeSelectionMode(mode);
            return new NngBooleanModel(bok);
        }

        /// <summary>
        /// The controller config and the per-logical-id range selection are saved only when
        /// SetControlOption accepts the option and Save is true; Save defaults to true.
        /// </summary>
        private static bool SetRangeSelectionMode(RangeSelectionMode mode, bool Save = true)
        {
            var op = ServiceManager.Controller.ControlOption.Clone();
            op.RangeSelectionMode = mode;
            bool bok = ServiceManager.Controller.SetControlOption(op, false);
            if (bok && Save)
            {
                ControllerConfigHelper.SaveControllerConfig();
                // The range selection is stored per logical id, so it is only saved when a
                // controlling function is selected.
                if (ServiceManager.Controller.SelectedControllingFuncItem != null)
                    ControllerConfigHelper.SaveRangeSlectionConfig(ServiceManager.Controller.SelectedControllingFuncItem.LogicalId);
            }

            return bok;
        }

        /// <summary>
        /// This entry persists the mode change; the NotSave entry below differs only in passing
        /// false.
        /// </summary>
        private static NngBooleanModel SetControllerMode(NngCommMsg msg)
        {
            return SetControllerMode(msg, true);
        }
        private static NngBooleanModel SetControllerMode_NotSave(NngCommMsg msg)
        {
            return SetControllerMode(msg, false);
        }
    }
}
