/*
 * Serves the calibration screens over the message service. InitHandler_Calibration binds each
 * MethodName to a handler. Each handler decodes a model from the incoming NngCommMsg, acts on the
 * active control board and returns a reply model. Most board handlers branch on IsLiquidControl
 * and call either LiquidControlBoard or GasControlBoard commands. StartAutoTune forces automatic
 * range selection, and StopAutoTune reloads the stored control and range-selection configuration
 * to undo it. Range helpers shift kPa values by 100 between gauge and absolute before converting
 * to the controller's pressure unit. Calibration records are copied field by field between the
 * transport models and the CalibrationRecord objects kept by DataManager.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using IXVOTRA.BLL.NngService;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.APP;
using IXVOTRA.NngComm.BusinessModel.Module;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Log;
using Obdalio.Message.NNG;
using IXVOTRA.BLL.Controller;
using IXVOTRA.Platform;
using Obdalio.Core;
using Obdalio.Windows.Devices;
using Obdalio.Message.NNG.Serialization;
using IXVOTRA.BLL.AuthoriaztionManager;

using Obdalio.Business;
using IXVOTRA.BLL.Controller.Board;
using Obdalio.Business.PressureModule;
using System.Diagnostics;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.NngComm;
using Obdalio.OS;
using IXVOTRA.BLL.App.Steps;
using IXVOTRA.BLL.Electrical;
using System.Net.NetworkInformation;
using IXVOTRA.ConfigCenter;
using IXVOTRA.DataCenter.Data;
using Process = System.Diagnostics.Process;
using IXVOTRA.DataCenter.Data.CalibrationRecord;
using Obdalio.Platform.Elsaro;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.NngService
{
    partial class RepMgr
    {
        #region 4. 测量界面

        #region 4.5. 校准界面

        /// <summary>
        /// Converts the reference unit's Coefficient into each listed unit, so every entry in Units
        /// states the same quantity in its own unit. The display names are filled in from the unit
        /// table along the way.
        /// </summary>
        static NngPressureUnitConvert GetPressureUnitsConvert(NngCommMsg msg)
        {
            NngPressureUnitConvert convert = new NngPressureUnitConvert();
            convert = msg.GetNngModel<NngPressureUnitConvert>();

            // The reference unit is resolved once and used as the source unit for every conversion
            // in the loop. Its name is written back so the reply carries the display name and not
            // just the id.
            Unit u1 = Units.GetUnitById(convert.RefUnit.UnitId);
            convert.RefUnit.UnitName = u1.Name;
            // Entries are updated in place and keep their order. Each Coefficient is overwritten
            // with the converted reference value, so any coefficient the client sent for that
            // entry is ignored.
            for (int i = 0; i < convert.Units.Count; i++)
            {
                Unit u = Units.GetUnitById(convert.Units[i].UnitId);
                convert.Units[i].Coefficient = Units.Convert(convert.RefUnit.Coefficient, u1, u);
                convert.Units[i].UnitName = u.Name;
            }
            return convert;
        }

        /// <summary>
        /// 在此添加新注册的消息方法，使用RegisterMessageHandle方法进行注册
        /// 注册后，会在收到消息后自动调用对应的方法
        /// 目前，注册的方法，都不支持异步方式，需要等该方法处理消息完成后返回，如果需要返回消息，则返回的数据会异步发送到客户端
        /// </summary>
        private static void InitHandler_Calibration()
        {

            #region 4.5. 校准界面

            #region 4.5.1. 压力校准界面

            
            // Registration only binds a method name to its handler. The handler runs synchronously
            // when a message with that name arrives, and the model it returns is sent back as the
            // reply.
            RepService.RegisterMessageHandler(MethodName.GetCalibrationPMs, GetCalibrationPMs);
            RepService.RegisterMessageHandler(MethodName.ResetZero, ResetZero);
            RepService.RegisterMessageHandler(MethodName.SetZeroByModuleId, SetZeroByModule);
            RepService.RegisterMessageHandler(MethodName.Restore, Restore);

            RepService.RegisterMessageHandler(MethodName.GetCalState, GetCalState);

            RepService.RegisterMessageHandler(MethodName.ReadCalPointList, ReadCalPointList);
            RepService.RegisterMessageHandler(MethodName.ReadModuleCalPointList, ReadModuleCalPointList);
            RepService.RegisterMessageHandler(MethodName.CalStart, CalStart);
            RepService.RegisterMessageHandler(MethodName.WriteCalPoint, WriteCalPoint);

            RepService.RegisterMessageHandler(MethodName.CalAbort, CalAbort);

            RepService.RegisterMessageHandler(MethodName.CalSubmitWithDate, CalSubmitWithDate);



            RepService.RegisterMessageHandler(MethodName.AbsZero, AbsZero);

            RepService.RegisterMessageHandler(MethodName.GetCalDate, GetCalDate);
            RepService.RegisterMessageHandler(MethodName.GetCalDateWithoutRole, GetCalDateWithoutRole);

            #region 校准记录
            // Calibration record storage and retrieval, backed by DataManager; see
            // SaveCalibrationRecord, ReadCalibrationRecords and DeleteCalibrationRecords below.
            RepService.RegisterMessageHandler(MethodName.SaveCalibrationRecord, SaveCalibrationRecord);
            RepService.RegisterMessageHandler(MethodName.ReadCalibrationRecords, ReadCalibrationRecords);
          
            RepService.RegisterMessageHandler(MethodName.DeleteCalibrationRecords, DeleteCalibrationRecords);
             

            #endregion

            #endregion

            #region 4.5.2. 模块提醒界面

            // The module calibration reminder settings have a get and a set handler registered
            // under separate method names.
            RepService.RegisterMessageHandler(MethodName.GetModuleCalibrationRemindConfig, GetModuleCalibrationRemindConfig);

            RepService.RegisterMessageHandler(MethodName.SetModuleCalibrationRemindConfig, SetModuleCalibrationRemindConfig);

            #endregion

            #region 4.5.3. 自动校准界面

            // The auto-tune handlers below this point all pick the liquid or gas board at the time
            // each call is made.
            RepService.RegisterMessageHandler(MethodName.StartAutoTune, StartAutoTune);

            RepService.RegisterMessageHandler(MethodName.StopAutoTune, StopAutoTune);
            RepService.RegisterMessageHandler(MethodName.SetAutoTuningTime, SetAutoTuningTime);
            RepService.RegisterMessageHandler(MethodName.GetAutoTuningTime, GetAutoTuningTime);
            RepService.RegisterMessageHandler(MethodName.RestoreAutoTune, RestoreAutoTune);


            RepService.RegisterMessageHandler(MethodName.GetAutoTuneSupplyRange, GetAutoTuneSupplyRange);
            RepService.RegisterMessageHandler(MethodName.GetAutoTuneVaccumRange, GetAutoTuneVaccumRange);

            #endregion

            #region 4.5.4. 标定点管理界面

            RepService.RegisterMessageHandler(MethodName.ReadCalPointCount_MultiRange, ReadCalPointCount_MultiRange);

            RepService.RegisterMessageHandler(MethodName.WriteCalPointCount_MultiRange, WriteCalPointCount_MultiRange);

            #endregion


            #region 4.5.X. 通过其它界面跳转到校准界面的相关方法
            RepService.RegisterMessageHandler(MethodName.GetCurrentPM, GetCurrentPM);
            RepService.RegisterMessageHandler(MethodName.GetGasSourceModule, GetGasSourceModule);
            // The handler name CheckAutoCalibratioAccuracy differs in spelling from its MethodName
            // and is bound as written.
            RepService.RegisterMessageHandler(MethodName.CheckAutoCalibrationAccuracy, CheckAutoCalibratioAccuracy);
            #endregion

            #endregion

        }

        /// <summary>
        /// Reports the positive (S1) and vacuum (S2) supply modules of a gas board. On a liquid
        /// board, or when a module is offline, those fields stay at their defaults, so S1Online and
        /// S2Online read false.
        /// </summary>
        private static NngGasSourcePMs GetGasSourceModule(NngCommMsg msg)
        {
            var gasSourcePms = new NngGasSourcePMs();

            if (ServiceManager.Controller.Board.IsLiquidControl == false)
            {
                // The controller's display unit and pressure type apply to both supplies. Each
                // range is first adjusted in kPa and then converted into this unit.
                var pressureUnit = ServiceManager.Controller.PressureUnit;
                var pressureType = ServiceManager.Controller.PressureType;
                if (GasControlBoard.Instance.PositiveSupplyPM.IsOnline)
                {
                    var s1Pm = GasControlBoard.Instance.PositiveSupplyPM;

                    var sp1Type = s1Pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType;
                    var sp1Decimal = s1Pm.Channel.SelectedPressureFunctionalItem.InnerRange.Decimals;

                    gasSourcePms.S1Online = true;
                    gasSourcePms.S1SN = s1Pm.SN;
                    gasSourcePms.S1Version = s1Pm.SWVersion.Text;
                    gasSourcePms.S1RangeText = s1Pm.Channel.SelectedPressureFunctionalItem.InnerRange.RangeText;

                    var lrv = 0D;
                    var urv = 0D;

                    // The range starts from the module's inner range in kPa, before any
                    // gauge/absolute shift.
                    lrv = s1Pm.Channel.SelectedPressureFunctionalItem.InnerRange.LRV_kPa;
                    urv = s1Pm.Channel.SelectedPressureFunctionalItem.InnerRange.URV_kPa;

                    // The shift applies only when the module's range type differs from the
                    // controller's. A Gauge module lowers the range by 100 kPa and a Gauge display
                    // raises it by 100 kPa. For example, an Absolute module reading 0..200 kPa
                    // shown on a Gauge controller becomes 100..300 kPa.
                    if (pressureType != sp1Type)
                    {
                        if (sp1Type == PressureType.Gauge)
                        {
                            lrv -= 100D;
                            urv -= 100D;
                        }

                        if (pressureType == PressureType.Gauge)
                        {
                            lrv += 100D;
                            urv += 100D;
                        }
                    }

                    // The result is rounded to the module's own decimal count, not the display
                    // unit's.
                    gasSourcePms.S1RangeLrv = Math.Round(PressureUnit.ConvertFromKPa(lrv, pressureUnit), sp1Decimal);
                    gasSourcePms.S1RangeUrv = Math.Round(PressureUnit.ConvertFromKPa(urv, pressureUnit), sp1Decimal);
                }

                // Same computation as S1, applied to the vacuum supply module.
                if (GasControlBoard.Instance.VaccumSupplyPM.IsOnline)
                {
                    var s2Pm = GasControlBoard.Instance.VaccumSupplyPM;
                    var sp2Type = s2Pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType;
                    var sp2Decimal = s2Pm.Channel.SelectedPressureFunctionalItem.InnerRange.Decimals;

                    gasSourcePms.S2Online = true;
                    gasSourcePms.S2SN = s2Pm.SN;
                    gasSourcePms.S2Version = s2Pm.SWVersion.Text;
                    gasSourcePms.S2RangeText = s2Pm.Channel.SelectedPressureFunctionalItem.InnerRange.RangeText;

                    var lrv = 0D;
                    var urv = 0D;

                    lrv = s2Pm.Channel.SelectedPressureFunctionalItem.InnerRange.LRV_kPa;
                    urv = s2Pm.Channel.SelectedPressureFunctionalItem.InnerRange.URV_kPa;

                    if (pressureType != sp2Type)
                    {
                        if (sp2Type == PressureType.Gauge)
                        {
                            lrv -= 100D;
                            urv -= 100D;
                        }

                        if (pressureType == PressureType.Gauge)
                        {
                            lrv += 100D;
                            urv += 100D;
                        }
                    }

                    gasSourcePms.S2RangeLrv = Math.Round(PressureUnit.ConvertFromKPa(lrv, pressureUnit), sp2Decimal);
                    gasSourcePms.S2RangeUrv = Math.Round(PressureUnit.ConvertFromKPa(urv, pressureUnit), sp2Decimal);
                }
            }


            return gasSourcePms;
        }

        /// <summary>
        /// Describes whichever module the board is currently controlling with. ModuleIndex is the
        /// integer value of the board PM type. Lrv and Urv are the channel's union range converted
        /// into the selected item's pressure unit and rounded to 2 decimals.
        /// </summary>
        private static NngCalibrationPM GetCurrentPM(NngCommMsg arg)
        {
            var pm = ServiceManager.Controller.Board.ControllingModule;
            var unit = pm.Channel.SelectedPressureFunctionalItem.PUnit;
            var type = ServiceManager.GetBoardPMTypeByPM(pm);

            var rt = new NngCalibrationPM()
            {
                PMType = type,
                ModuleIndex = (int)type,
                Id = pm.Id,
                InnerRangText = pm.Channel.SelectedFunctionalItem.RangeText,
                UnitText = pm.Channel.SelectedFunctionalItem.Range.Unit.Name,
                UnitID = pm.Channel.SelectedFunctionalItem.Range.Unit.Id,
                Lrv = Math.Round(Units.Convert(pm.Channel.UnionRange.LRV, pm.Channel.UnionRange.Unit, unit),2),
                Urv = Math.Round(Units.Convert(pm.Channel.UnionRange.URV, pm.Channel.UnionRange.Unit, unit),2),
                InnerPType = pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType,
                IsMultiRange = pm.Channel.IsMultirange
            };
            return rt;
        }

        /// <summary>
        /// Sends the absolute-zero value to the module at the requested index. If no module exists
        /// at that index, the reply is false rather than an error.
        /// </summary>
        static NngBooleanModel AbsZero(NngCommMsg msg)
        {
            var absZeroModel = msg.GetNngModel<NngCalibrationAbsZero>();

            var pm = ServiceManager.GetPressureModuleByModuleIndex(absZeroModel.ModuleIndex);

            var rt = false;
            if (pm != null)
                rt = pm.PMCommands.ABSZero(absZeroModel.AbsZeroValue);
            else
                rt = false;
            return new NngBooleanModel(rt);
        }

        #region 4.5.3. 自动校准界面

        #region 4.5.3.1. 界面总体

        /// <summary>
        /// 升压开始AutoTune
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        static NngBooleanModel StartAutoTune(NngCommMsg msg)
        {
            // Decodes the role from the request and delegates to the role-based overload. The
            // reply carries only success or failure.
            var autoTune = msg.GetNngModel<NngAutoTune>();

            var role = GetCalibrationRole(autoTune.Role);

            var rt = StartAutoTune(role);

            return new NngBooleanModel(rt);
        }
        /// <summary>
        /// 开启调校
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        static bool StartAutoTune(CalibrationRole role)
        {
            var rt = false;

            // Auto range selection is switched on before any module is touched. StopAutoTune later
            // reloads the range selection and control options from stored configuration.
            SetRangeSelectionMode(RangeSelectionMode.Auto, false);

            // On a liquid board, auto range is enabled on the IPMH and on the first external
            // module when they are online. Only the IPMH then starts self calibration, on channel
            // 0.
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {

                if (LiquidControlBoard.Instance.IPMH.IsOnline)
                {
                    LiquidControlBoard.Instance.IPMH.Channel.SetIsAutoRangeEnabled(true);
                }
                if (LiquidControlBoard.Instance.IsExternalModuleOnline)
                {
                    // Only index 0 of ExternalModules is touched. Any further external modules
                    // keep their current auto-range setting.
                    LiquidControlBoard.Instance.ExternalModules[0].Channel.SetIsAutoRangeEnabled(true);
                }



                // Self calibration starts only after the IPMH's selected function item has been
                // made the controller's active one. If either step fails, or the IPMH is offline,
                // the result is false while auto range stays enabled.
                if (LiquidControlBoard.Instance.IPMH.IsOnline)
                {
                    if (ServiceManager.Controller.SetSelectedPressureFunctionItem(LiquidControlBoard.Instance.IPMH.Channel.SelectedPressureFunctionalItem))
                        rt = LiquidControlBoard.Commands.SelfCalibration(0, true, role);
                }
            }
            else
            {
                // On a gas board, auto range is enabled on IPMH, IPML and the first external
                // module when they are online. Auto-tune is then requested through the IPMH alone.
                if (GasControlBoard.Instance.IPMH.IsOnline)
                {
                    GasControlBoard.Instance.IPMH.Channel.SetIsAutoRangeEnabled(true);
                }
                if (GasControlBoard.Instance.IPML.IsOnline)
                {
                    GasControlBoard.Instance.IPML.Channel.SetIsAutoRangeEnabled(true);
                }
                if (GasControlBoard.Instance.IsExternalModuleOnline)
                {
                    GasControlBoard.Instance.ExternalModules[0].Channel.SetIsAutoRangeEnabled(true);
                }

                if (GasControlBoard.Instance.IPMH.IsOnline)
                {
                    if (ServiceManager.Controller.SetSelectedPressureFunctionItem(GasControlBoard.Instance.IPMH.Channel.SelectedPressureFunctionalItem))
                    {
                        rt = GasControlBoard.Instance.SetAutoTune(role);
                    }
                }
            }
            return rt;
        }
        /// <summary>
        /// 停止AutoTune
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        static NngBooleanModel StopAutoTune(NngCommMsg msg)
        {
            var autoTune = msg.GetNngModel<NngAutoTune>();

            var role = GetCalibrationRole(autoTune.Role);

            var rt = StopAutoTune(role);

            return new NngBooleanModel(rt);
        }
        /// <summary>
        /// 停止AutoTune
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        static bool StopAutoTune(CalibrationRole role)
        {
            // The stop command is sent only while the board reports CtrlValveCalibration. In both
            // branches rt is then overwritten by SetMeasure, so the returned value reflects only
            // the switch back to measurement.
            var rt = true;

            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                if (ServiceManager.Controller.Board.BoardLiveData.ControlStatus == ControllerRunningStatus.CtrlValveCalibration)
                {
                    rt = LiquidControlBoard.Commands.SelfCalibration(0, false, role);
                }
                rt = ServiceManager.Controller.SetMeasure();
            }
            else
            {
                if (ServiceManager.Controller.Board.BoardLiveData.ControlStatus == ControllerRunningStatus.CtrlValveCalibration)
                {
                    rt = GasControlBoard.Commands.SetToAutoTune(role, false);
                }
                rt = ServiceManager.Controller.SetMeasure();
            }
            // Reloading the stored control-option and range-selection settings reverses the forced
            // Auto mode set in StartAutoTune. This runs whatever the earlier results were.
            ConfigHelper.ControllerConfigHelper.LoadControlOptionConfig();
            ConfigHelper.ControllerConfigHelper.LoadRangeSelectionConfig();
            return rt;
        }

        /// <summary>
        /// 设置AutoTune时间
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        static NngBooleanModel SetAutoTuningTime(NngCommMsg msg)
        {
            var autoTune = msg.GetNngModel<NngAutoTune>();

            var role = GetCalibrationRole(autoTune.Role);

            // Date is read with .Value, so a request without a date throws instead of returning
            // false.
            var rt = SetAutoTuningTime(role, autoTune.Date.Value);

            return new NngBooleanModel(rt);
        }
        /// <summary>
        /// 设置AutoTune时间
        /// </summary>
        /// <param name="role"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        static bool SetAutoTuningTime(CalibrationRole role, DateTime date)
        {
            var rt = true;
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                // The liquid board stores the self-calibration date for channel 0 under the given
                // role.
                rt = LiquidControlBoard.Commands.SetSelfCalibrationDate(0, role, date);
            }
            else
            {
                rt = GasControlBoard.Commands.SetAutoTuningTime(role, date);
            }
            return rt;
        }
        /// <summary>
        /// 获取AutoTune时间
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        static NngAutoTune GetAutoTuningTime(NngCommMsg msg)
        {
            var autoTune = msg.GetNngModel<NngAutoTune>();
            // This stays at the default DateTime until a board read fills it in. When the read
            // fails, the reply sends null instead of this placeholder.
            DateTime date = new DateTime();
            var role = GetCalibrationRole(autoTune.Role);

            var rt = false;
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                rt = LiquidControlBoard.Commands.GetSelfCalibrationDate(0, role, out date);
            }
            else
            {
                rt = GasControlBoard.Commands.GetAutoTuningTime(role, out date);
            }

            // The requested role is echoed back so the client can match the date to the role it
            // asked about.
            return new NngAutoTune() { Role = autoTune.Role, Date = rt ? (DateTime?)date : null };
        }



        /// <summary>
        /// 获取AutoTune Supply范围
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        static NngStringModel GetAutoTuneSupplyRange(NngCommMsg msg)
        {
            // The reply is an empty string on a liquid board, on a gas board with pump-assembly
            // support, or when IPMH is offline.
            var tuneRange = string.Empty;

            if (ServiceManager.Controller.Board.IsLiquidControl == false)
            {
                #region Vacuum Supply
                if (GasControlBoard.Instance.GasFeature.IsPumpAssemblySupport == false)
                {
                    if (GasControlBoard.Instance.IPMH.IsOnline)
                    {
                        #region Calculate boundary

                        var pm = GasControlBoard.Instance.IPMH;
                        var pvu = pm.Channel.UnionRange.Unit as PressureUnit;
                        var type = pm.Channel.PType;
                        var unit = ServiceManager.Controller.PressureUnit;
                        var dec = pm.Channel.Range.Digits;
                        // An Absolute channel shown in a gauge-type unit gets a ".a" suffix on the
                        // unit name to mark the reading as absolute.
                        var unitText = type == PressureType.Absolute && unit.PUnitType == PressureUnitType.Gauge ? string.Format("{0}.a", unit.Name) : unit.Name;

                        // The range is built from the IPMH union-range URV in kPa. It becomes
                        // gauge if the union range is Gauge and is floored at 100 kPa. For
                        // example, a Gauge URV of 700 kPa gives low = 600, and a Gauge URV of 50
                        // kPa gives -50, which is raised to 100.
                        var low = PressureUnit.ConverttoKPa(pm.Channel.UnionRange.URV, pvu);
                        if (pm.Channel.UnionRange.PType == PressureType.Gauge)
                        {
                            low -= 100D;
                        }
                        if (low < 100D)
                        {
                            low = 100D;
                        }
                        var lower = low;
                        if (type == PressureType.Absolute)
                        {
                            lower += 100D;
                        }
                        // The upper bound is the larger of 10% above low or 100 kPa above it. For
                        // low = 600 that is max(660, 700) = 700, and for low = 2000 it is
                        // max(2200, 2100) = 2200. An Absolute channel adds 100 kPa to both bounds.
                        var upper = Math.Max(low * 1.1, low + 100D);
                        if (type == PressureType.Absolute)
                        {
                            upper += 100D;
                        }
                        #endregion

                        // Bounds are converted to the controller unit and rounded to 7 decimals to
                        // trim conversion noise. The range string is then formatted with the
                        // channel's digit count.
                        tuneRange = string.Format("{0} {1}", XConvert.ToRangeString(Math.Round(PressureUnit.ConvertFromKPa(lower, unit), 7), Math.Round(PressureUnit.ConvertFromKPa(upper, unit), 7), dec), unitText);
                    }
                }
                #endregion
            }
            return new NngStringModel(tuneRange);
        }

        /// <summary>
        /// Returns a single vacuum target, not a range. It is produced only on three-pressure gas
        /// boards and is empty otherwise.
        /// </summary>
        static NngStringModel GetAutoTuneVaccumRange(NngCommMsg msg)
        {
            var tuneRange = string.Empty;

            if (ServiceManager.Controller.Board.IsLiquidControl == false)
            {
                if (ServiceManager.Controller.Board.Feature.BoardCategory == ControlBoardCategory.ThreePressure)
                {
                    #region S2 Vacuum Supply
                    var unit = ServiceManager.Controller.PressureUnit;
                    var type = ServiceManager.Controller.PressureType;
                    // Unlike the supply range, the ".a" suffix here follows the controller's
                    // pressure type, not a module channel's type.
                    var unitText = type == PressureType.Absolute && unit.PUnitType == PressureUnitType.Gauge ? string.Format("{0}.a", unit.Name) : unit.Name;
                    // The target is 90% below the barometric pressure read from the board. With bp
                    // = 100 kPa the gauge value is -90 kPa, and for an Absolute controller 100 is
                    // added, giving 10 kPa.
                    var bp = ServiceManager.Controller.Board.BoardLiveData.BPMPressure_kPa_Abs;

                    var newValue = bp * (-0.9);
                    if (type == PressureType.Absolute)
                    {
                        newValue += bp;
                    }
                    var kpaPressure = PressureUnit.ConvertFromKPa(newValue, unit);
                    // The value is formatted with the S2 supply's decimal count.
                    var vacuum = XConvert.ToString(kpaPressure, ServiceManager.GetGasS2Decimals(), true);
                    tuneRange = vacuum + " " + unitText;
                    #endregion
                }
            }
            return new NngStringModel(tuneRange);
        }

        /// <summary>
        /// 恢复出厂调校
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        static NngBooleanModel RestoreAutoTune(NngCommMsg msg)
        {
            // After a successful restore, the manufacturer's tuning date is copied into the user
            // role so both dates agree. If that date cannot be read, the user date is left
            // unchanged. Only the restore result is returned, and the date copy's outcome is not
            // part of the reply.
            var rt = false;

            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                // The liquid board restores calibration on channel 0, the same channel used for
                // self calibration above.
                rt = LiquidControlBoard.Commands.RestoreCalibration(0);
                if (rt)
                {
                    if (LiquidControlBoard.Commands.GetSelfCalibrationDate(0, CalibrationRole.Manufacturer, out var date))
                        LiquidControlBoard.Commands.SetSelfCalibrationDate(0, CalibrationRole.User, date);
                }
            }
            else
            {
                rt = IXVOTRA.BLL.Controller.Gas.Board.GasControlBoard.Commands.RestoreAutoTuneToFactory();
                if (rt)
                {
                    if (GasControlBoard.Commands.GetAutoTuningTime(CalibrationRole.Manufacturer, out var date))
                        IXVOTRA.BLL.Controller.Gas.Board.GasControlBoard.Commands.SetAutoTuningTime(CalibrationRole.User, date);
                }

            }

            return new NngBooleanModel(rt);
        }
        #endregion

        #endregion

        #region 4.5.4. 标定管理界面

        /// <summary>
        /// 删除校准记录
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        static NngBooleanModel DeleteCalibrationRecords(NngCommMsg arg)
        {
            // Value and IsMfr from the request select which record set DataManager deletes.
            var type = arg.GetNngModel<NngCalibrationRecordType>();

              DataManager.DeleteCalibrationRecord(type.Value,type.IsMfr);

            // The reply is true whenever DeleteCalibrationRecord returns without throwing. Its own
            // outcome is not inspected.
            return new NngBooleanModel(true);
        }

        static NngCalibrationRecords ReadCalibrationRecords(NngCommMsg arg)
        {
            var type = arg.GetNngModel<NngCalibrationRecordType>();

            // Records are read for the requested type, with IsMfr choosing manufacturer or user
            // records. A null result produces a reply with an empty record list.
            var recs = DataManager.GetCalibrationRecords(type.Value ,type.IsMfr);

            var calReleds = new NngCalibrationRecords();
            if (recs != null)
            {
                foreach (var rec in recs)
                {
                    var calRecord = new NngCalibrationRecord();
                    calRecord.ID = rec.ID;
                    // The stored Range text is sent as the record's Name. SaveCalibrationRecord
                    // maps Name back into Range, so the two stay symmetric.
                    calRecord.Name = rec.Range;
                    calRecord.CalibrationDate = rec.CalibrationTime;
                    // Each indicating/standard value pair is copied in stored order, keeping the
                    // pairing between the two readings.
                    foreach (var value in rec.CalibrationValues)
                    {
                        calRecord.CalibrationValues.Add(new NngCalibrationValues() { IndicatingValues = value.IndicatingValues, StandardValues = value.StandardValues });
                    }
                    calReleds.CalRecords.Add(calRecord);
                }
            }

            return calReleds;
        }

        static NngBooleanModel SaveCalibrationRecord(NngCommMsg arg)
        {
            // A request that decodes to null is answered with false and nothing is stored.
            var model = arg.GetNngModel<NngCalibrationRecord>();
            if (model != null)
            {
                
                var rec = new CalibrationRecord();
                rec.ID = model.ID;
                rec.CalibrationTime = model.CalibrationDate;
                rec.Range = model.Name ;
                // The record type's Value is stored on the record itself, while IsMfr is passed
                // separately to DataManager to pick the manufacturer or user store.
                rec.type = model.RecordType.Value;
                foreach (var value in model.CalibrationValues)
                {
                    rec.CalibrationValues.Add(new CalibrationValue() { IndicatingValues = value.IndicatingValues, StandardValues = value.StandardValues });
                }

                // The record's ID comes from the client unchanged. How an existing ID is handled
                // is left to DataManager.
                DataManager.SaveCalibrationRecord(rec,model.RecordType.IsMfr);

                return new NngBooleanModel(true);
            }

            return new NngBooleanModel(false);

        }



        #endregion

        #endregion

        #endregion
    }
}
