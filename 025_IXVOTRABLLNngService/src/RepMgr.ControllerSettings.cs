/*
 * Serves request messages that read or change controller settings, manual setpoint stepping and a
 * few diagnostics. Most setters follow one path: clone ServiceManager.Controller.ControlOption,
 * edit the copy, hand it to SetControlOption(option, false), and call a ConfigHelper save method
 * only when that call returns true. The manual-step handlers keep their values in the user's
 * manual step config from UserConfigManager. They rebuild ServiceManager.ManualStep when the mode
 * or the active custom point list changes. The previous/next handlers check each new setpoint
 * against the range from CalculateSetpointRangeForSelectedControllingFuncItem before moving.
 * Diagnostic and fan requests go to the liquid control board and the platform fan manager.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter;
using IXVOTRA.DataCenter;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using Obdalio.Core;

namespace IXVOTRA.BLL.NngService
{
    internal partial class RepMgr
    {
        #region 控制器相关请求
        /// <summary>
        /// Applies a working pattern named in the request. Fast and Standard take their slew rate
        /// and stability from the board feature config. Custom reloads the slew rate and stability
        /// the user saved earlier. The isSave flag decides whether an accepted option is also
        /// persisted.
        /// </summary>
        private static NngBooleanModel SetControllerMode(Obdalio.Message.NNG.CommMsg.NngCommMsg msg, bool isSave)
        {
            var model = msg.GetNngModel<NngStringModel>();
            // TryParse also accepts numeric text, so IsDefined is what rejects a number with no
            // matching member; for example "99" parses but fails here, and the method returns
            // false.
            if (Enum.TryParse(model.StringValue, out ControlWorkingPattern res)
                && Enum.IsDefined(typeof(ControlWorkingPattern), res))
            {
                // The board feature config is read before the switch but is only used by the Fast
                // and Standard branches.
                var config = ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();
                // All edits go to the object returned by Clone and reach the controller only
                // through SetControlOption below.
                var option = ServiceManager.Controller.ControlOption.Clone();
                option.ControllerMode = (ControlWorkingPattern)res;
                // A defined pattern that matches none of these cases changes only ControllerMode
                // on the clone.
                switch (res)
                {
                    case ControlWorkingPattern.Fast:
                        {
                            // Fast and Standard both enable the slew limit at the board's upper
                            // rate and use percent stability; they differ only in the tolerance
                            // percent and the seconds taken from config.
                            option.ControlSlewRateOption.Set(true, config.ControlRateUpper_kPaPreSecond);
                            option.StabilityOption.IsStabilityValueInPercent = true;
                            option.StabilityOption.StablilityToleranceByFSPercent = config.FastModeStabilityInPercent;
                            option.StabilityOption.StabilityTimeSeconds = config.FastModeStabilitySeconds;
                        }
                        break;

                    case ControlWorkingPattern.Standard:
                        {
                            option.ControlSlewRateOption.Set(true, config.ControlRateUpper_kPaPreSecond);
                            option.StabilityOption.IsStabilityValueInPercent = true;
                            option.StabilityOption.StablilityToleranceByFSPercent = config.StandardModeStabilityInPercent;
                            option.StabilityOption.StabilityTimeSeconds = config.StandardModeStablilitySeconds;
                        }
                        break;

                    case ControlWorkingPattern.Custom:
                        {
                            var slewRateConfig = UserConfigManager.GetControllerSlewRateConfig();
                            // SlewRateType 0 passes true as the first argument and any other type
                            // passes false; SetSlewRate and SetVentSlewRate use the same mapping.
                            option.ControlSlewRateOption.Set(slewRateConfig.SlewRateType == 0, slewRateConfig.SlewRatekPaPerSeconds);
                            var stabilityConfig = UserConfigManager.GetControllerStabilityConfig();
                            option.StabilityOption.IsStabilityValueInPercent = stabilityConfig.IsStabilityValueInPercent;
                            option.StabilityOption.StablilityToleranceByFSPercent = stabilityConfig.StabilityValueInPercent;
                            // Custom fills both the percent tolerance and the single-side kPa
                            // tolerance, and IsStabilityValueInPercent chooses which one applies;
                            // the saved unit is cast to PressureUnit before conversion.
                            var kpa = PressureUnit.ConverttoKPa(stabilityConfig.StabilityValue, stabilityConfig.StabilityUnit as PressureUnit);
                            option.StabilityOption.StablilityValuekPaInSingleSide = kpa;
                            option.StabilityOption.StabilityTimeSeconds = stabilityConfig.StabilityTimeSeconds;
                        }
                        break;
                }
                // This one result is both the returned flag and the condition for saving.
                var result = ServiceManager.Controller.SetControlOption(option, false);
                if (result && isSave)
                {
#pragma warning disable CS0612
                    ConfigHelper.ControllerConfigHelper.SaveControllerConfig();
#pragma warning restore CS0612
                }
                return new NngBooleanModel(result);
            }
            else
            {
                // Text that cannot be parsed, or a value that is not defined, returns false and
                // leaves the controller untouched.
                return new NngBooleanModel(false);
            }
        }
        /// <summary>
        /// Changes the pressure type only when the product feature config allows it; otherwise it
        /// returns false and does nothing else.
        /// </summary>
        private static NngBooleanModel SetPressureType(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngSetPType>();
            var ret = false;
            var productConfig = MfrConfigManager.GetProductFeatureConfig();
            if (productConfig.IsSupportPressureTypeChange)
            {
                // An automatic run in the PV_SV or PV state is stopped before the type changes; a
                // run in any other state is left as it is.
                if (IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningState == AutoStepRunningState.PV_SV || IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningState == AutoStepRunningState.PV)
                {
                    IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.Stop();
                }
                // Enum.Parse throws if the incoming type's name has no match in
                // Obdalio.Core.PressureType.
                var ptype = Enum.Parse<Obdalio.Core.PressureType>(model.PType.ToString());
                var option = ServiceManager.Controller.ControlOption.Clone();
                option.PressureType = ptype;
                ret = ServiceManager.Controller.SetControlOption(option, false);
                if (ret)
                {
                    // After an accepted change the config is saved and statistics are reset; ?.
                    // skips the reset when the controller has no statistics object.
                    ConfigHelper.ControllerConfigHelper.SaveControllerConfig();
                    ServiceManager.Controller.Statistics?.Reset();
                }
            }
            return new NngBooleanModel(ret);
        }
        /// <summary>
        /// Sets the control slew rate, but only in Custom mode; in any other mode it returns false,
        /// because SetControllerMode fills the rate from board config.
        /// </summary>
        private static NngBooleanModel SetSlewRate(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngSlewRate>();
            var config = ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();
            var option = ServiceManager.Controller.ControlOption.Clone();
            if (option.ControllerMode != ControlWorkingPattern.Custom)
            {
                return new NngBooleanModel(false);
            }
            // The request value is first converted from its rate unit to a per-second rate and
            // then from its pressure unit to kPa, giving kPa per second.
            var kpa = PressureUnit.ConverttoKPa(Obdalio.Core.Units.Convert(model.SlewRateValuePerTime,
                Obdalio.Core.Units.GetUnitById(model.RateUnitId), Obdalio.Core.RateUnit._1_s),
                Obdalio.Core.Units.GetUnitById(model.PressureUnitId) as Obdalio.Core.PressureUnit);
            // Clamp to the board limits; for example, with limits 0.1 and 50 kPa/s, a request of
            // 80 becomes 50 and a request of 0.05 becomes 0.1.
            if (kpa < config.ControlRateLower_kPaPreSecond)
            {
                kpa = config.ControlRateLower_kPaPreSecond;
            }
            if (kpa > config.ControlRateUpper_kPaPreSecond)
            {
                kpa = config.ControlRateUpper_kPaPreSecond;
            }
            option.ControlSlewRateOption.Set(model.SlewRateType == 0, kpa);
            var result = ServiceManager.Controller.SetControlOption(option, false);
            if (result)
            {
                // Only the slew rate part of the config is saved here.
                ConfigHelper.ControllerConfigHelper.SaveSlewRateConfig();
            }
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Uses the same conversion and clamp as SetSlewRate, including the control rate limits,
        /// but writes VentSlewRateOption and works in every controller mode.
        /// </summary>
        private static NngBooleanModel SetVentSlewRate(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngSlewRate>();
            var config = ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();
            var option = ServiceManager.Controller.ControlOption.Clone();
            var kpa = PressureUnit.ConverttoKPa(Obdalio.Core.Units.Convert(model.SlewRateValuePerTime,
                Obdalio.Core.Units.GetUnitById(model.RateUnitId), Obdalio.Core.RateUnit._1_s),
                Obdalio.Core.Units.GetUnitById(model.PressureUnitId) as Obdalio.Core.PressureUnit);
            if (kpa < config.ControlRateLower_kPaPreSecond)
            {
                kpa = config.ControlRateLower_kPaPreSecond;
            }
            if (kpa > config.ControlRateUpper_kPaPreSecond)
            {
                kpa = config.ControlRateUpper_kPaPreSecond;
            }
            // The limit is enabled only for SlewRateType 0.
            option.VentSlewRateOption.Set(model.SlewRateType == 0, kpa);
            var result = ServiceManager.Controller.SetControlOption(option, false);
            if (result)
            {
                ConfigHelper.ControllerConfigHelper.SaveVentSlewRateConfig();
            }
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Applies the largest allowed vent slew rate with the limit enabled; the request payload
        /// is never read.
        /// </summary>
        private static NngBooleanModel SetVentSlewRate_Max_NotSave(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var config = ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();
            var option = ServiceManager.Controller.ControlOption.Clone();
            var kpa = config.ControlRateUpper_kPaPreSecond;
            option.VentSlewRateOption.Set(true, kpa);
            var result = ServiceManager.Controller.SetControlOption(option, false);
            // 不做保存
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Sets the automatic vent pressure from the request value and unit with no range clamp,
        /// then saves the controller config if the controller accepts it.
        /// </summary>
        private static NngBooleanModel SetVentPressure(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngVentPressure>();
            var value = PressureUnit.ConverttoKPa(model.VentPressureValue,
                Obdalio.Core.Units.GetUnitById(model.UnitId) as Obdalio.Core.PressureUnit);
            // For sealed gauge, 100 kPa is subtracted after the unit conversion, so the offset is
            // counted in kPa; for example a sealed-gauge request of 150 kPa is stored as 50.
            if (model.PType == Obdalio.Core.PressureType.SealedGauge)
            {
                value = value - 100;
            }
            var option = ServiceManager.Controller.ControlOption.Clone();
            // The stored value is always in kPa after the sealed-gauge offset.
            option.AutoVentPressurekPa = value;
            var result = ServiceManager.Controller.SetControlOption(option, false);
            if (result)
            {
                ConfigHelper.ControllerConfigHelper.SaveControllerConfig();
            }
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Sets stability tolerance and time, only in Custom mode. The percent, kPa and seconds
        /// values are each clamped to the board limits. Both tolerance forms are stored, and the
        /// request's IsStabilityValueInPercent selects which one applies.
        /// </summary>
        private static NngBooleanModel SetStability(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngStability>();
            var option = ServiceManager.Controller.ControlOption.Clone();

            if (option.ControllerMode != ControlWorkingPattern.Custom)
            {
                return new NngBooleanModel(false);
            }

            var config = ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();
            var percent = model.StabilityValueInPercent;
            if (percent < config.StabilityInPercentLower)
            {
                percent = config.StabilityInPercentLower;
            }
            if (percent > config.StabilityInPercentUpper)
            {
                percent = config.StabilityInPercentUpper;
            }

            // The absolute tolerance is converted to kPa before it is compared with the kPa
            // limits.
            var kpa = PressureUnit.ConverttoKPa(model.StabilityValue,
                Obdalio.Core.Units.GetUnitById(model.StabilityUnitId) as Obdalio.Core.PressureUnit);
            // A value at or below the lower bound is raised above it by 0.1 times Decimals; for
            // example, a lower bound of 0 with Decimals 3 gives 0.3 kPa.
            if (kpa <= config.StabilityValueInSingleSideLower_kPa)
            {
                kpa = config.StabilityValueInSingleSideLower_kPa + 0.1 * (ServiceManager.Controller.Decimals);
            }
            if (kpa > config.StabilityValueInSingleSideUpper_kPa)
            {
                kpa = config.StabilityValueInSingleSideUpper_kPa;
            }

            // The time is clamped by writing back into the request model, which is then copied
            // into the option.
            if (model.StabilityTime < config.StabilitySecondLower)
            {
                model.StabilityTime = config.StabilitySecondLower;
            }
            if (model.StabilityTime > config.StabilitySecondUpper)
            {
                model.StabilityTime = config.StabilitySecondUpper;
            }

            option.StabilityOption.IsStabilityValueInPercent = model.IsStabilityValueInPercent;
            option.StabilityOption.StablilityToleranceByFSPercent = percent;
            option.StabilityOption.StablilityValuekPaInSingleSide = kpa;
            option.StabilityOption.StabilityTimeSeconds = model.StabilityTime;

            var result = ServiceManager.Controller.SetControlOption(option, false);
            if (result)
            {
                // Only the stability part of the config is saved.
                ConfigHelper.ControllerConfigHelper.SaveStabilityConfig();
            }
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Replaces the option's AuxiliaryInfo with the id list from the request and saves the
        /// controller config if it is accepted.
        /// </summary>
        private static NngBooleanModel SetOperationInfo(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngSetExtendInfo>();
            var option = ServiceManager.Controller.ControlOption.Clone();
            option.AuxiliaryInfo = model.ExtendInfoIds;
            var result = ServiceManager.Controller.SetControlOption(option, false);
            if (result)
            {
                ConfigHelper.ControllerConfigHelper.SaveControllerConfig();
            }
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Resets controller statistics, when present, and the board's switch action, and always
        /// reports true; the request payload is not read.
        /// </summary>
        private static NngBooleanModel SetOperationInfoReset(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            ServiceManager.Controller.Statistics?.Reset();
            ServiceManager.Controller.Board.SwitchAction.Reset();
            return new NngBooleanModel(true);
        }
        #endregion

        #region 自定义调节相关请求
        /// <summary>
        /// Returns the allowed range for a value-mode step size. URV is the span of the current
        /// setpoint range and LRV is one unit in the last displayed decimal. For example, Lrv -100,
        /// Urv 700 and Decimals 2 give URV 800 and LRV 0.01. The move handlers clamp the step to
        /// these same two bounds.
        /// </summary>
        private static NngRange GetValueStepModeRange(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var model = new NngRange();
            var result = ServiceManager.Controller.CalculateSetpointRangeForSelectedControllingFuncItem();
            model.URV = Math.Abs(result.Urv - result.Lrv);
            model.LRV = Math.Pow(10, ServiceManager.Controller.Decimals * -1);
            model.UnitId = ServiceManager.Controller.PressureUnit.Id;
            model.UnitText = ServiceManager.Controller.PressureUnitName;
            model.UnitCommunicationText = ServiceManager.Controller.PressureUnitCommunicationName;
            return model;
        }
        /// <summary>
        /// Stores a value-mode step size in kPa in the user config and returns true. When a unit
        /// equal to Unit.Empty is given, it returns false and stores nothing.
        /// </summary>
        private static NngBooleanModel SetValueStepModeStep(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngValueModeStepValue>();
            var mConfig = UserConfigManager.GetControllerManualStepConfig();
            var ctrl = ServiceManager.Controller;
            var pUnit = Obdalio.Core.Units.GetUnitById(model.PressureUnitId) as Obdalio.Core.PressureUnit;
            var ret = false;
            if (pUnit != Obdalio.Core.Unit.Empty)
            {
                mConfig.ValueModeStepValueKPa = PressureUnit.ConverttoKPa(model.StepValue, pUnit);
                UserConfigManager.SetControllerManualStepConfig(mConfig);
                // The step is saved even when value mode is not active; a running ValueStep is
                // also updated at once, in the controller's unit and rounded to its decimals.
                if (ServiceManager.ManualStep.ManualStep is IXVOTRA.BLL.App.Steps.Manual.ValueStep step)
                {
                    var val = Math.Round(Obdalio.Core.Unit.Convert(model.StepValue, pUnit, ServiceManager.Controller.PressureUnit), ctrl.Decimals);
                    step.SetStep(val);
                }
                ret = true;
            }
            return new NngBooleanModel(ret);
        }
        /// <summary>
        /// Returns the active custom point list in the controller's unit, rounded to its decimals,
        /// with each point marked enabled when it lies inside the current setpoint range.
        /// </summary>
        private static NngCustomStepPointsSetting GetCustomStepPointsSetting(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var model = new NngCustomStepPointsSetting();
            var result = ServiceManager.Controller.CalculateSetpointRangeForSelectedControllingFuncItem();
            model.LRV = result.Lrv;
            model.URV = result.Urv;
            model.PType = ServiceManager.Controller.ControlOption.PressureType;
            var q = ServiceManager.Controller.PressureUnit;
            model.UnitId = q.Id;
            model.UnitText = ServiceManager.Controller.PressureUnitName;
            model.Decimals = ServiceManager.Controller.Decimals;
            var mConfig = UserConfigManager.GetControllerManualStepConfig();
            // When CustomPoints_kPa is null, the lifted comparison is false, so only a negative
            // index is reset; the null list then yields no data and an empty point list. The reset
            // is local and is not saved.
            if (mConfig.CustomPointIndex >= mConfig.CustomPoints_kPa?.Count || mConfig.CustomPointIndex < 0)
            {
                mConfig.CustomPointIndex = 0;
            }
            var data = mConfig.CustomPoints_kPa?[mConfig.CustomPointIndex];
            if (data?.Count > 0)
            {
                foreach (var kPa in data)
                {
                    var val = kPa;
                    if (model.PType == Obdalio.Core.PressureType.SealedGauge)
                    {
                        // This adds back the 100 kPa that SetCustomStepPoints subtracts for sealed
                        // gauge; a stored -50 kPa becomes 50 kPa before unit conversion.
                        val += 100;
                    }
                    var point = new NngPoint();
                    point.PointValue = Math.Round(PressureUnit.ConvertFromKPa(val, q), model.Decimals);
                    // Enabling compares the rounded value with the range, so a point that rounds
                    // onto a bound stays enabled.
                    point.IsEnable = point.PointValue >= model.LRV && point.PointValue <= model.URV;
                    model.Points.Add(point);
                }
            }
            return model;
        }
        /// <summary>
        /// Replaces the active custom point list with the request points, converted to kPa and
        /// shifted by -100 for sealed gauge. It returns false when the unit lookup is null or no
        /// points are sent. Otherwise it always saves and returns true.
        /// </summary>
        public static NngBooleanModel SetCustomStepPoints(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var ret = false;
            var model = msg.GetNngModel<NngCustomStepPoints>();
            var pUnit = Obdalio.Core.Units.GetUnitById(model.UnitId) as Obdalio.Core.PressureUnit;
            if (pUnit != null && model.Points.Count > 0)
            {
                var mConfig = UserConfigManager.GetControllerManualStepConfig();
                var l_kPas = new List<double>();
                foreach (var item in model.Points)
                {
                    var val = PressureUnit.ConverttoKPa(item, pUnit);
                    if (model.PType == Obdalio.Core.PressureType.SealedGauge)
                    {
                        val -= 100;
                    }
                    l_kPas.Add(val);
                }
                if (mConfig.CustomPoints_kPa?.Count > 0)
                {
                    // The ?? 0 keeps the bound check well defined; this branch is reached only
                    // when the list has at least one entry.
                    if (mConfig.CustomPointIndex >= (mConfig.CustomPoints_kPa?.Count ?? 0) || mConfig.CustomPointIndex < 0)
                    {
                        mConfig.CustomPointIndex = 0;
                    }
                }
                else
                {
                    // With no stored lists, a single empty list is created at index 0, so the
                    // first save fills slot 0.
                    mConfig.CustomPoints_kPa = new List<List<double>> { new List<double>() };
                    mConfig.CustomPointIndex = 0;
                }
                var flag = false;
                // The list counts as changed when its length differs or any element differs under
                // exact double comparison.
                if (mConfig.CustomPoints_kPa[mConfig.CustomPointIndex].Count == l_kPas.Count)
                {
                    for (int i = 0; i < l_kPas.Count; i++)
                    {
                        if (mConfig.CustomPoints_kPa[mConfig.CustomPointIndex][i] != l_kPas[i])
                        {
                            flag = true;
                        }
                    }
                }
                else
                {
                    flag = true;
                }
                mConfig.CustomPoints_kPa[mConfig.CustomPointIndex] = l_kPas;
                // The step manager is rebuilt only when the points really changed and custom mode
                // is active, so a running custom step uses the new list; other modes keep their
                // current manager.
                if (flag && mConfig.ManualStepMode == StepMode.Custom)
                {
                    ServiceManager.ManualStep = ConfigHelper.ManualStepConfigHelper.GetManualStepManager(mConfig);
                }
                UserConfigManager.SetControllerManualStepConfig(mConfig);
                ret = true;
            }
            return new NngBooleanModel(ret);
        }
        /// <summary>
        /// Moves the manual setpoint one step down. Moves that would go below the range are refused
        /// with SetPoint_OverRange and the offending value as text.
        /// </summary>
        private static NngResultModel SetMoveToThePrevious(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var ctrl = ServiceManager.Controller;
            var result = ServiceManager.Controller.CalculateSetpointRangeForSelectedControllingFuncItem();
            var mConfig = UserConfigManager.GetControllerManualStepConfig();
            var ret = false;
            // Every mode other than CustomPoints and Point falls through to value stepping.
            switch (ServiceManager.ManualStep.ManualStepMode)
            {
                default:
                    {
                        if (ServiceManager.ManualStep.ManualStep is IXVOTRA.BLL.App.Steps.Manual.ValueStep step)
                        {
                            // The step size is the saved kPa value in the controller's unit,
                            // rounded and then clamped to the bounds that GetValueStepModeRange
                            // reports.
                            var v = Math.Round(PressureUnit.ConvertFromKPa(mConfig.ValueModeStepValueKPa, ctrl.PressureUnit), ctrl.Decimals);
                            var max = Math.Abs(result.Urv - result.Lrv);
                            var min = Math.Pow(10, ServiceManager.Controller.Decimals * -1);
                            if (v > max)
                            {
                                v = max;
                            }
                            if (v < min)
                            {
                                v = min;
                            }
                            // SetStep is called only when the clamped value differs from the
                            // current step.
                            if (step.StepValue != v)
                                step.SetStep(v);
                            // Worked example: with Lrv 0, target 0.5 and step 1, val is -0.5,
                            // which is below the range; since -0.5 converts to a nonzero kPa
                            // value, the method returns over range.
                            var val = Math.Round(ctrl.TargetPressure - v, ctrl.Decimals);
                            if (val < result.Lrv)
                            {
                                var kPa = PressureUnit.ConverttoKPa(val, ctrl.PressureUnit);
                                var op = ServiceManager.Controller.ControlOption.Clone();
                                // A target below Lrv is still allowed when it equals 0 kPa and the
                                // helper reports that this setpoint range accepts a zero input.
                                if (Obdalio.DotNetEx.XMath.IsEqual(kPa, 0) && ControllerHelper.CheckSetpointRangeInfoSupportZeroInput(op, result))
                                {
                                    // SetCurrent anchors the step at the controller's present
                                    // target before moving, so each step starts from whatever
                                    // target is active now.
                                    ret = step.SetCurrent(ctrl.PressureUnit, ctrl.TargetPressure).SetStep(v).MoveToThePrevious();
                                }
                                else
                                    return new NngResultModel(false, APIResultCode.SetPoint_OverRange,
                                        new string[] { val.ToString(ServiceManager.DoubleToStrFormat) });
                            }
                            else
                            {
                                ret = step.SetCurrent(ctrl.PressureUnit, ctrl.TargetPressure).SetStep(v).MoveToThePrevious();
                            }
                        }
                    }
                    break;

                case StepMode.Custom:
                    {
                        if (ServiceManager.ManualStep.ManualStep is IXVOTRA.BLL.App.Steps.Manual.CustomStep step)
                        {
                            // The previous point is stored in kPa and is compared with the range
                            // in the controller's unit.
                            var val = PressureUnit.ConvertFromKPa(step.PreviousPoint, ctrl.PressureUnit);
                            if (val < result.Lrv || val > result.Urv)
                            {
                                // For an out-of-range point, SetPointIndexPrevious is called, no
                                // move is made, and the point's value is returned in the error.
                                step.SetPointIndexPrevious();
                                return new NngResultModel(false, APIResultCode.SetPoint_OverRange,
                                    new string[] { val.ToString(ServiceManager.DoubleToStrFormat) });
                            }
                            ret = ServiceManager.ManualStep.ManualStep.MoveToThePrevious();
                        }
                    }
                    break;

                case StepMode.Point:
                    // Point mode moves without any range check in this handler.
                    ret = ServiceManager.ManualStep.ManualStep.MoveToThePrevious();
                    break;
            }
            return new NngResultModel(ret);
        }
        /// <summary>
        /// Mirrors SetMoveToThePrevious, adding the step and checking against Urv; for example, Urv
        /// 700, target 699.5 and step 1 give 700.5, which is refused unless it equals 0 kPa and
        /// zero input is supported.
        /// </summary>
        private static NngResultModel SetMoveToTheNext(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var ctrl = ServiceManager.Controller;
            var result = ServiceManager.Controller.CalculateSetpointRangeForSelectedControllingFuncItem();
            var mConfig = UserConfigManager.GetControllerManualStepConfig();
            var ret = false;
            switch (ServiceManager.ManualStep.ManualStepMode)
            {
                default:
                    {
                        if (ServiceManager.ManualStep.ManualStep is IXVOTRA.BLL.App.Steps.Manual.ValueStep step)
                        {
                            var v = Math.Round(PressureUnit.ConvertFromKPa(mConfig.ValueModeStepValueKPa, ctrl.PressureUnit), ctrl.Decimals);
                            var max = Math.Abs(result.Urv - result.Lrv);
                            var min = Math.Pow(10, ServiceManager.Controller.Decimals * -1);
                            if (v > max)
                            {
                                v = max;
                            }
                            if (v < min)
                            {
                                v = min;
                            }
                            if (step.StepValue != v)
                                step.SetStep(v);
                            var val = Math.Round(ctrl.TargetPressure + v, ctrl.Decimals);
                            if (val > result.Urv)
                            {
                                var kPa = PressureUnit.ConverttoKPa(val, ctrl.PressureUnit);
                                var op = ServiceManager.Controller.ControlOption.Clone();
                                if (Obdalio.DotNetEx.XMath.IsEqual(kPa, 0) && ControllerHelper.CheckSetpointRangeInfoSupportZeroInput(op, result))
                                {
                                    ret = step.SetCurrent(ctrl.PressureUnit, ctrl.TargetPressure).SetStep(v).MoveToTheNext();
                                }
                                else
                                    return new NngResultModel(false, APIResultCode.SetPoint_OverRange,
                                        new string[] { val.ToString(ServiceManager.DoubleToStrFormat) });
                            }
                            else
                            {
                                ret = step.SetCurrent(ctrl.PressureUnit, ctrl.TargetPressure).SetStep(v).MoveToTheNext();
                            }
                        }
                    }
                    break;

                case StepMode.Custom:
                    {
                        if (ServiceManager.ManualStep.ManualStep is IXVOTRA.BLL.App.Steps.Manual.CustomStep step)
                        {
                            // The next point is checked against both ends of the range before the
                            // custom step moves.
                            var val = PressureUnit.ConvertFromKPa(step.NextPoint, ctrl.PressureUnit);
                            if (val < result.Lrv || val > result.Urv)
                            {
                                // For an out-of-range point, SetPointIndexNext is called and no
                                // move is made.
                                step.SetPointIndexNext();
                                return new NngResultModel(false, APIResultCode.SetPoint_OverRange,
                                    new string[] { val.ToString(ServiceManager.DoubleToStrFormat) });
                            }
                            ret = ServiceManager.ManualStep.ManualStep.MoveToTheNext();
                        }
                    }
                    break;

                case StepMode.Point:
                    ret = ServiceManager.ManualStep.ManualStep.MoveToTheNext();
                    break;
            }
            return new NngResultModel(ret);
        }
        /// <summary>
        /// Switches the manual step mode from an integer in the request. The integer goes through
        /// text into TryParse, and IsDefined rejects values with no member. The manager is rebuilt
        /// and the config saved only when the mode differs from the active manager's mode. An
        /// unchanged mode still returns true.
        /// </summary>
        private static NngBooleanModel SetManualStepMode(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var mConfig = UserConfigManager.GetControllerManualStepConfig();
            var ctrl = ServiceManager.Controller;
            var model = msg.GetNngModel<NngIntgerModel>();
            if (Enum.TryParse(model.IntgerValue.ToString(), out StepMode res)
                && Enum.IsDefined(typeof(StepMode), res))
            {
                if (ServiceManager.ManualStep.ManualStepMode != (StepMode)res)
                {
                    mConfig.ManualStepMode = (StepMode)res;
                    ServiceManager.ManualStep = ConfigHelper.ManualStepConfigHelper.GetManualStepManager(mConfig);
                    UserConfigManager.SetControllerManualStepConfig(mConfig);
                }
                return new NngBooleanModel(true);
            }
            else
            {
                return new NngBooleanModel(false);
            }
        }
        #endregion

        #region 诊断
        private static NngBooleanModel SetProcessDiagnosticItem(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngByteModel>();
            // The byte goes straight to the board command, whatever board the controller currently
            // uses.
            var result = LiquidControlBoard.Commands.SetProcessDiagnosticItem(model.ByteValue);
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Fills the diagnostic result only when the controller's board is a LiquidControlBoard;
        /// otherwise it returns the model with its default values.
        /// </summary>
        private static NngProcessDiagnosticMessages GetProcessDiagnosticMessages(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngByteModel>();
            var result = new NngProcessDiagnosticMessages();
            if (ServiceManager.Controller.Board is LiquidControlBoard pb)
            {
                // The byte is widened to int and cast to the test type; the type check above only
                // gates the call, which goes through LiquidControlBoard.Instance.
                result.DiagnosticResult = LiquidControlBoard.Instance.GetProcessTestStatus((ControllerProcessTestType)((int)model.ByteValue), out var s);
                result.DiagnosticMessage = s;
            }
            return result;
        }

        /// <summary>
        /// Reports fan 1 duty ratio; every running mode other than smart is reported as Manual.
        /// </summary>
        private static NngFanInfo GetFanInfo(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var result = new NngFanInfo();
            IXVOTRA.Platform.FanManager.GetFan1DutyRatio(out var ratio);
            result.FanRatio = ratio;
            result.FanRunningMode = IXVOTRA.Platform.FanManager.RunningMode == Platform.FanManager.SystemFanRunningMode.SmartMode ? NngFanRunningMode.Auto : NngFanRunningMode.Manual;
            return result;
        }
        #endregion
    }
}
