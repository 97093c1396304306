/*
 * Exposes auto-step, error-calculation, pressure-switch-test and unit-conversion requests to the
 * messaging layer by registering handlers with RepService and answering each message with a result
 * model. The auto-step handlers move values between three places: the persisted user config
 * (stored in kPa), the live AutoStepManager option and run state, and the controller's current
 * unit, decimals and control range. Settings are read back in the controller unit and clamped to
 * the control range. Writes convert the client's unit to kPa before saving. Starting always
 * rebuilds the manager option from the saved config, so SetAutoStepOption is expected to run
 * before AutoStepStart.
 */
using IXVOTRA.BLL.App.Steps.Auto;
using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.NngService.ConfigHelper;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter;
using IXVOTRA.NngComm.BusinessModel.APP;
using System;
using System.Linq;
using Obdalio.Business.PressureModule;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.NngService
{
    internal partial class RepMgr
    {
        /// <summary>
        /// Binds each auto-step method name to its handler. The registration has to run before any
        /// such message arrives, or that request finds no handler.
        /// </summary>
        private static void InitHandler_APP_AutoStep()
        {
            RepService.RegisterMessageHandler(MethodName.EnterAutoStep, EnterAutoStep);
            RepService.RegisterMessageHandler(MethodName.ExitAutoStep, ExitAutoStep);
            RepService.RegisterMessageHandler(MethodName.GetAutoStepSettting, GetAutoStepSettting);
            RepService.RegisterMessageHandler(MethodName.SetAutoStepOption, SetAutoStepOption);
            RepService.RegisterMessageHandler(MethodName.AutoStepStart, AutoStepStart);
            RepService.RegisterMessageHandler(MethodName.AutoStepPause, AutoStepPause);
            RepService.RegisterMessageHandler(MethodName.AutoStepContinue, AutoStepContinue);
            RepService.RegisterMessageHandler(MethodName.AutoStepStop, AutoStepStop);
            RepService.RegisterMessageHandler(MethodName.AutoStepPrevious, AutoStepPrevious);
            RepService.RegisterMessageHandler(MethodName.AutoStepNext, AutoStepNext);
            RepService.RegisterMessageHandler(MethodName.GetCalculateAutoStepPoints, GetCalculateAutoStepPoints);
            RepService.RegisterMessageHandler(MethodName.SetCustomAutoStepPoints, SetCustomAutoStepPoints);
        }

        /// <summary>
        /// Any run that is neither Unkown nor Stopped is stopped before the saved config is
        /// reloaded, so entering never resumes a paused or running sequence. The mode flag is set
        /// last, and the reply is always true.
        /// </summary>
        private static IXVOTRA.NngComm.BusinessModel.NngBooleanModel EnterAutoStep(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            if (IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningState != IXVOTRA.Common.Enum.AutoStepRunningState.Unkown &&
                IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningState != IXVOTRA.Common.Enum.AutoStepRunningState.Stopped)
            {
                IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.Stop();
            }
            IXVOTRA.BLL.NngService.ConfigHelper.AutoStepConfigHelper.LoadAutoStepConfig();
            IXVOTRA.BLL.NngService.ServiceManager.IsAutoStepRunning = true;

            return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(true);
        }

        /// <summary>
        /// Only clears the service's auto-step flag. It does not stop a running sequence;
        /// AutoStepStop does that.
        /// </summary>
        private static IXVOTRA.NngComm.BusinessModel.NngBooleanModel ExitAutoStep(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            IXVOTRA.BLL.NngService.ServiceManager.IsAutoStepRunning = false;
            return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(true);
        }

        /// <summary>
        /// Builds the settings view in the controller's current unit. Controller data gives the
        /// unit, range choice, digits and decimals. The manager's option gives travel mode, cycles,
        /// timing and step mode. The saved config gives point count, percent and step value. Each
        /// range value is rounded to the controller's decimals.
        /// </summary>
        private static NngAutoStepSettting GetAutoStepSettting(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            NngAutoStepSettting setting = new NngAutoStepSettting();

            NngAutoStepOption option = new NngAutoStepOption();
            var autoStepConfig = UserConfigManager.GetAutoStepConfig();
            var pUnit = IXVOTRA.BLL.NngService.ServiceManager.Controller.PressureUnit;
            var module = IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.Option;

            option.RangeSelectionMode = ServiceManager.Controller.ControlOption.RangeSelectionMode;
            option.SelectedRangeLogicalId = ServiceManager.Controller.SelectedControllingFuncItem.LogicalId;
            option.Digits = ServiceManager.Controller.Digits;
            option.Decimals = ServiceManager.Controller.Decimals;
            option.PUnitId = pUnit.Id;
            option.PUnitName = ServiceManager.Controller.PressureUnitName;
            option.PType = ServiceManager.Controller.PressureType;

            option.TravelMode = module.TravelMode;
            option.Cycles = module.Cycles;
            option.DwellTimeSeconds = module.DwellTimeSeconds;
            option.CyclesIntervalTimeSeconds = module.CyclesIntervalTimeSeconds;
            option.StepMode = module.StepMode;
            // The control range for the selected item can come in another unit, so it is converted
            // to the controller unit before it is used as the clamp limit.
            var setpointRange = ServiceManager.Controller.CalculateSetpointRangeForSelectedControllingFuncItem();
            option.ControlRangeLower = Math.Round(Unit.Convert(setpointRange.Lrv, setpointRange.PUnit, pUnit), option.Decimals);
            option.ControlRangeUpper = Math.Round(Unit.Convert(setpointRange.Urv, setpointRange.PUnit, pUnit), option.Decimals);

            option.RangeLower = Math.Round(Unit.Convert(module.RangeLower, module.RangeUnit, ServiceManager.Controller.PressureUnit), option.Decimals);
            option.RangeUpper = Math.Round(Unit.Convert(module.RangeUpper, module.RangeUnit, ServiceManager.Controller.PressureUnit), option.Decimals);
            // A stored lower bound outside the control range is replaced by the control lower.
            // Example: with control 0..700 and stored lower -50, the lower becomes 0. The upper
            // bound is treated the same way against the control upper, so a stored 900 becomes
            // 700.
            if (XMath.IsLess(option.RangeLower, option.ControlRangeLower) || XMath.IsGreater(option.RangeLower, option.ControlRangeUpper))
                option.RangeLower = option.ControlRangeLower;
            if (XMath.IsGreater(option.RangeUpper, option.ControlRangeUpper) || XMath.IsLess(option.RangeUpper, option.ControlRangeLower))
                option.RangeUpper = option.ControlRangeUpper;

            option.PointCount = autoStepConfig.PointCount;
            option.PercentValue = autoStepConfig.PercentValue;

            // The step is saved in kPa, so it is converted back into the controller unit here
            // before it is checked against the span.
            option.StepValue = Math.Round(PressureUnit.ConvertFromKPa(autoStepConfig.StepValue_kPa, pUnit), option.Decimals);


            // ensure Step 最小步进
            double maxSpan = option.RangeUpper - option.RangeLower;
            // The step is kept between one twentieth of the span and the whole span. Example: for
            // range 0..1000 the minimum is 50, so a saved step of 10 becomes 50 and a saved 1500
            // becomes 1000.
            var minStepVal = maxSpan / 20;

            if (XMath.IsLess(option.StepValue, minStepVal))
            {
                option.StepValue = Math.Round(minStepVal, option.Decimals);
            }
            if(XMath.IsGreater(option.StepValue, maxSpan))
            {
                option.StepValue = Math.Round(maxSpan, option.Decimals);
            }

            setting.AutoStepOption = option;

            setting.AutoStepPoints.Points = new System.Collections.Generic.List<NngAutoStepPoint>();
            // Custom points are converted using the controller unit id, matching the limits.
            setting.AutoStepPoints = GetNngAutoStepPointCollections(module.StepMode, pUnit.Id, option.RangeLower, option.RangeUpper,
                module.StepMode == IXVOTRA.Common.Enum.StepMode.Value ? option.StepValue : module.StepValue);
            return setting;
        }

        /// <summary>
        /// Changes the range selection mode first and the selected range second, because the
        /// selected item can depend on the mode. If either change fails, the handler returns false
        /// and nothing is saved. The requested item must also exist among the controllable items.
        /// </summary>
        private static IXVOTRA.NngComm.BusinessModel.NngBooleanModel SetAutoStepOption(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            bool result = false;
            NngAutoStepOption para = msg.GetNngModel<NngAutoStepOption>();
            if (para.RangeSelectionMode != ServiceManager.Controller.ControlOption.RangeSelectionMode)
            {
                if (!SetRangeSelectionMode(para.RangeSelectionMode, true)) return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(false);
            }
            if (para.SelectedRangeLogicalId != ServiceManager.Controller.SelectedControllingFuncItem?.LogicalId)
            {
                if (!SetRangeSelectedIndex(para.SelectedRangeLogicalId)) return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(false);
            }
            var functionItem = ServiceManager.Controller.ControlableFuncItems.FirstOrDefault(o => o.LogicalId == para.SelectedRangeLogicalId);
            if (functionItem == null)
            {
                return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(false);
            }
            PressureType pType = ServiceManager.Controller.ControlOption.PressureType;
            int decimals = ServiceManager.Controller.Decimals;
            var autoStepConfig = UserConfigManager.GetAutoStepConfig();
            autoStepConfig.StepMode = para.StepMode;
            autoStepConfig.TravelMode = para.TravelMode;
            autoStepConfig.Cycles = para.Cycles;
            autoStepConfig.DwellTimeSeconds = para.DwellTimeSeconds;
            autoStepConfig.CyclesIntervalTimeSeconds = para.CyclesIntervalTimeSeconds;
            // The client sends values in its own unit, given by PUnitId. Each is converted to kPa
            // and rounded to the controller's decimals before it is stored.
            PressureUnit unit = (PressureUnit)Units.GetUnitById(para.PUnitId);
            double rangeLowerValue_kPa = Math.Round(PressureUnit.ConverttoKPa(para.RangeLower, unit), decimals);
            double rangeUpperValue_kPa = Math.Round(PressureUnit.ConverttoKPa(para.RangeUpper, unit), decimals);
            // In gauge mode 100 kPa is subtracted from both bounds before saving.
            // GetNngAutoStepPointCollections and SetCustomAutoStepPoints use the same 100 offset,
            // so stored kPa values stay consistent across these handlers.
            if (pType == PressureType.Gauge)
            {
                rangeLowerValue_kPa -= 100;
                rangeUpperValue_kPa -= 100;
            }
            autoStepConfig.RangeLower_kPa = rangeLowerValue_kPa;
            autoStepConfig.RangeUpper_kPa = rangeUpperValue_kPa;

            autoStepConfig.PointCount = para.PointCount;
            autoStepConfig.PercentValue = para.PercentValue;
            // The step value gets the unit conversion but no gauge offset, because it is a
            // difference between points and not a pressure level.
            autoStepConfig.StepValue_kPa = Math.Round(PressureUnit.ConverttoKPa(para.StepValue, unit), decimals);

            // The option is built against the requested function item's setpoint range, not the
            // previously selected one. It is applied to the manager first and then persisted.
            AutoStepOption autoStepOption = AutoStepConfigHelper.ConvertAutoStepOption
             (autoStepConfig, ServiceManager.Controller.CalculateSetpointRangeForFunctionItem(functionItem));     
            IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.SetOption(autoStepOption);
            IXVOTRA.ConfigCenter.UserConfigManager.SetAutoStepConfig(autoStepConfig);
            result = true;
            return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(result);
        }

        /// <summary>
        /// Rebuilds the option from the saved config and the selected item's range on every start,
        /// so the run always reflects the last saved settings. If that yields no step points, the
        /// handler returns Execution_Error and Start is never called.
        /// </summary>
        private static IXVOTRA.NngComm.BusinessModel.NngResultModel AutoStepStart(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            var autoStepConfig = UserConfigManager.GetAutoStepConfig();

            AutoStepOption autoStepOption = AutoStepConfigHelper.ConvertAutoStepOption(autoStepConfig, ServiceManager.Controller.CalculateSetpointRangeForSelectedControllingFuncItem());
            IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.SetOption(autoStepOption);
            if (IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningInfo.StepPoints.Count < 1)
            {
                return new IXVOTRA.NngComm.BusinessModel.NngResultModel(false, IXVOTRA.Common.Enum.APIResultCode.Execution_Error);
            }
            //开启自动升降压

            IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.Start();
            return new IXVOTRA.NngComm.BusinessModel.NngResultModel(true);
        }

        /// <summary>
        /// Works only while Running or Pausing and with at least one step point; otherwise it
        /// returns false.
        /// </summary>
        private static IXVOTRA.NngComm.BusinessModel.NngBooleanModel AutoStepNext(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            if (IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningState != IXVOTRA.Common.Enum.AutoStepRunningState.Running &&
                IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningState != IXVOTRA.Common.Enum.AutoStepRunningState.Pausing)
            {
                return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(false);
            }
            if (IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningInfo.StepPoints.Count < 1)
            {
                return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(false);
            }
            int cycles = IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningInfo.Cycles;
            int cycleIndex = IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningInfo.CycleIndex;
            int stepPointsIndex = IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningInfo.StepPointsIndex;
            int num = IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningInfo.StepPointsCount;
            //下一个动作
            if (cycles != 0 && cycleIndex >= cycles - 1 && stepPointsIndex >= num - 1)
            {
                return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(true);
            }
            IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.MoveToTheNextPoint();
            return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(true);
        }

        /// <summary>
        /// Has the same state and point-count guards as AutoStepNext, so it returns false when
        /// idle, stopped or without points.
        /// </summary>
        private static IXVOTRA.NngComm.BusinessModel.NngBooleanModel AutoStepPrevious(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            if (IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningState != IXVOTRA.Common.Enum.AutoStepRunningState.Running &&
                IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningState != IXVOTRA.Common.Enum.AutoStepRunningState.Pausing)
            {
                return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(false);
            }
            if (IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningInfo.StepPoints.Count < 1)
            {
                return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(false);
            }

            int cycles = IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningInfo.Cycles;
            int cycleIndex = IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningInfo.CycleIndex;
            int stepPointsIndex = IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningInfo.StepPointsIndex;
            int num = IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.RunningInfo.StepPointsCount;
            //上一个点位
            if(stepPointsIndex == 0 && cycleIndex <= 0)
            {
                return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(true);
            }

            IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.MoveToThePrevPoint();
            return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(true);
        }

        /// <summary>
        /// Pause, continue and stop are passed to the manager without checking its state, and each
        /// always reports success.
        /// </summary>
        private static IXVOTRA.NngComm.BusinessModel.NngBooleanModel AutoStepPause(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.Pause();
            return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(true);
        }

        private static IXVOTRA.NngComm.BusinessModel.NngResultModel AutoStepContinue(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.Continue();
            return new IXVOTRA.NngComm.BusinessModel.NngResultModel(true);
        }

        private static IXVOTRA.NngComm.BusinessModel.NngBooleanModel AutoStepStop(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            IXVOTRA.BLL.App.Steps.Auto.AutoStepManager.Instance.Stop();
            return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(true);
        }

        /// <summary>
        /// Previews points for the request's parameters without saving anything. If the logical id
        /// matches no controllable item, only IsSuccess=false is set and the other fields keep
        /// their defaults.
        /// </summary>
        private static NngCalculateAutoStepPointsResult GetCalculateAutoStepPoints(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            NngCalculateAutoStepPointsResult result = new NngCalculateAutoStepPointsResult();

            NngCalculateAutoStepPointsParameter para = msg.GetNngModel<NngCalculateAutoStepPointsParameter>();
            var functionItem = ServiceManager.Controller.ControlableFuncItems.FirstOrDefault(o => o.LogicalId == para.SelectedRangeLogicalId);
            if (functionItem == null)
            {
                result.IsSuccess = false;
            }
            else
            {
                PressureUnit controllerUnit = ServiceManager.Controller.PressureUnit;
                PressureType controllerType = ServiceManager.Controller.PressureType;
                PressureUnit paraUnit = (PressureUnit)Units.GetUnitById(para.PUnitId);

                // The second argument selects the auto range only when that selection mode is
                // requested.
                var setpointRange = ServiceManager.Controller.CalculateSetpointRangeForFunctionItem(functionItem, para.RangeSelectionMode == IXVOTRA.Common.Enum.RangeSelectionMode.Auto);
                double rangeLower = para.RangeLower;
                double rangeUpper = para.RangeUpper;
                // The control range is converted into the request's unit, so the clamp and every
                // returned value use the client's unit.
                double rangeLowerValue = Unit.Convert(setpointRange.Lrv, setpointRange.PUnit, paraUnit);
                double rangeUpperValue = Unit.Convert(setpointRange.Urv, setpointRange.PUnit, paraUnit);
                // Only the lower bound is checked against the control lower, and only the upper
                // against the control upper, without rounding. Example: request -20..800 against
                // control 0..700 returns RangeLower 0 and RangeUpper 700.
                if (rangeLower < rangeLowerValue)
                {
                    rangeLower = rangeLowerValue;
                }
                if (rangeUpper > rangeUpperValue)
                {
                    rangeUpper = rangeUpperValue;
                }

                result.RangeUpper = rangeUpper;
                result.RangeLower = rangeLower;
                result.ControlRangeLower = rangeLowerValue;
                result.ControlRangeUpper = rangeUpperValue;

                result.StepPoints = GetNngAutoStepPointCollections(para.StepMode, para.PUnitId, result.RangeLower, result.RangeUpper, para.StepValue);
                result.IsSuccess = true;
            }
            return result;
        }

        /// <summary>
        /// Turns a step mode and range into display points, each rounded to the controller's
        /// decimals and flagged as enabled or not. Modes not listed below return an empty
        /// collection.
        /// </summary>
        private static IXVOTRA.NngComm.BusinessModel.APP.NngAutoStepPointCollections GetNngAutoStepPointCollections(IXVOTRA.Common.Enum.StepMode stepMode, int pUnitId, double rangeLower, double rangeUpper, double stepValue)
        {
            NngAutoStepPointCollections result = new NngAutoStepPointCollections();
            int decimals = ServiceManager.Controller.Decimals;
            switch (stepMode)
            {
                case IXVOTRA.Common.Enum.StepMode.Point:
                case IXVOTRA.Common.Enum.StepMode.Percent:
                case IXVOTRA.Common.Enum.StepMode.Value:
                    // All three computed modes share AutoStepOption.GetStepPoints. A point is
                    // enabled when its unrounded value lies within rangeLower..rangeUpper,
                    // inclusive at both ends.
                    var setpoints = AutoStepOption.GetStepPoints(stepMode, rangeLower, rangeUpper, stepValue);
                    foreach (var point in setpoints)
                    {
                        result.Points.Add(new NngAutoStepPoint()
                        {
                            PointValue = Math.Round(point, decimals),
                            IsEnable = (point >= rangeLower && point <= rangeUpper),
                        });
                    }
                    break;
                case IXVOTRA.Common.Enum.StepMode.Custom:
                    var autoStepConfig = UserConfigManager.GetAutoStepConfig();

                    // Custom points come from the saved config in kPa. If pUnitId does not resolve
                    // to a pressure unit, the collection stays empty. The gauge check uses the
                    // controller's ControlOption type, the same one SetAutoStepOption uses.
                    var pressureUnit = Units.GetUnitById(pUnitId) as PressureUnit;
                    var controllerType = ServiceManager.Controller.ControlOption.PressureType;
                    if (pressureUnit != null)
                    {
                        foreach (var customPoint in autoStepConfig.CustomPoints_kPa)
                        {
                            NngAutoStepPoint setpoint = new NngAutoStepPoint();
                            double value = customPoint;
                            // This reverses the 100 kPa subtracted when the points were saved in
                            // gauge mode. Example: a stored -50 becomes 50 kPa and is then
                            // converted to the requested unit.
                            if (controllerType == PressureType.Gauge)
                            {
                                value += 100;
                            }
                            setpoint.PointValue = Math.Round(PressureUnit.ConvertFromKPa(value, pressureUnit),decimals);
                            // Custom points are compared after rounding, unlike the computed
                            // modes, which compare before rounding.
                            setpoint.IsEnable = (setpoint.PointValue >= rangeLower && setpoint.PointValue <= rangeUpper);
                            result.Points.Add(setpoint);
                        }
                    }
                    break;
                default:  break;
            }
            return result;
        }

        /// <summary>
        /// Replaces the whole saved custom list with the request's points rather than merging them,
        /// so sending an empty list clears it. Each value is converted from the request's unit to
        /// kPa.
        /// </summary>
        private static IXVOTRA.NngComm.BusinessModel.NngBooleanModel SetCustomAutoStepPoints(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            NngSaveCustomAutoStepPoints para = msg.GetNngModel<NngSaveCustomAutoStepPoints>();

            var autoStepConfig = UserConfigManager.GetAutoStepConfig();
            PressureUnit unit = (PressureUnit)Units.GetUnitById(para.UnitId);
            PressureType type = para.PType;

            autoStepConfig.CustomPoints_kPa = new System.Collections.Generic.List<double>();
            foreach (var point in para.AutoStepPoints)
            {
                double value = Unit.Convert(point, unit, PressureUnit.kPa);
                // The gauge offset here follows the request's PType, not the controller's. A gauge
                // point of 50 kPa is stored as -50 and reads back as 50 only while the controller
                // is also in gauge mode.
                if(type == PressureType.Gauge)
                    value -= 100d;
                autoStepConfig.CustomPoints_kPa.Add(value);
            }

            IXVOTRA.ConfigCenter.UserConfigManager.SetAutoStepConfig(autoStepConfig);
            return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(true);
        }

        /// <summary>
        /// Registers the single error-calculation request handler.
        /// </summary>
        private static void InitHandler_APP_ErrorCalculation()
        {
            RepService.RegisterMessageHandler(MethodName.GetErrorCalculationPMCollections, GetErrorCalculationPMRange);
        }

        /// <summary>
        /// Lists the modules that are online on the active board, in a fixed order. Liquid boards
        /// report PMH, the first external module as ExtA, and the atmospheric reference as BPM. Gas
        /// boards add PML after PMH. Offline modules are left out, so the list can be empty.
        /// </summary>
        private static NngErrorCalculationPMCollections GetErrorCalculationPMRange(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            NngErrorCalculationPMCollections pms = new NngErrorCalculationPMCollections();
            if (IXVOTRA.BLL.NngService.ServiceManager.Controller.Board.IsLiquidControl)
            {
                if (LiquidControlBoard.Instance.IPMH.IsOnline)
                {
                    pms.PMs.Add(GetNngErrorCalculationPMByTelveriaPM(LiquidControlBoard.Instance.IPMH, IXVOTRA.Common.Enum.BoardPMType.PMH));
                }
                if (LiquidControlBoard.Instance.IsExternalModuleOnline)
                {
                    pms.PMs.Add(GetNngErrorCalculationPMByTelveriaPM(LiquidControlBoard.Instance.ExternalModules[0] as TelveriaPressureModule, IXVOTRA.Common.Enum.BoardPMType.ExtA));
                }
                if (LiquidControlBoard.Instance.ATMRefModule.IsOnline)
                {
                    pms.PMs.Add(GetNngErrorCalculationPMByTelveriaPM(LiquidControlBoard.Instance.ATMRefModule as TelveriaPressureModule, IXVOTRA.Common.Enum.BoardPMType.BPM));
                }
            }
            else
            {
                if (GasControlBoard.Instance.IPMH.IsOnline)
                {
                    pms.PMs.Add(GetNngErrorCalculationPMByTelveriaPM(GasControlBoard.Instance.IPMH, IXVOTRA.Common.Enum.BoardPMType.PMH));
                }
                if (GasControlBoard.Instance.IPML.IsOnline)
                {
                    pms.PMs.Add(GetNngErrorCalculationPMByTelveriaPM(GasControlBoard.Instance.IPML, IXVOTRA.Common.Enum.BoardPMType.PML));
                }
                if (GasControlBoard.Instance.IsExternalModuleOnline)
                {
                    pms.PMs.Add(GetNngErrorCalculationPMByTelveriaPM(GasControlBoard.Instance.ExternalModules[0] as TelveriaPressureModule, IXVOTRA.Common.Enum.BoardPMType.ExtA));
                }
                if (GasControlBoard.Instance.ATMRefModule.IsOnline)
                {
                    pms.PMs.Add(GetNngErrorCalculationPMByTelveriaPM(GasControlBoard.Instance.ATMRefModule as TelveriaPressureModule, IXVOTRA.Common.Enum.BoardPMType.BPM));
                }
            }

            return pms;
        }

        /// <summary>
        /// Copies one module's pressure type and each of its functional items into a range entry.
        /// The entries keep the item's own unit and decimals; none is converted to the controller
        /// unit.
        /// </summary>
        private static IXVOTRA.NngComm.BusinessModel.APP.NngErrorCalculationPM GetNngErrorCalculationPMByTelveriaPM(TelveriaPressureModule pm, IXVOTRA.Common.Enum.BoardPMType boardPMType)
        {
            NngErrorCalculationPM result = new NngErrorCalculationPM();
            result.BoardPMType = boardPMType;
            result.PType = pm.Channel.PType;

            foreach (var item in pm.Channel.PressureFunctionalItems)
            {
                NngErrorCalculationPMRange range = new NngErrorCalculationPMRange();

                range.LRV = item.LRV;
                range.URV = item.URV;
                range.UnitId = item.PUnit.Id;
                range.Span = item.Range.Span;
                range.RangeText = item.RangeText;
                range.Decimals = item.Decimals;

                // A numeric accuracy is available only for a single-value accuracy. Any other
                // accuracy kind gets NaN, so clients must check for NaN. The text form is filled
                // for every kind.
                if (item.Range.Accuracy is Obdalio.Business.TSingleAccuracy accuracy)
                {
                    range.AccuracyValue = (item.Range.Accuracy as Obdalio.Business.TSingleAccuracy).Value;
                }
                else
                {
                    range.AccuracyValue = Double.NaN;
                }
                range.AccuracyText = item.Range.Accuracy.ToString();

                result.Ranges.Add(range);
            }
            return result;
        }

        private static void InitHandler_APP_PressureSwitchTest()
        {
            RepService.RegisterMessageHandler(MethodName.SetPressureSwichTestParameters, SetPressureSwichTestParameters);
        }

        /// <summary>
        /// Turns the requested lower and upper pressures into the values sent to the board. The
        /// reverse height-and-tare correction uses the current liquid/gas mode, pressure type,
        /// selected item and the board's absolute atmosphere reading.
        /// </summary>
        private static IXVOTRA.NngComm.BusinessModel.NngBooleanModel SetPressureSwichTestParameters(Obdalio.Message.NNG.CommMsg.NngCommMsg msg)
        {
            NngPressureSwitchTestInfo para = msg.GetNngModel<NngPressureSwitchTestInfo>();
      
            var startKPa_aply =
                IXVOTRA.BLL.Controller.ControllerHelper.CalculateReverseCorrectedValue_kPa_ForHeightAndTare(
                    IXVOTRA.BLL.NngService.ServiceManager.Controller.Board.IsLiquidControl,
                    IXVOTRA.BLL.NngService.ServiceManager.Controller.PressureType,
                    IXVOTRA.BLL.NngService.ServiceManager.Controller.SelectedControllingFuncItem, para.pressureLower, IXVOTRA.BLL.NngService.ServiceManager.Controller.Board.GetAtmosphere_kPa_Abs());

            var endKPa_aply =
                IXVOTRA.BLL.Controller.ControllerHelper.CalculateReverseCorrectedValue_kPa_ForHeightAndTare(
                    IXVOTRA.BLL.NngService.ServiceManager.Controller.Board.IsLiquidControl,
                    IXVOTRA.BLL.NngService.ServiceManager.Controller.PressureType,
                    IXVOTRA.BLL.NngService.ServiceManager.Controller.SelectedControllingFuncItem, para.PressureUpper, IXVOTRA.BLL.NngService.ServiceManager.Controller.Board.GetAtmosphere_kPa_Abs());

            // The ramp speed is fixed at one tenth of the corrected span. Example: a start of 100
            // and an end of 600 give a speed of 50. The absolute value keeps the speed positive
            // when the upper value is below the lower.
            float speedKPa_aply = (float)(System.Math.Abs(endKPa_aply - startKPa_aply) / 10);

            bool ret ;
            // The same parameters go to the liquid or the gas command set, depending on the board,
            // and the board's result becomes the reply.
            if (IXVOTRA.BLL.NngService.ServiceManager.Controller.Board.IsLiquidControl)//液压
            {
                ret = LiquidControlBoard.Commands.SetSwichTestParameters(para.state, para.mode,  (float)startKPa_aply, (float)endKPa_aply, speedKPa_aply);
            }
            else//气压
            {
                ret = GasControlBoard.Commands.SetSwichTestParameters(para.state, para.mode, (float)startKPa_aply, (float)endKPa_aply, speedKPa_aply);
            }
            return new IXVOTRA.NngComm.BusinessModel.NngBooleanModel(ret);
        }

        /// <summary>
        /// Registers the pressure-unit conversion request under GetPressureUnitsConvert.
        /// </summary>
        private static void InitHandler_APP_PressureUnitConverter()
        {
            RepService.RegisterMessageHandler(MethodName.GetPressureUnitsConvert,GetPressureUnitsConvert);
        }
    }
}
