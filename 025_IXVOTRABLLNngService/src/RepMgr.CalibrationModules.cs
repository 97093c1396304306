/*
 * Answers calibration requests that arrive as NNG messages for the pressure modules on the
 * controller board. One request lists the online modules that can be calibrated, with their units
 * and ranges. The other handlers each decode an argument model from the message and resolve the
 * target through ServiceManager.GetPressureModuleByModuleIndex. They then call that module's
 * PMCommands to zero it, reset its zero, restore it or read its calibration state, dates and
 * points, and wrap the outcome in a reply model. CheckAutoCalibratioAccuracy combines CheckRange
 * and ReadModuleCalPointList to pick a range of the first external module whose accuracy can serve
 * as a reference. The last pair copies calibration reminder settings between UserConfigManager and
 * the reply and request models.
 */
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Module;

using IXVOTRA.DataCenter;
using System;
using System.Linq;
using System.Collections.Generic;
using Obdalio.Business;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Obdalio.Log;
using Obdalio.Message.NNG;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.OS.Network;
using IXVOTRA.Common;
using IXVOTRA.Platform;
using Obdalio.Platform.Elsaro;
using IXVOTRA.BLL.App.Steps;
using CommMsg = Obdalio.Message.NNG.CommMsg.NngCommMsg;
using System.Text;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Electrical;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;

namespace IXVOTRA.BLL.NngService
{
    partial class RepMgr
    {
        #region 屏显校准
        /// <summary>
        /// Modules are appended in a fixed order: the internal main module or modules for the board
        /// kind, then the first external module, then the atmospheric/secondary module. Offline
        /// modules are left out, so the list can be empty.
        /// </summary>
        private static NngCalibrationPMs GetCalibrationPMs(NngCommMsg msg)
        { 
            var pms = new NngCalibrationPMs();  
            ProductFeatureConfig productFeatureConfig;

            // A liquid board contributes only its PMH module, while a gas board can contribute
            // both PMH and PML.
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                #region 内部主表-----液位主板进程
                if (LiquidControlBoard.Instance.IPMH.IsOnline)
                {
                    var ipmH = LiquidControlBoard.Instance.IPMH;
                    pms.Modules.Add(GetCalibrationPM(ipmH, BoardPMType.PMH));
                }
                #endregion

            }
            else //流量计主板类型
            {
                #region 内部主表-----气体主板进程
                if (GasControlBoard.Instance.IPMH.IsOnline)
                {
                    //内置数字表
                    var ipmH = GasControlBoard.Instance.IPMH;
                    pms.Modules.Add(GetCalibrationPM(ipmH, BoardPMType.PMH));
                }
                if (GasControlBoard.Instance.IPML.IsOnline)//也只支持PGH+PGL组列
                {
                    //内置数字表
                    var gp = GasControlBoard.Instance.IPML;
                    pms.Modules.Add(GetCalibrationPM(gp, BoardPMType.PML));

                }
                #endregion

            }

            #region 外部主表
            // Only the first external module is considered. The null and Count checks run before
            // the index access, so a missing or empty list skips this section.
            if (ServiceManager.Controller.Board.ExternalModules != null && ServiceManager.Controller.Board.ExternalModules.Count > 0 && ServiceManager.Controller.Board.ExternalModules[0].IsOnline)
            {
                var extr = ServiceManager.Controller.Board.ExternalModules[0];
                pms.Modules.Add(GetCalibrationPM(extr, BoardPMType.ExtA));
            }
            #endregion

            productFeatureConfig = MfrConfigManager.GetProductFeatureConfig();
            #region 大气压/内部副表
            if (ServiceManager.Controller.Board.ATMRefModule.IsOnline)
            {
                var ipcatm = ServiceManager.Controller.Board.ATMRefModule;
                // The same ATMRefModule is tagged BPM when it is an inner module and ATM
                // otherwise.
                pms.Modules.Add(GetCalibrationPM(ipcatm, ipcatm.IsInnerModule ? BoardPMType.BPM : BoardPMType.ATM));

                //关于内部副表，需要单独读取
                if (!ipcatm.IsInnerModule && (ServiceManager.Controller.Board.Feature.BoardCategory == ControlBoardCategory.Extension || ServiceManager.Controller.Board.Feature.BoardCategory == ControlBoardCategory.LiveGas))
                {
                    //液体不用处理 
                    var pmd = GasControlBoard.Instance.InnerBPM;
                    // When the ATM reference is external and the board category is Extension or
                    // LiveGas, the gas board's InnerBPM is added as a BPM entry as well, so the
                    // reply can hold both an ATM and a BPM entry. This happens only inside the
                    // ATMRefModule.IsOnline branch, and InnerBPM's own online state isn't checked
                    // here.
                    pms.Modules.Add(GetCalibrationPM(pmd, BoardPMType.BPM));
                }
            }
            #endregion 


            return pms;
        }

        /// <summary>
        /// Needs an online first external module to act as the reference; without one it returns
        /// false before the message is read. The module under test comes from the message's
        /// ModuleIndex, and its accuracy is taken from its selected functional item.
        /// </summary>
        private static NngBooleanModel CheckAutoCalibratioAccuracy(NngCommMsg msg)
        {
            TelveriaPressureModule extPM = null;
            if (ServiceManager.Controller.Board.ExternalModules != null && ServiceManager.Controller.Board.ExternalModules.Count > 0 && ServiceManager.Controller.Board.ExternalModules[0].IsOnline)
            {
                extPM = ServiceManager.Controller.Board.ExternalModules[0];
            }
            else
                return new(false);
            bool isOk = false;
            var arg = msg.GetNngModel<NngCalModule>();
            var detectPM = ServiceManager.GetPressureModuleByModuleIndex(arg.ModuleIndex);
            var detectAccuracy = detectPM.Channel.SelectedFunctionalItem.Range.Accuracy;
            // The points come from ReadModuleCalPointList, the default calibration points
            // formatted as strings in the channel unit of the module under test. They are parsed
            // back below, and a point that fails double.TryParse is skipped rather than failing
            // the range.
            var pointResult = ReadModuleCalPointList(msg);
            // The reference module's ranges are tried in order, and the first one that covers the
            // module under test and passes every point is the one kept. isOk is reset for each
            // covering range, and the method returns false when no range passes.
            foreach (var standFunItem in extPM.Channel.FunctionalItems)
            {
                var standAccuracy = standFunItem.Range.Accuracy;
                if (CheckRange(standFunItem, detectPM) && pointResult.IsOK && pointResult.PointList.Count > 0)
                {
                    isOk = true;
                    for (int i = 0; i < pointResult.PointList.Count; i++)
                    {
                        if (double.TryParse(pointResult.PointList[i], out double value))
                        {
                            // At each point, the absolute error allowed by the reference range is
                            // compared with the error allowed by the module under test. The latter
                            // is converted into the reference range's unit first. For example, at
                            // one point the reference may allow 0.05 and the module 0.1 in the
                            // same unit, so the point passes; a reference allowance of 0.2 would
                            // fail it and end this range.
                            var standAcr = standAccuracy.GetAccuracyAbsValue(standFunItem.Range, value);
                            var detectAcr = detectAccuracy.GetAccuracyAbsValue(detectPM.Channel.Range, value);
                            detectAcr = Units.Convert(detectAcr, detectPM.Channel.Range.Unit, standFunItem.Range.Unit);
                            if (standAcr != double.NaN && detectAcr != double.NaN && standAcr <= detectAcr)
                            {
                                continue;
                            }
                            else
                            {
                                isOk = false;
                                break;
                            }
                        }
                    }
                    if (isOk)
                    {
                        // Choosing the range is a side effect on the reference module: its
                        // functional item is switched to the passing range and auto-range is
                        // turned on, and the break keeps the first range that passed.
                        extPM.Channel.SetFunctionalItem(standFunItem);
                        extPM.Channel.SetIsAutoRangeEnabled(true);
                        break;
                    }
                }
            }

            return new(isOk);

        }

        /// <summary>
        /// Converts the union range LRV and URV of the module under test from its own unit (held in
        /// standPType) into the unit of the reference item's range (held in detectPUnit). It then
        /// requires that converted span to lie inside the reference range, with equal ends counting
        /// as inside. For example, 0..100 kPa becomes 0..0.1 MPa and fits a 0..1 MPa item, but not
        /// a 0..0.05 MPa one.
        /// </summary>
        private static bool CheckRange(IFunctionalItem standFunItem, TelveriaPressureModule detectPM)
        {
            var standPType = detectPM.Channel.UnionRange.Unit;
            var detectPUnit = standFunItem.Range.Unit;

            var detectLrv = Units.Convert(detectPM.Channel.UnionRange.LRV, standPType, detectPUnit);
            var detectUrv = Units.Convert(detectPM.Channel.UnionRange.URV, standPType, detectPUnit);
            //需要判断量程是否匹配到了（标表压力量程覆盖待检压力量程）--满足一个量程即可
            return detectLrv >= standFunItem.Range.LRV && detectUrv <= standFunItem.Range.URV;
        }

        /// <summary>
        /// 转换为NngCalibrationPM
        /// </summary>
        private static NngCalibrationPM GetCalibrationPM(TelveriaPressureModule pm, BoardPMType pMType)
        {
            //获取工作量程对应的压力单位
            var fItem = pm.Channel.SelectedPressureFunctionalItem;
            // Every value reported for the module is expressed in the unit of the selected
            // pressure functional item, so the ranges of other items are converted into it below.
            var innerPType = pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType;

            var pUnit = fItem.PUnit;

            // A gauge inner pressure type shown in a special unit gets ".a" appended to the unit
            // name. A unit named X becomes "X.a", and any other combination uses the bare name.
            // The same rule appears in ReadCalPointList and ReadModuleCalPointList.
            var unitText = innerPType == PressureType.Gauge && pUnit.PUnitType == PressureUnitType.SpecialUnit ? $"{pUnit.Name}.a" : pUnit.Name;

            //获取内部设置的量程
            var calibrationPM = new NngCalibrationPM
            {
                PMType = pMType,
                ModuleIndex = (int)pMType,
                Id = pm.Id,
                UnitText = unitText,
                UnitID = pUnit.Id,
                Lrv = Math.Round((double)Units.Convert(pm.Channel.UnionRange.LRV, pm.Channel.UnionRange.Unit, pUnit), 2),
                Urv = Math.Round((double)Units.Convert(pm.Channel.UnionRange.URV, pm.Channel.UnionRange.Unit, pUnit), 2),
                InnerPType = pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType,
                IsMultiRange = pm.Channel.IsMultirange,
                IsInnerModule = pm.IsInnerModule,
                Accuracy = pm.Channel.UnionRange.Accuracy.ToString(),
            };

            // Collects the inner range of every pressure functional item as text, each entry
            // preceded by "、", and fills Ranges in the same order. The Lrv/Urv above are rounded
            // to two decimals, whereas the LRV/URV of each entry here keep full precision and are
            // rounded to seven places only for the text.
            var innerRangText = new StringBuilder();
            foreach (var item in pm.Channel.PressureFunctionalItems)
            {
                var digits = item.InnerRange.Digits;
                var pressureType = item.InnerRange.PUnit;
                // Each inner range is converted from its own unit into the selected item's unit,
                // so every range text can end with the same unitText. The text uses
                // InnerRange.Digits while the range entry stores item.Digits. A missing inner
                // accuracy becomes an empty string.
                var lrv = Unit.Convert(item.InnerRange.LRV, pressureType, pUnit);
                var urv = Unit.Convert(item.InnerRange.URV, pressureType, pUnit);
                var rangeText = XConvert.ToRangeString(Math.Round(lrv, 7), Math.Round(urv, 7), digits) + " " + unitText;

                innerRangText.Append("、").Append(rangeText);
                calibrationPM.Ranges.Add(new NngCalibrationPMRange
                {
                    LRV = lrv,
                    URV = urv,
                    RangeText = rangeText,
                    PType = item.InnerRange.PType,
                    Digits = item.Digits,
                    PUnitId = pUnit.Id,
                    Accuracy = item.InnerRange.Accuracy?.ToString() ?? string.Empty,
                    LogicalId = item.LogicalId
                });
            }
            // Drops the leading separator, so two ranges read "A、B". The length check keeps Remove
            // from throwing when the module has no pressure functional items.
            if (innerRangText.Length > 0)
                innerRangText.Remove(0, 1);
            calibrationPM.InnerRangText = innerRangText.ToString();
            return calibrationPM;
        }

        /// <summary>
        /// Zeroing takes one of three paths. The module currently under control is zeroed through
        /// the controller, the first external module of a gas board goes through SetGasExtPMZero,
        /// and any other module gets its own Zero command. The controlling-module test comes first,
        /// so a module that is both controlling and external takes the controller path. An index
        /// that resolves to no module gives false.
        /// </summary>
        private static NngBooleanModel SetZeroByModule(NngCommMsg msg)
        {
            var arg = msg.GetNngModel<NngIntgerModel>();
            var pm = ServiceManager.GetPressureModuleByModuleIndex(arg.IntgerValue);
            var result = false;
            if (pm != null)
            {
                if (pm == ServiceManager.Controller.Board.ControllingModule)
                {
                    result = ServiceManager.Controller.Zero();
                }
                else if (!ServiceManager.Controller.Board.IsLiquidControl && pm == IXVOTRA.BLL.Controller.Gas.Board.GasControlBoard.Instance.ExternalModules?.FirstOrDefault())
                {
                    result = SetGasExtPMZero();
                }
                else
                {
                    result = pm.PMCommands.Zero();
                }
            }
            else
                result = false;
            return new(result);

        }
        /// <summary>
        /// Forwards to the module's ResetZero command; an unknown module index gives false.
        /// </summary>
        private static NngBooleanModel ResetZero(NngCommMsg msg)
        {
            var arg = msg.GetNngModel<NngIntgerModel>();
            var pm = ServiceManager.GetPressureModuleByModuleIndex(arg.IntgerValue);
            var result = false;
            if (pm != null)
                result = pm.PMCommands.ResetZero();
            else
                result = false;
            return new(result);

        }

        /// <summary>
        /// The Role in the request selects which calibration set the module restores; an unknown
        /// module index gives false.
        /// </summary>
        private static NngBooleanModel Restore(NngCommMsg msg)
        {
            var arg = msg.GetNngModel<NngCalModule>();

            var pm = ServiceManager.GetPressureModuleByModuleIndex(arg.ModuleIndex);
            bool result;
            if (pm != null)
                result = pm.PMCommands.Restore(arg.Role);
            else
                result = false;
            return new(result);
        }

        /// <summary>
        /// Whether the multi-range query is used depends on the request's IsMultiRange flag, not on
        /// the module's channel. The out values are copied into the reply even when the call
        /// reports failure, and IsOK carries that result.
        /// </summary>
        private static NngCalibrationState GetCalState(NngCommMsg msg)
        {
            var calState = new NngCalibrationState();
            var arg = msg.GetNngModel<NngCalModule>();
            var pm = ServiceManager.GetPressureModuleByModuleIndex(arg.ModuleIndex);
            if (pm != null)
            {
                bool manufacturer, user;
                int pointCount;
                if (arg.IsMultiRange)
                    calState.IsOK = pm.PMCommands.GetCalState_MultiRange(out manufacturer, out user, out pointCount);
                else
                    calState.IsOK = pm.PMCommands.GetCalState(out manufacturer, out user, out pointCount);

                calState.Manufacturer = manufacturer;
                calState.User = user;
                calState.CalPointCount = pointCount;
            }
            else
                calState.IsOK = false;
            return calState;
        }
        /// <summary>
        /// Returns an empty string both when the module is not found and when the date can't be
        /// read, so the caller sees no difference between those cases.
        /// </summary>
        private static NngStringModel GetCalDate(NngCommMsg msg)
        {
            var arg = msg.GetNngModel<NngCalModule>();
            var pm = ServiceManager.GetPressureModuleByModuleIndex(arg.ModuleIndex);
            var dataString = new NngStringModel(string.Empty);
            if (pm != null && pm.PMCommands.GetCalDate(arg.Role, out var calDate))
            {
                dataString.StringValue = calDate;
            }
            return dataString;
        }


        /// <summary>
        /// Works out the calibration role itself instead of taking it from the request. For a
        /// multi-range channel, a failed multi-range state query falls back to the single-range
        /// query.
        /// </summary>
        private static NngStringModel GetCalDateWithoutRole(NngCommMsg msg)
        {
            var arg = msg.GetNngModel<NngIntgerModel>();
            var pm = ServiceManager.GetPressureModuleByModuleIndex(arg.IntgerValue);
            var dataString = new NngStringModel(string.Empty);
            if (pm != null)
            {
                bool isMfr = false;
                bool isUser = false;
                int pointCount = 0;
                bool calDataOk = false;
                if (pm.Channel.IsMultirange)
                {
                    if (!pm.PMCommands.GetCalState_MultiRange(out isMfr, out isUser, out pointCount))
                        pm.PMCommands.GetCalState(out isMfr, out isUser, out pointCount);
                }
                else
                {
                    pm.PMCommands.GetCalState(out isMfr, out isUser, out pointCount);
                }
                // User points take priority: the role is User when any exist and Manufacturer
                // otherwise.
                CalibrationRole calRole = isUser ? CalibrationRole.User : CalibrationRole.Manufacturer;
                // Only point 1 of pointCount is read, and its values are not used. A failed read
                // serves as a check that stored calibration data exists, and the method then
                // returns an empty date.
                calDataOk = pm.Channel.IsMultirange ? pm.PMCommands.ReadCalData_MultiRange(calRole, pointCount, 1, out float refValueValue, out float pvValue)
                    : pm.PMCommands.ReadCalData(calRole, pointCount, 1, out refValueValue, out pvValue);
                if (!calDataOk)
                {
                    return dataString;
                }
                if (isUser) //如果有用户点，则优先获取用户点
                {
                    if (pm.PMCommands.GetCalDate(CalibrationRole.User, out var userCalDate))
                    {
                        dataString.StringValue = userCalDate;
                    }
                }
                // The manufacturer date is used only when the user date is absent or unreadable
                // and manufacturer points exist; otherwise the reply stays an empty string.
                if (string.IsNullOrEmpty(dataString.StringValue))
                {
                    if (isMfr) //如果有出厂点，且用户点不存在其校准日期，则获取出厂点。
                    {
                        if (pm.PMCommands.GetCalDate(CalibrationRole.Manufacturer, out var mfrCalDate))
                        {
                            dataString.StringValue = mfrCalDate;
                        }
                    }
                }
            }
            return dataString;
        }

        /// <summary>
        /// IsOK means only that the module was found and no exception occurred. The point list is
        /// left empty when the module doesn't support reading calibration data or its state query
        /// fails. The unit text here is built from the channel's PUnit, not from the selected
        /// functional item.
        /// </summary>
        private static NngCalPointList ReadCalPointList(NngCommMsg msg)
        {
            var calList = new NngCalPointList();
            try
            {
                var arg = msg.GetNngModel<NngCalModule>();
                var pm = ServiceManager.GetPressureModuleByModuleIndex(arg.ModuleIndex);
                if (pm != null)
                {
                    if (pm.PMCommands.GetCalDate(arg.Role, out string calibrationDate))
                    {
                        calList.CalDate = calibrationDate;
                    }
                    var pUnit = pm.Channel.PUnit;
                    var innerPType = pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType;
                    calList.UnitText = innerPType == PressureType.Gauge && pUnit.PUnitType == PressureUnitType.SpecialUnit ? $"{pUnit.Name}.a" : pUnit.Name;

                    if (pm.Feature.IsCalibrationDataReadSupport)
                    {
                        // Passes the same message to GetCalState, so the point count comes from
                        // the same module, and its multi-range choice follows the same
                        // IsMultiRange flag used for the reads below.
                        var state = GetCalState(msg);
                        var calCount = 0;
                        if (state.IsOK)
                        {
                            calCount = state.CalPointCount;
                            float refValueValue = Single.NaN;
                            float pvValue = Single.NaN;


                            // Points are numbered from 1 to calCount. A point whose read fails is
                            // skipped, so the list can hold fewer than calCount entries. Stored
                            // reference and measured values are in kPa and are converted to the
                            // channel unit before formatting.
                            for (int i = 0; i < calCount; i++)
                            {
                                var result = arg.IsMultiRange ? pm.PMCommands.ReadCalData_MultiRange(arg.Role, calCount, i + 1, out refValueValue, out pvValue)
                                    :
                                     pm.PMCommands.ReadCalData(arg.Role, calCount, i + 1, out refValueValue, out pvValue);
                                if (result)
                                {

                                    var point = new NngCalPoint();
                                    point.RefValue = XConvert.ToString((double)Units.Convert(refValueValue, PressureUnit.kPa, pm.Channel.PUnit),
                                        pm.Channel.SelectedPressureFunctionalItem.Range.Digits, pm.Channel.Range.Digits, pm.Channel.SelectedPressureFunctionalItem.Range.Option.DigitsMax);
                                    point.CalValue = XConvert.ToString((double)Units.Convert(pvValue, PressureUnit.kPa, pm.Channel.PUnit),
                                        pm.Channel.SelectedPressureFunctionalItem.Range.Digits, pm.Channel.Range.Digits, pm.Channel.SelectedPressureFunctionalItem.Range.Option.DigitsMax);
                                    calList.PointList.Add(point);
                                }
                            }
                        }

                    }

                    calList.IsOK = true;
                }
                else
                {
                    calList.IsOK = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and marks the reply as failed; points added before the
                // exception stay in the list.
                calList.IsOK = false;
                LogHelper.Error(ex);
            }

            return calList;
        }

        /// <summary>
        /// Reads nothing from the device. It takes the default calibration points that
        /// PressureHelper derives in kPa from the channel, converts each to the channel unit and
        /// formats it as a string. Low and High are the union range in the selected item's unit,
        /// rounded to two decimals.
        /// </summary>
        private static NngModuleCalPointList ReadModuleCalPointList(NngCommMsg msg)
        {
            var calList = new NngModuleCalPointList();
            try
            {
                var arg = msg.GetNngModel<NngCalModule>();
                var pm = ServiceManager.GetPressureModuleByModuleIndex(arg.ModuleIndex);
                if (pm != null)
                {
                    //获取工作量程对应的压力单位
                    var fItem = pm.Channel.SelectedPressureFunctionalItem;
                    var pUnit = fItem.PUnit;
                    var innerPType = pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType;
                    calList.UnitText = innerPType == PressureType.Gauge && pUnit.PUnitType == PressureUnitType.SpecialUnit ? $"{pUnit.Name}.a" : pUnit.Name;
                    calList.Low = Math.Round((double)Units.Convert(pm.Channel.UnionRange.LRV, pm.Channel.UnionRange.Unit, pUnit), 2);
                    calList.High = Math.Round((double)Units.Convert(pm.Channel.UnionRange.URV, pm.Channel.UnionRange.Unit, pUnit), 2);
                    var points = PressureHelper.GetDefaultCalibrationPointsWithkPa(pm.Channel);
                    foreach (var point in points)
                    {
                        calList.PointList.Add(XConvert.ToString(
                            Units.Convert(point, PressureUnit.kPa, pm.Channel.PUnit),
                            pm.Channel.SelectedPressureFunctionalItem.Range.Digits,
                            pm.Channel.UnionRange.Decimals,
                            pm.Channel.SelectedPressureFunctionalItem.Range.Option.DigitsMax));
                    }
                    calList.IsOK = true;
                }
                else
                {
                    calList.IsOK = false;
                }
            }
            catch (Exception ex)
            {
                calList.IsOK = false;
                LogHelper.Error(ex);
            }

            return calList;
        }

        /// <summary>
        /// Copies Enable, Type, RemindDate and RemindDays for each of the three reminder groups
        /// (inner, external and ATM) from the stored user configuration into the reply.
        /// </summary>
        private static NngModuleCalibrationRemind GetModuleCalibrationRemindConfig(CommMsg msg)
        {
            var conifg = UserConfigManager.GetCalibrationRemindConfig();
            NngModuleCalibrationRemind nngModuleCalibrationRemind = new NngModuleCalibrationRemind();
            nngModuleCalibrationRemind.InnerModuleRemindTime.Enable = conifg.InnerModuleRemindTime.Enable;
            nngModuleCalibrationRemind.InnerModuleRemindTime.Type = conifg.InnerModuleRemindTime.Type;
            nngModuleCalibrationRemind.InnerModuleRemindTime.RemindDate = conifg.InnerModuleRemindTime.RemindDate;
            nngModuleCalibrationRemind.InnerModuleRemindTime.RemindDays = conifg.InnerModuleRemindTime.RemindDays;
            nngModuleCalibrationRemind.ExterModuleRemindTime.Enable = conifg.ExterModuleRemindTime.Enable;
            nngModuleCalibrationRemind.ExterModuleRemindTime.Type = conifg.ExterModuleRemindTime.Type;
            nngModuleCalibrationRemind.ExterModuleRemindTime.RemindDate = conifg.ExterModuleRemindTime.RemindDate;
            nngModuleCalibrationRemind.ExterModuleRemindTime.RemindDays = conifg.ExterModuleRemindTime.RemindDays;
            nngModuleCalibrationRemind.ATMModuleRemindTime.Enable = conifg.ATMModuleRemindTime.Enable;
            nngModuleCalibrationRemind.ATMModuleRemindTime.Type = conifg.ATMModuleRemindTime.Type;
            nngModuleCalibrationRemind.ATMModuleRemindTime.RemindDate = conifg.ATMModuleRemindTime.RemindDate;
            nngModuleCalibrationRemind.ATMModuleRemindTime.RemindDays = conifg.ATMModuleRemindTime.RemindDays;
            return nngModuleCalibrationRemind;
        }
        /// <summary>
        /// Starts from the loaded configuration, overwrites the same four fields of each group with
        /// the request's values and saves it. The reply carries the result of
        /// SetCalibrationRemindConfig.
        /// </summary>
        private static NngBooleanModel SetModuleCalibrationRemindConfig(CommMsg msg)
        {
            var arg = msg.GetNngModel<NngModuleCalibrationRemind>();
            var conifg = UserConfigManager.GetCalibrationRemindConfig();
            conifg.ATMModuleRemindTime.Enable = arg.ATMModuleRemindTime.Enable;
            conifg.ATMModuleRemindTime.Type = arg.ATMModuleRemindTime.Type;
            conifg.ATMModuleRemindTime.RemindDate = arg.ATMModuleRemindTime.RemindDate;
            conifg.ATMModuleRemindTime.RemindDays = arg.ATMModuleRemindTime.RemindDays;

            conifg.InnerModuleRemindTime.Enable = arg.InnerModuleRemindTime.Enable;
            conifg.InnerModuleRemindTime.Type = arg.InnerModuleRemindTime.Type;
            conifg.InnerModuleRemindTime.RemindDate = arg.InnerModuleRemindTime.RemindDate;
            conifg.InnerModuleRemindTime.RemindDays = arg.InnerModuleRemindTime.RemindDays;

            conifg.ExterModuleRemindTime.Enable = arg.ExterModuleRemindTime.Enable;
            conifg.ExterModuleRemindTime.Type = arg.ExterModuleRemindTime.Type;
            conifg.ExterModuleRemindTime.RemindDate = arg.ExterModuleRemindTime.RemindDate;
            conifg.ExterModuleRemindTime.RemindDays = arg.ExterModuleRemindTime.RemindDays;

            return new(UserConfigManager.SetCalibrationRemindConfig(conifg));
        }
        #endregion
    }
}
