/*
 * Runs the remote calibration session for a pressure module: start, write points, abort or submit,
 * and multi-range point counts. CalStart saves the controller's pressure type, applies the
 * module's range, units and stability settings, and keeps the session in static ServiceManager
 * fields: CalibrationPM, CalibrationPFItem, CalibrationPMType and the two Stability objects.
 * WriteCalPoint then sends reference points to that module. CalAbort or CalSubmitWithDate ends the
 * session. Each one puts live data back in mode 0, restores the saved pressure type, reloads
 * control options and clears the shared fields. Every handler turns a missing module or a thrown
 * exception into a false or zero reply.
 */
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.NngService.ConfigHelper;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Net.NetworkInformation;
using Windows.Devices.Radios;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;
using Obdalio.Diagnosis;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Windows.Devices.Bluetooths;

namespace IXVOTRA.BLL.NngService
{
    internal partial class RepMgr
    {
        /// <summary>
        /// Prepares the controller and the chosen module for calibration and returns true once the
        /// module accepts the start command. For single-point calibration it returns true without
        /// sending one. Each early false return leaves the steps already done in place, such as
        /// live-data mode 1 or a changed range mode. Only CalAbort or CalSubmitWithDate restores
        /// them.
        /// </summary>
        private static NngBooleanModel CalStart(NngCommMsg msg)
        {
            try
            {
                NngCalModule cms = msg.GetNngModel<NngCalModule>();
                TelveriaPressureModule pm = ServiceManager.GetPressureModuleByModuleIndex(cms.ModuleIndex);
                // An unknown ModuleIndex resolves to null, and the method then changes nothing.
                if (pm != null)
                {
                    // Clears any earlier session first. The order matters: CalAbort sets
                    // LiveDataRunningMode to 0 and CalibrationBeforePType to Unknown. Both must be
                    // written after this call, or the new values would be lost.
                    CalAbort(msg);

                    //进入到校验状态就开始使其处于DataCollect模式，数据访问不签名
                    ServiceManager.Controller.Board.LiveDataRunningMode = 1;

                    //存储执行校准前的controller的PType;
                    ServiceManager.CalibrationBeforePType = ServiceManager.Controller.PressureType;

                    //液控
                    if (ServiceManager.Controller.Board.IsLiquidControl)
                    {
                        //液控一只压力模块
                        if (pm == LiquidControlBoard.Instance.IPMH || pm == LiquidControlBoard.Instance.ExternalModules[0])
                        {
                            // The liquid board has only IPMH and the first external module as
                            // candidates. The module's selected range is made the active index,
                            // and manual mode then holds it there. Any other module leaves range
                            // selection as it is.
                            if (!SetRangeSelectedIndex(pm.Channel.SelectedPressureFunctionalItem.LogicalId))
                            {
                                return new NngBooleanModel(false);
                            }

                            if (!SetRangeSelectionMode(RangeSelectionMode.Manual, true))
                            {
                                return new NngBooleanModel(false);
                            }
                        }
                    }
                    else//气控
                    {
                        // 外部压力模块默认为手动模块，选择了外部压力模块需设置为默认量程
                        if (pm == GasControlBoard.Instance.ExternalModules[0])
                        {
                            // On the gas board the external module only needs manual mode. No
                            // range index is selected for it.
                            if (!SetRangeSelectionMode(RangeSelectionMode.Manual, true))
                                return new NngBooleanModel(false);
                        }
                        else if (pm == GasControlBoard.Instance.IPMH || pm == GasControlBoard.Instance.IPML)
                        {
                            // The internal high and low modules first get their selected
                            // functional item's range index, then manual mode, as in the liquid
                            // branch.
                            if (!SetRangeSelectedIndex(pm.Channel.SelectedPressureFunctionalItem.LogicalId))
                            {
                                return new NngBooleanModel(false);
                            }

                            if (!SetRangeSelectionMode(RangeSelectionMode.Manual, true))
                            {
                                return new NngBooleanModel(false);
                            }
                        }
                    }

                    // The controller is switched to the pressure type of the module's selected
                    // range only when the two differ. It works on a cloned ControlOption so the
                    // live options stay unchanged if the set call fails. The type saved earlier is
                    // what CalAbort restores.
                    if (pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType != ServiceManager.Controller.PressureType)
                    {
                        var controlOption = ServiceManager.Controller.ControlOption.Clone();
                        controlOption.PressureType = pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType;
                        if (!ServiceManager.Controller.SetControlOption(controlOption))
                            return new NngBooleanModel(false);
                    }

                    // Tare, height correction and target limit are each disabled in the current
                    // setup and sent back one by one, so these settings are off while calibrating.
                    NngControlSetupInfo nngControlSetupInfo = GetNngControlSetupInfo();

                    nngControlSetupInfo.Tare.Enabled = false;
                    SetTare(nngControlSetupInfo.Tare);
                    nngControlSetupInfo.HeightCorrection.Enabled = false;
                    SetHeightCorrection(nngControlSetupInfo.HeightCorrection);
                    nngControlSetupInfo.TargetLimit.Enabled = false;
                    SetTargetLimit(nngControlSetupInfo.TargetLimit);

                    ServiceManager.CalibrationPM = pm;
                    // Builds a fresh functional item over the module's union range. Its variable
                    // and function managers are initialized before SetParameters is called. It
                    // takes the selected range's pressure type, the channel unit and 8 digits.
                    ServiceManager.CalibrationPFItem = new PressureFunctionalItem(Guid.NewGuid(), null, new TPressureRange(pm.Channel.UnionRange));
                    ServiceManager.CalibrationPFItem.InitializeProcessVariableManager();
                    ServiceManager.CalibrationPFItem.InitializeProcessFunctionManager();
                    ServiceManager.CalibrationPFItem.SetParameters(pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType, pm.Channel.PUnit, 8);

                    // The logical id is copied from the channel's currently selected functional
                    // item.
                    ServiceManager.CalibrationPFItem.LogicalId = pm.Channel.SelectedFunctionalItem.LogicalId;//确保此次校验时选择的快量程

                    // This cast relies on ModuleIndex values matching BoardPMType values.
                    ServiceManager.CalibrationPMType = (BoardPMType)cms.ModuleIndex;

                    ServiceManager.CalibrationControlStability = new Stability(PressureUnit.kPa);
                    ServiceManager.CalibrationControlStability.Enable = true;
                    // Stability arrives as a percent of span. For example, 0.01 % of a 1000 kPa
                    // span gives 0.0001 × 1000 = 0.1 kPa. A zero or tiny percent is raised to the
                    // 0.00005 kPa floor.
                    double spanValue = (cms.Stability * 0.01) * pm.Channel.UnionRange.Span_kPa;
                    if (spanValue < 0.00005) spanValue = 0.00005;
                    ServiceManager.CalibrationControlStability.SetConfig(StabilityType.Stable, spanValue, cms.StabilitySecond);

                    ServiceManager.CalibrationVentStability = new Stability(PressureUnit.kPa);
                    ServiceManager.CalibrationVentStability.Enable = true;
                    // The band is set to positive infinity, so only the 3-second duration can hold
                    // back the stable state.
                    ServiceManager.CalibrationVentStability.SetConfig(StabilityType.Stable, double.PositiveInfinity, 3); //泄放阶段需要满足稳定度且至少持续3s。

                    // Every online module on the active board is switched to the calibrated
                    // module's unit. Each keeps its own pressure type and digits.
                    var unit = pm.Channel.PUnit;
                    if (ServiceManager.Controller.Board.IsLiquidControl) // 液控标准表
                    {
                        if (LiquidControlBoard.Instance.IPMH.IsOnline)
                        {
                            SetPMPressureUnit(LiquidControlBoard.Instance.IPMH, unit);
                        }

                        if (LiquidControlBoard.Instance.IsExternalModuleOnline)
                        {
                            SetPMPressureUnit(LiquidControlBoard.Instance.ExternalModules[0], unit);
                        }
                    }
                    else
                    {
                        if (GasControlBoard.Instance.IPMH.IsOnline)
                        {
                            SetPMPressureUnit(GasControlBoard.Instance.IPMH, unit);
                        }

                        if (GasControlBoard.Instance.IPML.IsOnline)
                        {
                            SetPMPressureUnit(GasControlBoard.Instance.IPML, unit);
                        }

                        if (GasControlBoard.Instance.IsExternalModuleOnline)
                        {
                            SetPMPressureUnit(GasControlBoard.Instance.ExternalModules[0], unit);
                        }
                    }

                    bool ret = false;
                    if (cms.IsSinglePointCal)
                    {
                        ret = true; // 单点校验直接返回true
                    }
                    else
                    {
                        // The multi-range flag chooses which start command goes to the module.
                        // Both take the requested role.
                        ret = cms.IsMultiRange ? pm.PMCommands.CalStart_MultiRange(cms.Role) : pm.PMCommands.CalStart(cms.Role);
                    }

                    if (!ret)
                    {
                        return new NngBooleanModel(false);
                    }

                    return new NngBooleanModel(true);
                }
                else
                    return new NngBooleanModel(false);
            }
            catch (Exception)
            {
                // Any exception gives false. Changes made before the throw are not undone here.
                return new NngBooleanModel(false);
            }
        }

        /// <summary>
        /// Changes only the unit. It passes the channel's current pressure type and the digit count
        /// of the selected functional item back unchanged.
        /// </summary>
        private static void SetPMPressureUnit(TelveriaPressureModule pm, PressureUnit unit)
        {
            pm.Channel.SetParameters(pm.Channel.PType, unit, pm.Channel.SelectedPressureFunctionalItem.Digits);
        }

        /// <summary>
        /// Writes one calibration point for the module named in the message. How the point is
        /// written depends on whether the module takes calibration data directly.
        /// </summary>
        private static NngBooleanModel WriteCalPoint(NngCommMsg msg)
        {
            bool result = false;
            try
            {
                NngWritePoint wp = msg.GetNngModel<NngWritePoint>();
                TelveriaPressureModule pm = ServiceManager.GetPressureModuleByModuleIndex(wp.ModuleIndex);
                if (pm != null)
                {
                    // Both values are converted from the channel's display unit to kPa before they
                    // are sent. For example, 1 bar becomes 100 kPa.
                    float refValue = Obdalio.Core.Units.Convert(Convert.ToSingle(wp.RefValue), pm.Channel.PUnit, PressureUnit.kPa);
                    float calValue = Obdalio.Core.Units.Convert(Convert.ToSingle(wp.CalValue), pm.Channel.PUnit, PressureUnit.kPa);

                    if (pm.Feature.IsCalibrationDataWriteDirectSupport)
                    {
                        if (wp.IsMultiRange)
                        {
                            // For multi-range modules the point count is set before each write.
                            // The result of setting the count is not checked; only the write
                            // result is returned.
                            pm.PMCommands.SetCalPointsCount_MultiRange(wp.Role, wp.PointsCount);
                            result = pm.PMCommands.WriteCalData_MultiRange(wp.Role, wp.PointsCount, wp.PointIndex, refValue, calValue);
                        }
                        else
                        {
                            result = pm.PMCommands.WriteCalData(wp.Role, wp.PointsCount, wp.PointIndex, refValue, calValue);
                        }
                    }
                    else
                    {
                        // Modules without direct data writes go through the step command. It gets
                        // the reference value in kPa and the unit of the selected range.
                        result = pm.PMCommands.CalPointByStep(wp.Role, wp.PointsCount, wp.PointIndex, refValue, pm.Channel.SelectedPressureFunctionalItem.InnerRange.Unit);
                    }
                }
                else
                    result = false;
            }
            catch (Exception)
            {
                result = false;
            }

            return new NngBooleanModel(result);
        }

        /// <summary>
        /// Ends a session without saving. The reply reports the module's abort command, not whether
        /// the restore worked. CalStart also calls this to clear leftover state.
        /// </summary>
        private static NngBooleanModel CalAbort(NngCommMsg msg)
        {
            bool result = false;
            try
            {
                NngCalModule cms = msg.GetNngModel<NngCalModule>();
                TelveriaPressureModule pm = ServiceManager.GetPressureModuleByModuleIndex(cms.ModuleIndex);
                if (pm != null)
                {
                    result = cms.IsMultiRange ? pm.PMCommands.CalAbort_MultiRange(cms.Role) : pm.PMCommands.CalAbort(cms.Role);

                    //执行一次此命令之后说明此压力模块已经完成校验流程，开始恢复
                    ServiceManager.Controller.Board.LiveDataRunningMode = 0;

                    // The pressure type is restored only when one was saved and it differs from
                    // the current one. If that set fails, the method returns false before the
                    // reload and the clearing, so the session fields stay set.
                    if (ServiceManager.CalibrationBeforePType != PressureType.Unknown && ServiceManager.CalibrationBeforePType != ServiceManager.Controller.PressureType)
                    {
                        var controlOption = ServiceManager.Controller.ControlOption.Clone();
                        controlOption.PressureType = ServiceManager.CalibrationBeforePType;
                        if (!ServiceManager.Controller.SetControlOption(controlOption))
                            return new NngBooleanModel(false);
                    }

                    // Reloads the control options from configuration. This brings back whatever
                    // CalStart turned off on the controller.
                    ControllerConfigHelper.LoadControlOptionConfig();

                    // Clearing these fields marks that no calibration session is active.
                    ServiceManager.CalibrationPFItem = null;
                    ServiceManager.CalibrationBeforePType = PressureType.Unknown;
                    ServiceManager.CalibrationPMType = BoardPMType.Unknown;
                    ServiceManager.CalibrationControlStability = null;
                    ServiceManager.CalibrationVentStability = null;
                    ServiceManager.CalibrationPM = null;
                }
                else
                    result = false;
            }
            catch (Exception)
            {
                result = false;
            }
            return new NngBooleanModel(result);
        }

        /// <summary>
        /// Saves the calibration with the supplied date and then runs the same restore as CalAbort.
        /// Changes to one restore sequence should be mirrored in the other.
        /// </summary>
        private static NngBooleanModel CalSubmitWithDate(NngCommMsg msg)
        {
            bool result = false;

            try
            {
                NngCalSubmitWithDate submit = msg.GetNngModel<NngCalSubmitWithDate>();
                TelveriaPressureModule pm = ServiceManager.GetPressureModuleByModuleIndex(submit.ModuleIndex);
                if (pm != null)
                {
                    // The module's software version is passed along with the role and date. The
                    // multi-range flag chooses which submit command is used.
                    result = submit.IsMultiRange ? pm.PMCommands.CalSubmitWithDatet_MultiRange(pm.SWVersion, submit.Role, submit.Date) : pm.PMCommands.CalSubmitWithDate(pm.SWVersion, submit.Role, submit.Date);

                    // 执行一次此命令之后说明此压力模块已经完成校验流程，开始恢复
                    ServiceManager.Controller.Board.LiveDataRunningMode = 0;

                    if (ServiceManager.CalibrationBeforePType != PressureType.Unknown && ServiceManager.CalibrationBeforePType != ServiceManager.Controller.PressureType)
                    {
                        var controlOption = ServiceManager.Controller.ControlOption.Clone();
                        controlOption.PressureType = ServiceManager.CalibrationBeforePType;
                        if (!ServiceManager.Controller.SetControlOption(controlOption))
                            return new NngBooleanModel(false);
                    }

                    ControllerConfigHelper.LoadControlOptionConfig();

                    ServiceManager.CalibrationPFItem = null;
                    ServiceManager.CalibrationBeforePType = PressureType.Unknown;
                    ServiceManager.CalibrationPMType = BoardPMType.Unknown;
                    ServiceManager.CalibrationControlStability = null;
                    ServiceManager.CalibrationVentStability = null;
                    ServiceManager.CalibrationPM = null;
                }
                else
                    result = false;
            }
            catch (Exception)
            {
                result = false;
            }
            return new NngBooleanModel(result);
        }


        private static void UnSetPMRangeFilter(TelveriaPressureModule pm)
        {
        }

        private static void UnSetPMRangeStability(TelveriaPressureModule pm)
        {
        }

        private static void ResetSetPMRangeFilter(TelveriaPressureModule pm)
        {
        }

        private static void ResetSetPMRangeStability(TelveriaPressureModule pm)
        {
        }

        /// <summary>
        /// Returns false when the message has no model or the module index is unknown. The
        /// &amp;&amp; short-circuit skips the command when pm is null.
        /// </summary>
        private static NngBooleanModel WriteCalPointCount_MultiRange(NngCommMsg arg)
        {
            NngCalPointCount calPointCount = arg.GetNngModel<NngCalPointCount>();
            bool isOK = false;
            if (calPointCount != null)
            {
                var pm = ServiceManager.GetPressureModuleByModuleIndex(calPointCount.ModuleIndex);
                isOK = pm != null && pm.PMCommands.SetCalPointsCount_MultiRange(calPointCount.Role, calPointCount.CalPointCount);
            }
            return new NngBooleanModel(isOK);
        }

        /// <summary>
        /// Replies 0 when the model or the module is missing. Otherwise it replies with the count
        /// from the module's out parameter.
        /// </summary>
        private static NngIntgerModel ReadCalPointCount_MultiRange(NngCommMsg arg)
        {
            NngCalModule calPointCount = arg.GetNngModel<NngCalModule>();
            int count = 0;
            if (calPointCount != null)
            {
                var pm = ServiceManager.GetPressureModuleByModuleIndex(calPointCount.ModuleIndex);
                if (pm != null)
                    pm.PMCommands.GetCalPointsCount_MultiRange(calPointCount.Role, out count);
            }
            return new NngIntgerModel(count);
        }

    }
}
