/*
 * Runs periodic fault checks for a liquid pressure controller and records what they find.
 * Initialize registers two InnerLiquidDiagnosis jobs with DiagnosisMgr, built with intervals of
 * 1000 and 2000, and both wrap the same controller. Each job's delegate reads the board's live
 * data, its BoardLiveDiagnosis flags and its Exception block, and turns each abnormal state into
 * an XException with a numeric code, a message from DiagnosisDic, a log level and an exit level.
 * Some checks also act on the controller (SetMeasure, SetVent) or on XEnvironment.SystemStatus.
 * Both routines end by passing their list to AddOperationDiagnosisData, which packs codes and
 * parameters into one protobuf-serialized OperationData record. A static over-target latch carries
 * state from one short-interval run to the next.
 */
using System.Text;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.Common;
using IXVOTRA.Common.Dictionary;
using Obdalio.Core;
using Obdalio.Diagnosis;
using Obdalio.DotNetEx;
using IXVOTRA.Common.OperationDataModel;
using IXVOTRA.OperatingData;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.Common.Enum;
using Obdalio.Check;

namespace IXVOTRA.BLL.Controller.Liquid
{
    /// <summary>
    /// Holds the registration entry point and the recording step that both check routines share.
    /// </summary>
    public class LiquidDiagnosis
    {
        /// <summary>
        /// Both registered jobs get the same controller, so every check reads the same board. Only
        /// the delegate differs, and it picks which set of checks runs.
        /// </summary>
        public static void Initialize( LiquidController controller)
        {
            // The short-interval job covers target over-range, overpressure of Pctl, PML, PMH,
            // EXPA and EXPB, the EXPA and EXPB connection states, and whether the IPML and IPMH
            // devices are online.
            DiagnosisMgr.Register(new InnerLiquidDiagnosis(1000, controller, InnerLiquidDiagnosis.ExecuteWithShortInterval));
            // The long-interval job covers control stability, target reachability, accumulator
            // pressure, pump, valves, booster, ruler, voltages, storage, temperature and the
            // expander reference.
            DiagnosisMgr.Register(new InnerLiquidDiagnosis(2000, controller, InnerLiquidDiagnosis.ExecuteWithLongInterval));
        }

        /// <summary>
        /// 将诊断数据添加到本地
        /// </summary>
        /// <param name="exceptions"></param>
        public static void AddOperationDiagnosisData(List<XException> exceptions)
        {
            // A null list makes the null-conditional Count null, and null > 0 is false. So a null
            // list and an empty list both return without writing a record, and clean ticks add
            // nothing to the operation data.
            if (exceptions?.Count > 0)
            {
                // Each exception becomes "code&param1,param2;", or just "code;" when it has no
                // parameters, and the entries are appended in list order. For example, 213 with
                // parameters "12.5" and "0.125MPa" followed by 270 gives "213&12.5,0.125MPa;270;".
                StringBuilder sb = new StringBuilder();
                foreach (XException exception in exceptions)
                {
                    sb.Append(exception.ErrorCode);
                    // A null or empty Params collection falls through to the else branch, so only
                    // the code and the terminating semicolon are written.
                    if (exception?.Params?.Count > 0)
                    {
                        sb.Append("&");
                        sb.Append(string.Join(",", exception.Params));
                        sb.Append(";");
                    }
                    else
                        sb.Append(";");
                }

                // The whole batch for one run goes into a single OperationDiagnosis, not one
                // record per exception.
                var operationDiagnosis = new OperationDiagnosis();
                operationDiagnosis.Diagnosis = sb.ToString();

                var operationData = new OperationData();
                operationData.Type = OperationDataType.Diagnosis;
                // The timestamp comes from the local clock, with millisecond precision, and is
                // stored as a formatted string, not as a DateTime value.
                operationData.DateTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss.fff");
                // Data holds the protobuf bytes of the OperationDiagnosis, so anything that reads
                // this record must deserialize it as that type.
                operationData.Data = CommonMethod.ProtobufSerialize(operationDiagnosis);

                // The record goes to the shared OperationDataManager.Entity. Any further storage
                // happens there.
                OperationDataManager.Entity.AddOperationData(operationData);
            }
        }


        /// <summary>
        /// Pairs an interval and a controller with a check delegate. The check routines themselves
        /// are static and get the instance passed in, which is how they reach its Controller and
        /// Exception.
        /// </summary>
        public class InnerLiquidDiagnosis : IDiagnosisable
        {
            /// <summary>
            /// Set only by the constructor. Here it is 1000 for the short job or 2000 for the long
            /// one.
            /// </summary>
            public int IntervalMilliseconds { get; private set; }
            /// <summary>
            /// The controller whose board every check reads and on which SetMeasure and SetVent are
            /// called.
            /// </summary>
            public LiquidController Controller { get; private set; }
            /// <summary>
            /// Re-evaluated on every access through Controller.LiquidBoard.Livedata, so this class
            /// keeps no copy. Each check reads whatever the live data holds at that moment.
            /// </summary>
            public LiquidBoardLivedataException Exception => Controller.LiquidBoard.Livedata.Exception;


            /// <summary>
            /// Private and assigned only in the constructor, so the delegate can't be swapped after
            /// registration.
            /// </summary>
            private Func<InnerLiquidDiagnosis, List<XException>> ExecuteHandle { get; set; }

            /// <summary>
            /// A null executeHandle is accepted here. In that case Execute returns an empty list.
            /// </summary>
            public InnerLiquidDiagnosis(int intervalMilliseconds, LiquidController controller, Func<InnerLiquidDiagnosis, List<XException>> executeHandle)
            {
                IntervalMilliseconds = intervalMilliseconds;
                Controller = controller;
                ExecuteHandle = executeHandle;
            }

            /// <summary>
            /// Calls the delegate with this instance so that the static routine can read Controller
            /// and Exception. With no delegate it returns a fresh empty list, which means no faults
            /// for that run.
            /// </summary>
            public List<XException> Execute()
            {
                if (ExecuteHandle != null)
                    return ExecuteHandle.Invoke(this);
                else
                    return new List<XException>();
            }







            /// <summary>
            /// 存在过压未恢复
            /// </summary>
            private static bool s_IsOverTargetTriggered = false;

            /// <summary>
            /// 重置 存在过压未恢复
            /// </summary>
            public static void ResetOverTargetTriggeredFlag()
            {
                // The flag is static, so this clears it for every instance and controller. The
                // next short-interval run raises code 200 again only if the board still reports
                // IsTargetOverPressure.
                s_IsOverTargetTriggered = false;
            }
            /// <summary>
            /// 设置 存在过压未恢复
            /// </summary>
            public static void SetOverTargetTriggeredFlag()
            {
                // Forces code 200 on the next short-interval run even if the board flag is clear.
                // It stays set until a run finds the controller venting.
                s_IsOverTargetTriggered = true;
            }

            /// <summary>
            /// When true, this forces code 202 on every long-interval run, whatever the board's
            /// reachability flag says.
            /// </summary>
            private static bool s_Test = false;

            /// <summary>
            /// Runs its checks in a fixed order into one list, so the list order matches the check
            /// order and several codes can appear in one run. Some checks change controller state
            /// as they go, and the list is recorded before it is returned.
            /// </summary>
            public static List<XException> ExecuteWithShortInterval(InnerLiquidDiagnosis innerDiagnosis)
            {
                List<XException> exceptions = new List<XException>();

                // A short alias. The same controller is also reached through
                // innerDiagnosis.Controller further down.
                LiquidController liquidController = innerDiagnosis.Controller;


                //判断目标压力超量程
                if (s_IsOverTargetTriggered || innerDiagnosis.Controller.LiquidBoard.BoardLiveDiagnosis.IsTargetOverPressure)
                {
                    // This latches the over-target condition. Trace: run 1 has the board flag set
                    // and the controller not venting, so the latch is set and 200 is reported. Run
                    // 2 has the flag clear, but the latch keeps 200 reported. Run 3 finds the
                    // controller venting, so the latch clears, yet 200 is still reported on this
                    // run. Run 4 reports nothing.
                    if (innerDiagnosis.Controller.IsVenting)
                        s_IsOverTargetTriggered = false;
                    else
                        s_IsOverTargetTriggered = true;
                    // Parameters: the requested target pressure, then the device over-range
                    // pressure, both with the controller's unit name appended.
                    var exception = new XException(200, DiagnosisDic.LiquidDiagnosisDic[200], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedExitButCanBeCancelled);
                    // TargetPressure is formatted as it is, with no unit conversion. The
                    // over-range value on the next line is converted from kPa into the
                    // controller's unit first.
                    string needSetText3 = XConvert.ToString(liquidController.TargetPressure, liquidController.Decimals, true);
                    double kPa = PressureUnit.ConvertFromKPa(innerDiagnosis.Controller.LiquidBoard.BoardLiveDiagnosis.TargetOverPressure_kPa, liquidController.PressureUnit);
                    string realText_DeviceMax = XConvert.ToString(kPa, liquidController.Decimals, true);

                    exception.AddParam(needSetText3 + liquidController.PressureUnitName);
                    exception.AddParam(realText_DeviceMax + liquidController.PressureUnitName);
                    exceptions.Add(exception);

                    // Leaves control mode on every run where this condition holds. SetMeasure is
                    // only called while the controller is controlling.
                    if (innerDiagnosis.Controller.IsControlling)
                        innerDiagnosis.Controller.SetMeasure();
                }

                //充压状态下过压
                if (innerDiagnosis.Exception.PctlState == IXVOTRA.BLL.Controller.Liquid.Board.CommonAbnormalState.Overpressure)
                {
                    // Code 213 is always recorded (MustRecord) and can be cancelled.
                    var exception = new XException(213, DiagnosisDic.LiquidDiagnosisDic[213], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);

                    // The first parameter is the raw SuperchargeFrontPressure with default number
                    // formatting and no unit. The second is the same value converted from kPa,
                    // formatted with the controller's decimals, and given a unit name.
                    exception.AddParam($"{innerDiagnosis.Controller.LiquidBoard.Livedata.SuperchargeFrontPressure}");
                    string needSetText3 = XConvert.ToString(PressureUnit.ConvertFromKPa(liquidController.LiquidBoard.Livedata.SuperchargeFrontPressure, liquidController.PressureUnit), liquidController.Decimals, true);
                    exception.AddParam(needSetText3 + liquidController.PressureUnitName);
                    exceptions.Add(exception);
                }

                //模块PML过压
                if (innerDiagnosis.Exception.PMLState == IXVOTRA.BLL.Controller.Liquid.Board.CommonAbnormalState.Overpressure)
                {
                    // Code 214 uses NeedExitAndCannotBeCancelled, the stricter exit level. The PMH
                    // overpressure below (215) is cancellable and only an information log.
                    var exception = new XException(214, DiagnosisDic.LiquidDiagnosisDic[214], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);

                    // Parameters: the controller's current PressureText, then the PML control
                    // pressure converted from kPa, each with the unit name.
                    exception.AddParam($"{liquidController.PressureText}" + liquidController.PressureUnitName);
                    string pmlPress = XConvert.ToString(PressureUnit.ConvertFromKPa(liquidController.LiquidBoard.Livedata.CtrlInformationData.ControlPMLPressure, liquidController.PressureUnit), liquidController.Decimals, true);
                    exception.AddParam(pmlPress + liquidController.PressureUnitName);
                    exceptions.Add(exception);
                }

                //模块PMH过压
                if (innerDiagnosis.Exception.PMHState == IXVOTRA.BLL.Controller.Liquid.Board.CommonAbnormalState.Overpressure)
                {
                    // Same layout as 214, but the second parameter is the PMH control pressure.
                    var exception = new XException(215, DiagnosisDic.LiquidDiagnosisDic[215], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedExitButCanBeCancelled);

                    exception.AddParam($"{liquidController.PressureText}" + liquidController.PressureUnitName);
                    string pmhPress = XConvert.ToString(PressureUnit.ConvertFromKPa(liquidController.LiquidBoard.Livedata.CtrlInformationData.ControlPMHPressure, liquidController.PressureUnit), liquidController.Decimals, true);
                    exception.AddParam(pmhPress + liquidController.PressureUnitName);
                    exceptions.Add(exception);
                }

                //在线状况：过压
                if (innerDiagnosis.Exception.EXPAState == IXVOTRA.BLL.Controller.Liquid.Board.CommonAbnormalState.Overpressure)
                {
                     // EXPAState is compared with Overpressure here and with NotConnected below,
                     // so at most one of 216 and 217 fires per run.
                     var exception = new XException(216, DiagnosisDic.LiquidDiagnosisDic[216], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedExitButCanBeCancelled);
                    exception.AddParam($"{ liquidController.PressureText}" + liquidController.PressureUnitName);
                    // The external reading is added only when a module is online. So code 216
                    // carries one parameter or two, giving "216&a;" or "216&a,b;" in the recorded
                    // string.
                    if (liquidController.LiquidBoard.IsExternalModuleOnline)
                    {
                        // Only the first external module is used, even if ExternalModules holds
                        // more.
                        var module = liquidController.LiquidBoard.ExternalModules[0];
                        string bpc = module.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.ValueText;
                        // The unit label gets ".a" when the channel measures absolute pressure but
                        // its unit is a gauge-type unit. For example, a unit named "kPa" becomes
                        // "kPa.a"; otherwise the plain unit name is used.
                        string unitStr = module.Channel.PType == Obdalio.Core.PressureType.Absolute && module.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{(module.Channel.PUnit as Unit).Name}.a" : (module.Channel.PUnit as Unit).Name;
                        exception.AddParam(bpc + unitStr);
                    }
                    exceptions.Add(exception);
                }
                //在线情况：断线
                if (innerDiagnosis.Exception.EXPAState == IXVOTRA.BLL.Controller.Liquid.Board.CommonAbnormalState.NotConnected)
                {
                    // Parameters: the IPMH channel reading with the same ".a" unit rule, then the
                    // external module reading when one is online.
                    var exception = new XException(217, DiagnosisDic.LiquidDiagnosisDic[217], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedExitButCanBeCancelled);

                    var pmh = liquidController.LiquidBoard.IPMH;
                    var pv = pmh.Channel.VarMgr.Ref.PV.ValueText;
                    string pmhUnitStr = pmh.Channel.PType == Obdalio.Core.PressureType.Absolute && pmh.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{(pmh.Channel.PUnit as Unit).Name}.a" : (pmh.Channel.PUnit as Unit).Name;
                    exception.AddParam(pv + pmhUnitStr);

                    if (liquidController.LiquidBoard.IsExternalModuleOnline)
                    {
                        var module = liquidController.LiquidBoard.ExternalModules[0];
                        string bpc = module.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.ValueText;
                        string unitStr = module.Channel.PType == Obdalio.Core.PressureType.Absolute && module.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{(module.Channel.PUnit as Unit).Name}.a" : (module.Channel.PUnit as Unit).Name;
                        exception.AddParam(bpc + unitStr);
                    }
                    // On every run where EXPA stays NotConnected, the global system status is set
                    // to Normal and the controller is told to vent, in that order, before the
                    // exception is added.
                    IXVOTRA.Common.XEnvironment.SystemStatus = Common.Enum.SystemStatus.Normal;
                    innerDiagnosis.Controller.SetVent();
                    exceptions.Add(exception);
                }

                //正出口口过压
                if (innerDiagnosis.Exception.EXPBState == IXVOTRA.BLL.Controller.Liquid.Board.CommonAbnormalState.Overpressure)
                {
                    // Code 218 is only a warning (NeedWarning) and does not touch the controller.
                    // Its one parameter is ExtBPressure converted from kPa.
                    var exception = new XException(218, DiagnosisDic.LiquidDiagnosisDic[218], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedWarning);
                    string exta = XConvert.ToString(PressureUnit.ConvertFromKPa(liquidController.LiquidBoard.Livedata.ExtBPressure, liquidController.PressureUnit), liquidController.Decimals, true);
                    exception.AddParam(exta + liquidController.PressureUnitName);
                    exceptions.Add(exception);
                }
                //正出口断线
                if (innerDiagnosis.Exception.EXPBState == IXVOTRA.BLL.Controller.Liquid.Board.CommonAbnormalState.NotConnected)
                {
                    // Code 219 has no parameters. The controller is vented every run while EXPB
                    // reports NotConnected.
                    var exception = new XException(219, DiagnosisDic.LiquidDiagnosisDic[219], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);
                    innerDiagnosis.Controller.SetVent();
                    exceptions.Add(exception);
                }



                #region 器件在线状态

                //增压腔压力器件不在线
                if (!innerDiagnosis.Controller.LiquidBoard.Livedata.IPMLOnline)
                {
                    // Codes 270 and 271 come straight from the online flags, carry no parameters,
                    // and cause no controller action.
                    var exception = new XException(270, DiagnosisDic.LiquidDiagnosisDic[270], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedExitButCanBeCancelled);

                    exceptions.Add(exception);
                }
                //反压腔压力器件不在线
                if (!innerDiagnosis.Controller.LiquidBoard.Livedata.IPMHOnline)
                {
                    var exception = new XException(271, DiagnosisDic.LiquidDiagnosisDic[271], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedExitButCanBeCancelled);
                    exceptions.Add(exception);
                }


                #endregion



                // Recording happens before returning, and the caller gets back the same list that
                // was recorded.
                AddOperationDiagnosisData(exceptions);
                return exceptions;
            }



            /// <summary>
            /// Same pattern as the short routine: checks run in a fixed order into one list, some
            /// call SetMeasure, and the list is recorded and then returned.
            /// </summary>
            public static List<XException> ExecuteWithLongInterval(InnerLiquidDiagnosis innerDiagnosis)
            {
                List<XException> exceptions = new List<XException>();

                LiquidController ctrl = innerDiagnosis.Controller;


                #region 强制采样诊断
                // Code 201 is only a warning and does not leave control mode, unlike 202 to 204.
                if (innerDiagnosis.Controller.LiquidBoard.BoardLiveDiagnosis.IsControlUnstable)
                {

                    var exception = new XException(201, DiagnosisDic.LiquidDiagnosisDic[201], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedWarning);
                    string needSetText3 = XConvert.ToString(PressureUnit.ConvertFromKPa(ctrl.LiquidBoard.Livedata.Target, ctrl.PressureUnit), ctrl.Decimals, true);
                    string realText_DeviceMax = XConvert.ToString(PressureUnit.ConvertFromKPa(ctrl.LiquidBoard.Livedata.Pressure, ctrl.PressureUnit), ctrl.Decimals, true);
                    exception.AddParam(needSetText3 + ctrl.PressureUnitName);
                    // The SpecialFlag test below compares the raw Target value with 100, not the
                    // converted text, so the display unit does not change it. For example, a
                    // Target of 80 shown in MPa still sets the flag.
                    exception.AddParam(realText_DeviceMax + ctrl.PressureUnitName);

                    //小于100kPa的时候强制拉低
                    if (ctrl.LiquidBoard.Livedata.Target < 100)
                        exception.SpecialFlag = true;

                    exceptions.Add(exception);
                }

                //如果压升时泵拉载但目标不可达
                if (s_Test || innerDiagnosis.Controller.LiquidBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureRiseWithPinNoEnough)
                {
                    // Parameters: target, current pressure and PumpSourcePressure, each converted
                    // from kPa and given the controller's unit name.
                    var exception = new XException(202, DiagnosisDic.LiquidDiagnosisDic[202], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedExitButCanBeCancelled);
                    string needSetText3 = XConvert.ToString(PressureUnit.ConvertFromKPa(ctrl.LiquidBoard.Livedata.Target, ctrl.PressureUnit), ctrl.Decimals, true);
                    string realText_DeviceMax = XConvert.ToString(PressureUnit.ConvertFromKPa(ctrl.LiquidBoard.Livedata.Pressure, ctrl.PressureUnit), ctrl.Decimals, true);
                    string realText_Pin = XConvert.ToString(PressureUnit.ConvertFromKPa(ctrl.LiquidBoard.Livedata.PumpSourcePressure, ctrl.PressureUnit), ctrl.Decimals, true);
                    exception.AddParam(needSetText3 + ctrl.PressureUnitName);
                    exception.AddParam(realText_DeviceMax + ctrl.PressureUnitName);
                    exception.AddParam(realText_Pin + ctrl.PressureUnitName);
                    exceptions.Add(exception);

                    // 202, 203 and 204 rest on separate flags. More than one can fire in a run,
                    // each calling SetMeasure while the controller is still controlling.
                    if (innerDiagnosis.Controller.IsControlling)
                        innerDiagnosis.Controller.SetMeasure();
                }

                //如果压升时泵载连续满足，说明目标不可达
                if (innerDiagnosis.Controller.LiquidBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureRiseWithPinEnough)
                {
                    // Same parameters and action as 202, but driven by the flag that covers the
                    // case where pump supply is enough.
                    var exception = new XException(203, DiagnosisDic.LiquidDiagnosisDic[203], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedExitButCanBeCancelled);
                    string needSetText3 = XConvert.ToString(PressureUnit.ConvertFromKPa(ctrl.LiquidBoard.Livedata.Target, ctrl.PressureUnit), ctrl.Decimals, true);
                    string realText_DeviceMax = XConvert.ToString(PressureUnit.ConvertFromKPa(ctrl.LiquidBoard.Livedata.Pressure, ctrl.PressureUnit), ctrl.Decimals, true);
                    string realText_Pin = XConvert.ToString(PressureUnit.ConvertFromKPa(ctrl.LiquidBoard.Livedata.PumpSourcePressure, ctrl.PressureUnit), ctrl.Decimals, true);
                    exception.AddParam(needSetText3 + ctrl.PressureUnitName);
                    exception.AddParam(realText_DeviceMax + ctrl.PressureUnitName);
                    exception.AddParam(realText_Pin + ctrl.PressureUnitName);
                    exceptions.Add(exception);

                    if (innerDiagnosis.Controller.IsControlling)
                        innerDiagnosis.Controller.SetMeasure();
                }


                //下降时目标不可达
                if (innerDiagnosis.Controller.LiquidBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureDrop)
                {
                    // Only two parameters, target and current pressure. No pump value is included
                    // for the pressure-drop case.
                    var exception = new XException(204, DiagnosisDic.LiquidDiagnosisDic[204], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedExitButCanBeCancelled);
                    string needSetText3 = XConvert.ToString(PressureUnit.ConvertFromKPa(ctrl.LiquidBoard.Livedata.Target, ctrl.PressureUnit), ctrl.Decimals, true);
                    string realText_DeviceMax = XConvert.ToString(PressureUnit.ConvertFromKPa(ctrl.LiquidBoard.Livedata.Pressure, ctrl.PressureUnit), ctrl.Decimals, true);
                    exception.AddParam(needSetText3 + ctrl.PressureUnitName);
                    exception.AddParam(realText_DeviceMax + ctrl.PressureUnitName);
                    exceptions.Add(exception);

                    if (innerDiagnosis.Controller.IsControlling)
                        innerDiagnosis.Controller.SetMeasure();
                }
                #endregion



                #region 调压相关
                //蓄能器压力是否正常，true表示蓄能器压力不正常
                if (innerDiagnosis.Controller.LiquidBoard.Accumulator_Working_PressureIsTooLow && ((!innerDiagnosis.Controller.LiquidBoard.BoardLiveDiagnosis.IsControlUnstable && !innerDiagnosis.Controller.LiquidBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureRiseWithPinNoEnough && !innerDiagnosis.Controller.LiquidBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureRiseWithPinEnough) || innerDiagnosis.Controller.LiquidBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureDrop))
                {
                    // Fires when the accumulator is too low and either none of the 201, 202 and
                    // 203 board flags is set, or the drop flag (204) is set. For example, a low
                    // accumulator during unstable control with no drop flag is not reported, but
                    // the same case with the drop flag set is. s_Test plays no part here.
                    var exception = new XException(209, DiagnosisDic.LiquidDiagnosisDic[209], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedExitButCanBeCancelled);
                    // This is always shown in MPa with 3 decimals and the fixed label " MPa",
                    // whatever unit the controller displays.
                    string needSetText3 = XConvert.ToString(PressureUnit.ConvertFromKPa(innerDiagnosis.Controller.LiquidBoard.AccumulatorPressure_kPa, PressureUnit.MPa), 3, true);
                    exception.AddParam(needSetText3 + " MPa");
                    exceptions.Add(exception);
                }



                //泵载通信异常
                if (innerDiagnosis.Exception.PinState == IXVOTRA.BLL.Controller.Liquid.Board.CommonAbnormalState.CommunicationAbnormal)
                {
                    // PinState is tested against two values, so 210 and 211 never appear together.
                    var exception = new XException(210, DiagnosisDic.LiquidDiagnosisDic[210], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);
                    exceptions.Add(exception);
                }
                //泵载过压
                if (innerDiagnosis.Exception.PinState == IXVOTRA.BLL.Controller.Liquid.Board.CommonAbnormalState.Overpressure)
                {
                    // Pump overpressure uses the non-cancellable exit level. Its one parameter is
                    // PumpSourcePressure in the controller's unit.
                    var exception = new XException(211, DiagnosisDic.LiquidDiagnosisDic[211], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    string needSetText3 = XConvert.ToString(PressureUnit.ConvertFromKPa(ctrl.LiquidBoard.Livedata.PumpSourcePressure, ctrl.PressureUnit), ctrl.Decimals, true);
                    exception.AddParam(needSetText3 + ctrl.PressureUnitName);
                    exceptions.Add(exception);
                }


                //PCTL通信异常
                if (innerDiagnosis.Exception.PctlState == IXVOTRA.BLL.Controller.Liquid.Board.CommonAbnormalState.CommunicationAbnormal)
                {
                    // Code 212 has no parameters. Pctl overpressure is handled in the
                    // short-interval routine.
                    var exception = new XException(212, DiagnosisDic.LiquidDiagnosisDic[212], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);
                    exceptions.Add(exception);
                }

                //泵载转速异常
                if (innerDiagnosis.Exception.PumpSpeedAbnormal)
                {
                     // Code 220 comes from a boolean flag and has no parameters.
                     var exception = new XException(220, DiagnosisDic.LiquidDiagnosisDic[220], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);
                    exceptions.Add(exception);
                }
                //隔离阀状态 开阀超时
                if (innerDiagnosis.Exception.IsolationValveState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.OpenTimeout)
                {
                     // IsolationValveState is a single value, so at most one of 221 to 224 fires
                     // per run.
                     var exception = new XException(221, DiagnosisDic.LiquidDiagnosisDic[221], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);
                   exceptions.Add(exception);
                }
                //隔离阀状态 开阀无电流
                if (innerDiagnosis.Exception.IsolationValveState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.OpenNoCurrent)
                {
                     var exception = new XException(222, DiagnosisDic.LiquidDiagnosisDic[222], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);
                   exceptions.Add(exception);
                }
                //隔离阀状态 关阀超时
                if (innerDiagnosis.Exception.IsolationValveState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.CloseTimeout)
                {
                      var exception = new XException(223, DiagnosisDic.LiquidDiagnosisDic[223], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);
                   exceptions.Add(exception);
                }
                //隔离阀状态 关阀无电流
                if (innerDiagnosis.Exception.IsolationValveState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.CloseNoCurrent)
                {
                      var exception = new XException(224, DiagnosisDic.LiquidDiagnosisDic[224], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);
                  exceptions.Add(exception);
                }


                //增压机状态 增压机转速异常
                if (innerDiagnosis.Exception.BoosterState == IXVOTRA.BLL.Controller.Liquid.Board.BoosterAbnormalState.SpeedAbnormal)
                {
                      // Code 225 reacts only to SpeedAbnormal. Other BoosterState values raise
                      // nothing here.
                      var exception = new XException(225, DiagnosisDic.LiquidDiagnosisDic[225], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);
                  exceptions.Add(exception);
                }



                #region 找零尺

                //找零尺异常——通信异常
                if (innerDiagnosis.Exception.RulerState == IXVOTRA.BLL.Controller.Liquid.Board.RulerAbnormalState.CommunicationAbnormal)
                {
                      // The ruler codes 226 to 228 are all inform-only, and because RulerState is
                      // one value, at most one fires.
                      var exception = new XException(226, DiagnosisDic.LiquidDiagnosisDic[226], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                  exceptions.Add(exception);
                }
                //找零尺异常——超出最大位置
                if (innerDiagnosis.Exception.RulerState == IXVOTRA.BLL.Controller.Liquid.Board.RulerAbnormalState.ReachMaxPosition)
                {
                     var exception = new XException(227, DiagnosisDic.LiquidDiagnosisDic[227], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                   // Math.Round with no mode argument rounds midpoints to the nearest even digit.
                   // The position is reported in millimetres with three decimals.
                   exception.AddParam($"{Math.Round(ctrl.LiquidBoard.Livedata.PistonPosition, 3)} mm");
                   exceptions.Add(exception);
                }
                //找零尺异常——位置状态异常
                if (innerDiagnosis.Exception.RulerState == IXVOTRA.BLL.Controller.Liquid.Board.RulerAbnormalState.PositionAbnormal)
                {
                     var exception = new XException(228, DiagnosisDic.LiquidDiagnosisDic[228], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                  exceptions.Add(exception);
                }
                #endregion



                #region 电压异常
                //系统输入电压异常
                if (innerDiagnosis.Exception.Voltage_SystemInputAbnormal)
                {
                     // The voltage values are formatted with one decimal and no unit text
                     // appended.
                     var exception = new XException(240, DiagnosisDic.LiquidDiagnosisDic[240], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                    exception.AddParam(XConvert.ToString(ctrl.LiquidBoard.Livedata.VoltageData.PowerVoltage, 1, true));
                   exceptions.Add(exception);
                }
                //24V电压异常
                if (innerDiagnosis.Exception.Voltage_24Abnormal)
                {
                     var exception = new XException(241, DiagnosisDic.LiquidDiagnosisDic[241], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                    exception.AddParam(XConvert.ToString(ctrl.LiquidBoard.Livedata.VoltageData.P24V, 1, true));
                   exceptions.Add(exception);
                }
                //12V电压异常
                if (innerDiagnosis.Exception.Voltage_12Abnormal)
                {
                     var exception = new XException(242, DiagnosisDic.LiquidDiagnosisDic[242], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                    exception.AddParam(XConvert.ToString(ctrl.LiquidBoard.Livedata.VoltageData.P12V, 1, true));
                   exceptions.Add(exception);
                }
                //7.5V电压异常
                if (innerDiagnosis.Exception.Voltage_7Abnormal)
                {
                      var exception = new XException(243, DiagnosisDic.LiquidDiagnosisDic[243], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                    exception.AddParam(XConvert.ToString(ctrl.LiquidBoard.Livedata.VoltageData.P7V, 1, true));
                  exceptions.Add(exception);
                }
                //5V电压异常
                if (innerDiagnosis.Exception.Voltage_5Abnormal)
                {
                    var exception = new XException(244, DiagnosisDic.LiquidDiagnosisDic[244], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                    exception.AddParam(XConvert.ToString(ctrl.LiquidBoard.Livedata.VoltageData.P5V, 1, true));
                    exceptions.Add(exception);
                }
                //内部压力模块5V电压异常
                if (innerDiagnosis.Exception.InternalModuleVoltage_5Abnormal)
                {
                     // The module and ruler voltage codes 245 to 247 carry no parameters.
                     var exception = new XException(245, DiagnosisDic.LiquidDiagnosisDic[245], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                   exceptions.Add(exception);
                }
                //外部压力模块7.5V电压异常
                if (innerDiagnosis.Exception.ExternalModuleVoltage_7Abnormal)
                {
                      var exception = new XException(246, DiagnosisDic.LiquidDiagnosisDic[246], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                   exceptions.Add(exception);
                }
                //找零尺5V电压异常
                if (innerDiagnosis.Exception.VoltageRuler_5Abnormal)
                {
                    var exception = new XException(247, DiagnosisDic.LiquidDiagnosisDic[247], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                   exceptions.Add(exception);
                }
                #endregion


                #region 阀门状态
                //VinL（开路）
                if (innerDiagnosis.Exception.VinLState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.OpenCircuit)
                {
                    // Each valve state field is compared with OpenCircuit and ShortCircuit, so
                    // each valve contributes at most one code. Codes 248 to 255 are all warnings.
                    var exception = new XException(248, DiagnosisDic.LiquidDiagnosisDic[248], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedWarning);
                    exceptions.Add(exception);
                }
                //VinL（短路）
                if (innerDiagnosis.Exception.VinLState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.ShortCircuit)
                {
                    var exception = new XException(249, DiagnosisDic.LiquidDiagnosisDic[249], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedWarning);
                    exceptions.Add(exception);
                }
                //VoutL（开路）
                if (innerDiagnosis.Exception.VoutLState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.OpenCircuit)
                {
                    var exception = new XException(250, DiagnosisDic.LiquidDiagnosisDic[250], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedWarning);
                    exceptions.Add(exception);
                }
                //VoutL（短路）
                if (innerDiagnosis.Exception.VoutLState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.ShortCircuit)
                {
                    var exception = new XException(251, DiagnosisDic.LiquidDiagnosisDic[251], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedWarning);
                    exceptions.Add(exception);
                }
                //VinH（开路）
                if (innerDiagnosis.Exception.VinHState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.OpenCircuit)
                {
                    var exception = new XException(252, DiagnosisDic.LiquidDiagnosisDic[252], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedWarning);
                    exceptions.Add(exception);
                }
                //VinH（短路）
                if (innerDiagnosis.Exception.VinHState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.ShortCircuit)
                {
                    var exception = new XException(253, DiagnosisDic.LiquidDiagnosisDic[253], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedWarning);
                    exceptions.Add(exception);
                }
                //VoutH（开路）
                if (innerDiagnosis.Exception.VoutHState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.OpenCircuit)
                {
                    var exception = new XException(254, DiagnosisDic.LiquidDiagnosisDic[254], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedWarning);
                    exceptions.Add(exception);
                }
                //VoutH（短路）
                if (innerDiagnosis.Exception.VoutHState == IXVOTRA.BLL.Controller.Liquid.Board.ValveAbnormalState.ShortCircuit)
                {
                    var exception = new XException(255, DiagnosisDic.LiquidDiagnosisDic[255], ExceptionLogLevel.MustRecord, ExceptionLevel.NeedWarning);
                    exceptions.Add(exception);
                }



                //截止阀
                if (innerDiagnosis.Exception.GlobeValveState)
                {
                     // Code 256 comes from a boolean and is inform-only.
                     var exception = new XException(256, DiagnosisDic.LiquidDiagnosisDic[256], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                    exceptions.Add(exception);
                }
                #endregion






                #region 存储芯片异常检测
                //泵载电流存储芯片异常
                if (innerDiagnosis.Exception.PinCurrentState)
                {
                     // The storage codes 257 to 259 come from independent booleans, so all three
                     // can fire together.
                     var exception = new XException(257, DiagnosisDic.LiquidDiagnosisDic[257], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                   exceptions.Add(exception);
                }
                //储层读异常
                if (innerDiagnosis.Exception.ReadStorageState)
                {
                     var exception = new XException(258, DiagnosisDic.LiquidDiagnosisDic[258], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                exceptions.Add(exception);
                }
                //储层写异常
                if (innerDiagnosis.Exception.WriteStorageState)
                {
                    var exception = new XException(259, DiagnosisDic.LiquidDiagnosisDic[259], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                exceptions.Add(exception);
                }
                #endregion


                //温度采样异常
                if (innerDiagnosis.Exception.TemperatureAcquisitionState)
                {
                      // Code 262 has no parameters.
                      var exception = new XException(262, DiagnosisDic.LiquidDiagnosisDic[262], ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                   exceptions.Add(exception);
                }




                #region 扩展接口

                //液压装置的基准面与扩展模块的0面发生了变化
                if (ctrl.LiquidBoard.Livedata.ExpanderPistonPositionIsOffline && ExtendInterfaceService.Instance?.DRV1?.RunningMode?.Mode == ExtendInterfaceRunningMode.LoadVolumeExpander)
                {
                        // Requires both the offline flag and the LoadVolumeExpander running mode.
                        // If ExtendInterfaceService.Instance, DRV1 or RunningMode is null, the
                        // comparison is false and nothing is reported.
                        var exception = new XException(229, DiagnosisDic.LiquidDiagnosisDic[229], ExceptionLogLevel.InformationLog, ExceptionLevel.NeedExitButCanBeCancelled);
                    exceptions.Add(exception);
                    // Unlike the other SetMeasure calls, this one does not check IsControlling. It
                    // depends only on a nonzero ExpanderStep.
                    if (ctrl.LiquidBoard.Livedata.ExpanderStep != 0)
                    {
                        ctrl.SetMeasure();
                    }


                }

                #endregion

                #endregion



                // Recorded with the same packing as the short routine, so the two routines'
                // records differ only in which codes they contain.
                AddOperationDiagnosisData(exceptions);
                return exceptions;
            }
        }



    }
}
