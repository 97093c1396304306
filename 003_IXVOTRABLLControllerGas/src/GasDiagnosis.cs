/*
 * Builds fault reports for a gas pressure controller and records them as operation data.
 * Initialize registers two InnerGasDiagnosis instances with DiagnosisMgr, one carrying a 1000 ms
 * interval and the short check set, the other 5000 ms and the long check set. Each check method
 * reads flags and readings from the controller's GasBoard and turns each active condition into an
 * XException. It takes the exception's code and text from GasDiagnosicException.GetPair and adds
 * formatted pressure parameters. Both check methods pass their list to AddOperationDiagnosisData
 * before returning it. A static over-target flag is shared by both instances and can be set or
 * cleared from outside.
 */
using System;
using System.Collections.Generic;
using Obdalio.Core;
using Obdalio.Diagnosis;
using IXVOTRA.BLL.ExtInterface;
using Obdalio.Business.PressureModule;
using System.Text;
using IXVOTRA.OperatingData;
using IXVOTRA.Common;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid.Board;
using Obdalio.DotNetEx;
using IXVOTRA.Common.OperationDataModel;
using IXVOTRA.Common.Enum;
using IXVOTRA.Common.Dictionary;

namespace IXVOTRA.BLL.Controller.Gas
{
    /// <summary>
    /// 气压控制器故障诊断类
    /// </summary>
    public class GasDiagnosis
    {
        /// <summary>
        /// Each call registers two new instances, so calling it twice registers the short and long
        /// checks twice for the same controller.
        /// </summary>
        public static void Initialize(GasController controller)
        {
            // The interval argument is stored in IntervalMilliseconds, and the handler delegate
            // picks which check set Execute runs.
            DiagnosisMgr.Register(new InnerGasDiagnosis(1000, controller, InnerGasDiagnosis.ExecuteWithShortInterval));
            DiagnosisMgr.Register(new InnerGasDiagnosis(5000, controller, InnerGasDiagnosis.ExecuteWithLongInterval));
        }

        /// <summary>
        /// Packs a pass's exceptions into one string, wraps it in an OperationDiagnosis, and hands
        /// it to OperationDataManager as Diagnosis-typed data. Each exception becomes its
        /// ErrorCode, then "&amp;" and its parameters joined by commas if it has any, then ";". For
        /// example, an exception with code 300 and parameters "1.5kPa" and "2.0kPa", followed by
        /// one with code 335 and none, gives "300&amp;1.5kPa,2.0kPa;335;".
        /// </summary>
        public static void AddOperationDiagnosisData(List<XException> exceptions)
        {
            // A null or empty list records nothing, so passes that find no fault add no operation
            // data.
            if (exceptions?.Count > 0)
            {
                StringBuilder builder = new StringBuilder();

                // Entries are written in list order, which is the order the check methods test
                // their conditions.
                foreach (var exception in exceptions)
                {
                    builder.Append(exception.ErrorCode);
                    // Both branches end with ";", so every entry is terminated and the string ends
                    // with ";" whenever the list is non-empty.
                    if (exception?.Params?.Count > 0)
                    {
                        builder.Append("&");
                        builder.Append(string.Join(",", exception.Params));
                        builder.Append(";");
                    }
                    else
                    {
                        builder.Append(";");
                    }
                }

                // The diagnosis string is the only payload, and it is protobuf-serialized below
                // into the data record.
                OperationDiagnosis oper = new OperationDiagnosis();
                oper.Diagnosis = builder.ToString();

                // The full namespace is written out on this type, so this refers to the
                // Common.OperationDataModel type and not to another type named OperationData.
                var data = new IXVOTRA.Common.OperationDataModel.OperationData();
                data.Type = OperationDataType.Diagnosis;
                // The timestamp is local time with millisecond precision, for example "20240101
                // 08:30:05.123" in this pattern.
                data.DateTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss.fff");
                data.Data = CommonMethod.ProtobufSerialize(oper);
                OperationDataManager.Entity.AddOperationData(data);
            }
        }


        /// <summary>
        /// One diagnosis unit that DiagnosisMgr can hold through IDiagnosisable. Execute forwards
        /// to a delegate that receives the instance itself, so the static check methods reach the
        /// controller through the Controller property.
        /// </summary>
        public class InnerGasDiagnosis : IDiagnosisable
        {
            /// <summary>
            /// Static, so a single value is shared by every instance and by both check sets. Once
            /// set, the short-interval check reports the over-target fault on every pass until
            /// venting clears it or ResetOverTargetTriggeredFlag is called.
            /// </summary>
            private static bool s_IsOverTargetTriggered;

            public int IntervalMilliseconds
            {
                get;
                private set;
            }

            public GasController Controller
            {
                get;
                private set;
            }

            /// <summary>
            /// Re-read on every access, so each use within a pass goes through GasBoard.Livedata
            /// again and sees its current Exception object.
            /// </summary>
            public GasBoardLiveDataException Exception => Controller.GasBoard.Livedata.Exception;

            /// <summary>
            /// Chosen at construction. It is one of ExecuteWithShortInterval or
            /// ExecuteWithLongInterval in Initialize, but any matching function can be passed.
            /// </summary>
            private Func<InnerGasDiagnosis, List<XException>> ExecuteHandle
            {
                get;
                set;
            }

            /// <summary>
            /// Nothing is checked here. A null controller only fails once the handler dereferences
            /// it during Execute.
            /// </summary>
            public InnerGasDiagnosis(int intervalMilliseconds, GasController controller, Func<InnerGasDiagnosis, List<XException>> executeHandle)
            {
                IntervalMilliseconds = intervalMilliseconds;
                Controller = controller;
                ExecuteHandle = executeHandle;
            }

            /// <summary>
            /// With no handler it returns an empty list and skips AddOperationDiagnosisData, so
            /// nothing is recorded for that pass.
            /// </summary>
            public List<XException> Execute() => ExecuteHandle != null ? ExecuteHandle(this) : new List<XException>();

            /// <summary>
            /// Clears the shared latch, so the short check reports code 300 again only when the
            /// board flags target over-pressure.
            /// </summary>
            public static void ResetOverTargetTriggeredFlag()
            {
                s_IsOverTargetTriggered = false;
            }

            /// <summary>
            /// Sets the shared latch from outside, so the next short pass reports code 300 even if
            /// the board flag is not set.
            /// </summary>
            public static void SetOverTargetTriggeredFlag()
            {
                s_IsOverTargetTriggered = true;
            }

            /// <summary>
            /// Runs the fast checks, which cover over-target pressure, range mismatch, module
            /// over-range and over-pressure, supply over-pressure and auto-tune state. Every
            /// matching condition adds its own exception, so several can be reported in one pass.
            /// Several of them call SetMeasure on the controller when it is controlling.
            /// </summary>
            public static List<XException> ExecuteWithShortInterval(InnerGasDiagnosis innerDiagnosis)
            {
                List<XException> list = new List<XException>();
                GasController gasController = innerDiagnosis.Controller;

                // 可能过压(过压触发)诊断
                string pressure;
                // Target and current pressure are taken from the controller and formatted
                // directly, without the kPa conversion the long-interval checks apply to board
                // live data.
                pressure = XConvert.ToString(gasController.TargetPressure, gasController.Decimals, true);
                string pressure2 = XConvert.ToString(gasController.Pressure, gasController.Decimals, true);
                // The static latch keeps this branch firing after the board flag drops. Trace: the
                // board flags over-pressure while not venting, so the latch is set and 300 is
                // reported. On the next pass the board flag is off, but the latch is still set, so
                // 300 is reported again. If venting is active on that pass, the latch is cleared
                // but 300 is still reported this once.
                if (s_IsOverTargetTriggered || innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsTargetOverPressure)
                {
                    // The limit comes from the board in kPa and is converted to the controller's
                    // display unit, matching the unit name appended below.
                    string overPressure = XConvert.ToString(PressureUnit.ConvertFromKPa(innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.TargetOverPressure_kPa, gasController.PressureUnit), gasController.Decimals, true);

                    //排气排出是电磁阀没有打开导致的问题，所以不表示为预警
                    if (innerDiagnosis.Controller.IsVenting)
                        s_IsOverTargetTriggered = false;
                    else
                        s_IsOverTargetTriggered = true;

                    // Code 300 carries two parameters: the target pressure and the board's
                    // over-pressure limit, each with the controller's unit name appended.
                    var tuple = GasDiagnosicException.GetPair(300);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);
                    exception.AddParam(pressure + gasController.PressureUnitName);
                    exception.AddParam(overPressure + gasController.PressureUnitName);
                    list.Add(exception);

                    // SetMeasure is only called while the controller is controlling. The same
                    // guard follows codes 324, 326, 328, 332 and 334 here and 311 in the long
                    // check.
                    if (innerDiagnosis.Controller.IsControlling) innerDiagnosis.Controller.SetMeasure();
                }

                //高低压阀阀位不一致
                if (gasController.GasBoard.BoardLiveDiagnosis.IsHPMAndLPMPositonMismatch)
                {
                    var tuple = IXVOTRA.Common.Dictionary.GasDiagnosicException.GetPair(322);
                    XException exception = new XException(tuple.Item1, tuple.Item2, Obdalio.Diagnosis.ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    // The ?? "" keeps a null range text from becoming a null parameter, giving the
                    // high and low module ranges in that order.
                    exception.AddParam(gasController.GasBoard.IPMH.Channel.UnionRange.RangeText ?? "");
                    exception.AddParam(gasController.GasBoard.IPML.Channel.UnionRange.RangeText ?? "");
                    list.Add(exception);
                }

                // 内部PML模块在线并且过量程
                if (gasController.GasBoard.IPML.IsOnline && gasController.GasBoard.IPML.Channel.IsOverRange)
                {
                    var tuple = GasDiagnosicException.GetPair(323);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    // Over-range parameters use the module's "Filtered" variable, its value text
                    // followed by its unit text, rather than the controller's converted pressure.
                    var varS = gasController.GasBoard.IPML.Channel.VarMgr["Filtered"];
                    exception.AddParam(varS.ValueText + varS.UnitText);
                    list.Add(exception);
                }

                //PML超压诊断
                if (innerDiagnosis.Exception.PMLState == CommonAbnormalState.Overpressure)
                {
                    // Unlike the PMH over-pressure case (326), PML over-pressure is raised at
                    // NeedWarning level, yet it still calls SetMeasure when controlling.
                    var tuple = GasDiagnosicException.GetPair(324);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedWarning);
                    var varS = gasController.GasBoard.IPML.Channel.VarMgr["Filtered"];
                    exception.AddParam(varS.ValueText + varS.UnitText);
                    list.Add(exception);
                    if (innerDiagnosis.Controller.IsControlling) innerDiagnosis.Controller.SetMeasure();
                }
                // 内部PMH模块在线并且过量程
                if (gasController.GasBoard.IPMH.IsOnline && gasController.GasBoard.IPMH.Channel.IsOverRange)
                {
                    var tuple = GasDiagnosicException.GetPair(325);
                    XException exception = new XException(tuple.Item1, tuple.Item2, Obdalio.Diagnosis.ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                    var varS = gasController.GasBoard.IPMH.Channel.VarMgr["Filtered"];
                    exception.AddParam(varS.ValueText + varS.UnitText);
                    list.Add(exception);
                }
                // PMH超压诊断
                if (innerDiagnosis.Exception.PMHState == CommonAbnormalState.Overpressure)
                {
                    var tuple = GasDiagnosicException.GetPair(326);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    var varS = gasController.GasBoard.IPMH.Channel.VarMgr["Filtered"];
                    exception.AddParam(varS.ValueText + varS.UnitText);
                    list.Add(exception);
                    if (innerDiagnosis.Controller.IsControlling) innerDiagnosis.Controller.SetMeasure();
                }
                // 外部EPM模块在线并且过量程
                if (gasController.GasBoard.EPM.IsOnline && gasController.GasBoard.EPM.Channel.IsOverRange)
                {
                    // For the external module, code 327 reports the controller pressure first and
                    // then the module's filtered reading. Codes 328, 332 and 334 below use the
                    // same two-parameter order.
                    var tuple = GasDiagnosicException.GetPair(327);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                    exception.AddParam(pressure2 + gasController.PressureUnitName);
                    var varS = gasController.GasBoard.EPM.Channel.VarMgr["Filtered"];
                    exception.AddParam(varS.ValueText + varS.UnitText);
                    list.Add(exception);
                }
                // EXPA超压诊断
                if (innerDiagnosis.Exception.EXPAState == CommonAbnormalState.Overpressure)
                {
                    var tuple = GasDiagnosicException.GetPair(328);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressure2 + gasController.PressureUnitName);
                    var varS = gasController.GasBoard.EPM.Channel.VarMgr["Filtered"];
                    exception.AddParam(varS.ValueText + varS.UnitText);
                    list.Add(exception);
                    if (innerDiagnosis.Controller.IsControlling) innerDiagnosis.Controller.SetMeasure();
                }

                // 大气压传感器过量程
                if (gasController.GasBoard.ATMRefModule.IsOnline && gasController.GasBoard.ATMRefModule.Channel.IsOverRange)
                {
                    var tuple = GasDiagnosicException.GetPair(330);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    var varS = gasController.GasBoard.ATMRefModule.Channel.VarMgr["Filtered"];
                    exception.AddParam(varS.ValueText + varS.UnitText);
                    list.Add(exception);
                }
                // 供气正压报警
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsSupplyOverPressure)
                {
                    var tuple = GasDiagnosicException.GetPair(331);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                    var varS = gasController.GasBoard.PositiveSupplyPM.Channel.VarMgr["Filtered"];
                    exception.AddParam(varS.ValueText + varS.UnitText);
                    list.Add(exception);
                }
                // 供气正压模块超压诊断
                if (innerDiagnosis.Exception.SupplyPMState == CommonAbnormalState.Overpressure)
                {
                    var tuple = GasDiagnosicException.GetPair(332);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    // The parameters are the controller pressure and then the positive supply
                    // module's filtered reading.
                    exception.AddParam(pressure2 + gasController.PressureUnitName);
                    var varS = gasController.GasBoard.PositiveSupplyPM.Channel.VarMgr["Filtered"];
                    exception.AddParam(varS.ValueText + varS.UnitText);
                    list.Add(exception);
                    if (innerDiagnosis.Controller.IsControlling) innerDiagnosis.Controller.SetMeasure();
                }
                // 负压模块超压诊断
                if (innerDiagnosis.Exception.VacuumPMState == CommonAbnormalState.Overpressure)
                {
                    var tuple = GasDiagnosicException.GetPair(334);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressure2 + gasController.PressureUnitName);
                    var varS = gasController.GasBoard.VaccumSupplyPM.Channel.VarMgr["Filtered"];
                    exception.AddParam(varS.ValueText + varS.UnitText);
                    list.Add(exception);
                    if (innerDiagnosis.Controller.IsControlling) innerDiagnosis.Controller.SetMeasure();
                }
                // 自整定没完成
                if (innerDiagnosis.Exception.NeedAutoTune)
                {
                    var tuple = GasDiagnosicException.GetPair(335);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    list.Add(exception);
                }
                // 发生量程自整定
                if (gasController.GasBoard?.IsOverAutoTunningURV == true)
                {
                    // Raised only when GasBoard is non-null and IsOverAutoTunningURV is true,
                    // because the == true comparison turns a null result into false.
                    var tuple = GasDiagnosicException.GetPair(336);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.InformNoNeedExit);
                    list.Add(exception);
                }

                // The list is recorded and then returned to the caller unchanged, including when
                // it is empty.
                AddOperationDiagnosisData(list);
                return list;
            }

            /// <summary>
            /// Runs the slower control-performance checks: unstable control, unreachable target
            /// when raising or dropping pressure, target-unreached protection, vent problems, and
            /// insufficient supply. The four pressure strings are built once and shared by all
            /// parameters in the pass.
            /// </summary>
            public static List<XException> ExecuteWithLongInterval(InnerGasDiagnosis innerDiagnosis)
            {
                List<XException> list = new List<XException>();
                GasController gasController = innerDiagnosis.Controller;

                // Internal diagnostic
                string pressureTargetStr = XConvert.ToString(PressureUnit.ConvertFromKPa(gasController.GasBoard.Livedata.Target, gasController.PressureUnit), gasController.Decimals, true);
                // Board live data is in kPa, so it is converted to the controller's PressureUnit
                // before formatting with the controller's decimals.
                string pressureStr = XConvert.ToString(PressureUnit.ConvertFromKPa(gasController.GasBoard.Livedata.Pressure, gasController.PressureUnit), gasController.Decimals, true);
                string pressurePSupplyStr = XConvert.ToString(PressureUnit.ConvertFromKPa(gasController.GasBoard.Livedata.PSupply_kPa, gasController.PressureUnit), gasController.Decimals, true);
                string pressureVSupplyStr = XConvert.ToString(PressureUnit.ConvertFromKPa(gasController.GasBoard.Livedata.VSupply_kPa, gasController.PressureUnit), gasController.Decimals, true);
               
                // Code 301 carries the target and the current pressure. Code 302 adds the positive
                // supply, and code 303 adds the positive and then the vacuum supply.
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsControlUnstableWithSupplyEnough)
                {
                    //在控制中要达到目标压力为250KPa
                    //仪器压力啊当前压力160KPa，供气端压力70kpa质量流量为10
                    var tuple = GasDiagnosicException.GetPair(301);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitButCanBeCancelled);
                    exception.AddParam(pressureTargetStr + gasController.PressureUnitName);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    list.Add(exception);
                }

                //在控制中要达到目标压力为10KPa
                //仪器压力啊当前压力100KPa，供气1压力70kpa
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsControlUnstableWithS1NotEnough)
                {
                    var tuple = GasDiagnosicException.GetPair(302);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureTargetStr + gasController.PressureUnitName);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    exception.AddParam(pressurePSupplyStr + gasController.PressureUnitName);
                    list.Add(exception);
                }

                //在控制中要达到目标压力为250KPa仪器压力当前压力100kpa，压力P1供气70 kpa 压力V1供气40
                //在控制中要达到目标压力为200KPa，仪器压力当前压力100KPa，压力P1供气90 PaD，压力V1供气80 PaD
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsControlUnstableWithS2NotEnough)
                {
                    var tuple = GasDiagnosicException.GetPair(303);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureTargetStr + gasController.PressureUnitName);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    exception.AddParam(pressurePSupplyStr + gasController.PressureUnitName);
                    exception.AddParam(pressureVSupplyStr + gasController.PressureUnitName);
                    list.Add(exception);
                }


                // Records the pair code of the last unreachable-target check (304 to 310) that
                // matched in this pass, and stays 0 if none matched. The checks run in a fixed
                // order and each match overwrites the value. So if both the 305 and 309 checks
                // match, it ends up holding what GetPair(309) returned.
                int tempCode = 0;
                //想要增压到750KPa，当前压力是300KPa,供气有足够的能量可以上升，如果P1 40KPA则会上升到100KPa
                //想要增压到750KPa，当前压力是300KPa,供气有足够的能量可以上升，如果M1 40KPA则会上升到200KPa
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureRiseWithS1Enough)
                {
                    var tuple = GasDiagnosicException.GetPair(304);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureTargetStr + gasController.PressureUnitName);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    exception.AddParam(pressurePSupplyStr + gasController.PressureUnitName);
                    list.Add(exception);
                    // Every unreachable-target branch stores tuple.Item1, which is the value later
                    // passed to the protection fault, so the order of these blocks decides which
                    // code wins.
                    tempCode = tuple.Item1;
                }

                //想要增压到750KPa，当前压力是300KPa供气1，压力40KPa则会上升到100KPa
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureRiseWithS1NotEnough)
                {
                    var tuple = GasDiagnosicException.GetPair(305);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureTargetStr + gasController.PressureUnitName);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    exception.AddParam(pressurePSupplyStr + gasController.PressureUnitName);
                    list.Add(exception);
                    tempCode = tuple.Item1;
                }

                //想要增压到200KPa，当前压力是300KPa,V1 供气40KPA则会上升到100KPa
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureRiseWithNegative)
                {
                    var tuple = GasDiagnosicException.GetPair(306);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureTargetStr + gasController.PressureUnitName);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    exception.AddParam(pressureVSupplyStr + gasController.PressureUnitName);
                    list.Add(exception);
                    tempCode = tuple.Item1;
                }
               
                //想要降压到0KPa，当前压力是10KPa,正供气会降压到50KPa
                //想要降压到0KPa，当前压力是10KPa,PM会降压到50KPa
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureDropWithPositive)
                {
                    // With CPS enabled (the gas-liquid separator running) the code is 307, otherwise 308.
                    int tempTargetCode = 308;
                    // The CPS running mode is read from the ExtendInterfaceService singleton on
                    // each pass, so a mode change takes effect on the next long check.
                    if (ExtendInterfaceService.Instance.CPSInterface.RunningMode.Mode == ExtendInterfaceRunningMode.GasLiquidSeparator)
                        tempTargetCode = 307;
                    var tuple = GasDiagnosicException.GetPair(tempTargetCode);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureTargetStr + gasController.PressureUnitName);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    list.Add(exception);
                    tempCode = tuple.Item1;
                }

                //想要降压到0KPa，当前压力是10KPa,供气2会降压到50KPa
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureDropWithS2NotEnough)
                {
                    var tuple = GasDiagnosicException.GetPair(309);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureTargetStr + gasController.PressureUnitName);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    exception.AddParam(pressureVSupplyStr + gasController.PressureUnitName);
                    list.Add(exception);
                    tempCode = tuple.Item1;
                }
                //当前压力为30KPa，V2 -20KPa，要达到0KPa压力，但是放气功能失效，无法继续降压
                //当前压力为30KPa，80 PaD -20KPa，要达到0KPa压力，但是放气功能失效，无法继续降压
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsTargetUnreachableInPressureDropWithS2Enough)
                {
                    var tuple = GasDiagnosicException.GetPair(310);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureTargetStr + gasController.PressureUnitName);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    exception.AddParam(pressureVSupplyStr + gasController.PressureUnitName);
                    list.Add(exception);
                    tempCode = tuple.Item1;
                }

                //要达到750KPa，压力要8秒才能到达，负控制的功能紧急触发
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsTargetUnreachedProtection)
                {
                    var tuple = GasDiagnosicException.GetPair(311);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureTargetStr + gasController.PressureUnitName);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    exception.AddParam(pressurePSupplyStr + gasController.PressureUnitName);
                    exception.AddParam(pressureVSupplyStr + gasController.PressureUnitName);
                    // The fifth parameter is the code saved in tempCode, formatted as text. It is
                    // "0" when no unreachable-target check matched in the same pass.
                    exception.AddParam($"{tempCode}");
                    list.Add(exception);
                    if (innerDiagnosis.Controller.IsControlling) innerDiagnosis.Controller.SetMeasure();
                }

                //在排气过程中+"压力P1供气70 KPa"压力没有产生变化，排气动作异常

                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsVentAbnormal_PressureDropSlow)
                {
                    //当前压力为30KPa，供气+70KPa，排气动作异常
                    //当前压力为80 PaD，供气70 PaD，排气动作异常
                    int tempCodeAssist = 316;
                    // With CPS enabled a slow pressure drop reports 315; otherwise it reports 316,
                    // the same code as a vent valve fault.
                    if (ExtendInterfaceService.Instance.CPSInterface.RunningMode.Mode == ExtendInterfaceRunningMode.GasLiquidSeparator)
                        tempCodeAssist = 315;
                    // Unlike the unreachable-target branches, the vent branches do not update
                    // tempCode, and they report only the current pressure.
                    var tuple = GasDiagnosicException.GetPair(tempCodeAssist);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    list.Add(exception);
                }

                //当前压力为30KPa，供气+70KPa，电磁阀被堵，排气动作异常
                //当前压力为80 PaD，供气70 PaD，电磁阀被堵，排气动作异常
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsVentAbnormal_VentValveAbnormal)
                {
                    // This shares code 316 with the slow-drop branch when CPS is not in separator
                    // mode, so both conditions together add two entries with the same code.
                    int tempCodeAssist = 316;
                    var tuple = GasDiagnosicException.GetPair(tempCodeAssist);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    list.Add(exception);
                }

                //正压供气场压力不足
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsPSupplyInsufficient)
                {
                    // Codes 337 and 338 report only the current pressure, not the supply pressure
                    // that was found insufficient.
                    int tempCodeAssist = 337;
                    var tuple = GasDiagnosicException.GetPair(tempCodeAssist);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    list.Add(exception);
                }

                //负压供气场压力不足
                if (innerDiagnosis.Controller.GasBoard.BoardLiveDiagnosis.IsVSupplyInsufficient)
                {
                    int tempCodeAssist = 338;
                    var tuple = GasDiagnosicException.GetPair(tempCodeAssist);
                    XException exception = new XException(tuple.Item1, tuple.Item2, ExceptionLogLevel.MustRecord, ExceptionLevel.NeedExitAndCannotBeCancelled);
                    exception.AddParam(pressureStr + gasController.PressureUnitName);
                    list.Add(exception);
                }
                // Same ending as the short check: one operation-data record per non-empty pass,
                // then the list is returned to DiagnosisMgr through Execute.
                AddOperationDiagnosisData(list);
                return list;
            }
        }
    }
}
