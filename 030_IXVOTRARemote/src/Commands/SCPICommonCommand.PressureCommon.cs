/*
 * Registers the pressure-related SCPI commands with the shared command table and implements the
 * handlers that serve them, turning request parameters into ModuleAPI and ControllerAPI calls and
 * formatting replies as comma- and ampersand-separated text. Initialize_PressureCommon has to run
 * before any of these routes can match a request. Each handler takes a CommandRequest; those with
 * a <ModuleID> first pass the parameters through CheckModuleIdParam and return its error unchanged
 * on failure. They answer with a text CommandResponse, CommandResponse.Success, or an error code.
 * The calibration handlers pick a CalibrationRole by looking up the second parameter in user_Pwds
 * and then mfc_Pwds. The live-value query gathers every present sensor reading from the
 * controller's live data and converts it into the controller's current unit.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using System;
using System.Linq;
using System.Text;
using Obdalio.Core;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;
using Math = System.Math;

namespace IXVOTRA.Remote.Commands
{
    internal static partial class SCPICommonCommand
    {
        /// <summary>
        /// 初始化校准/读数板
        /// </summary>
        public static void Initialize_PressureCommon()
        {
            // Binds each SCPI route template to its handler. The upper-case part of each keyword
            // is the SCPI short form, and names in angle brackets are positional parameters that
            // reach the handler through request.ParameterInfo.Params. Because of the
            // null-conditional call, nothing is registered while s_SCPIEntity is null.
            s_SCPIEntity?.Commands.AddCommands(
                new(@"PRESsure:MODule:UNIT? <ModuleID>", GetPressureUnit),
                new(@"PRESsure:MODule:UNIT <ModuleID>,<UNIT>", SetPressureUnit),
                new(@"PRESsure:MODule:UNIT:LIST?", GetPressureUnitList),
                new(@"PRESsure:MODule:RESOlution? <ModuleID>", GetPressureResolution),
                new(@"PRESsure:MODule:RESOlution <ModuleID>,<VALUE>", SetPressureResolution),
                new(@"PRESsure:MODule:PTYPe? <ModuleID>", GetModulePressureType),
                new(@"PRESsure:MODule:ZERO <ModuleID>", ZeroPressureModule),
                new(@"PRESsure:MODule:ZERO:CANCel <ModuleID>", CancelZeroPressureModule),
                new(@"PRESsure:MODule:RANGe? <ModuleID>", GetPressureModuleRange),
                new(@"PRESsure:RANGe:LIST?", GetPressureModuleRangeList),
                new(@"PRESsure:RANGe:INDEx <INDEX>", SetPressureRange),
                new(@"PRESsure:RANGe:INDEx?", GetPressureRangeIndex),
                new(@"PRESsure:RANGe:MODE <MODE>", SetPressureRangeMode),
                new(@"PRESsure:RANGe:MODE?", GetPressureRangeMode),
                new(@"PRESsure:MODule:MULTirange? <ModuleID>", IsPressureModuleMultiRange),
                new(@"PRESsure:MODule:ONLIne? <ModuleID>", IsPressureModuleOnline),
                new(@"PRESsure:MODule:CALibration? <ModuleID>,<item>", GetPressureModuleCalibration),
                new(@"PRESsure:MODule:CALibration <ModuleID>,<item>,<count>,<points>,<values>,<year>,<month>,<day>", SetPressureModuleCalibration),
                new(@"PRESsure:MODule:CALibration:RESEt <ModuleID>,<item>", ResetPressureModuleCalibration),
                new(@"PRESsure:MODule:INFO? <ModuleID>", GetPressureModuleInfo),
                new(@"PRESsure:MODule:FILTer? <ModuleID>", GetFilter),
                new(@"PRESsure:MODule:FILTer <ModuleID>,<VALUE>", SetFilter),
                new(@"PRESsure:MODUle:VALUes?", GetModulePressureValues)
                );
        }

        /// <summary>
        /// Lists the units of the current range as comma-separated entries of the form
        /// name&amp;enabled&amp;customized, with each flag written as 1 or 0. For example, an
        /// enabled built-in unit followed by a disabled custom one gives
        /// "&lt;name1&gt;&amp;1&amp;0,&lt;name2&gt;&amp;0&amp;1".
        /// </summary>
        private static CommandResponse GetPressureUnitList(CommandRequest request)
        {
            // The list comes from the current range, not from a specific module, which is why no
            // module id is taken.
            NngUnits units = ModuleAPI.GetCurrentRangeUnits();
            System.Text.StringBuilder sb = new();
            string result = string.Empty;
            foreach (NngUnit unit in units.Units)
            {
                // The second flag of an entry is IsCustomized (1 = customized), and the first flag
                // is Enable.
                int type = unit.IsCustomized ? 1 : 0;
                int local = unit.Enable ? 1 : 0;
                sb.Append($"{unit.CommunicationName}&{local}&{type},");
            }
            // With no units the builder stays empty and the reply is the empty string. Otherwise
            // the trailing comma left by the loop is trimmed off.
            if (sb.Length > 0)
                result = sb.ToString().TrimEnd(',');
            return new(result);
        }

        /// <summary>
        /// 读取所有模块的压力值并返回
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetModulePressureValues(CommandRequest request)
        {
            // Any exception raised while reading or formatting live data is reported as
            // HardwarError rather than reaching the caller.
            try
            {
                NngLiveData liveData = ControllerAPI.GetNngLiveData();
                // If there is no live data or no real-time block, no values can be formatted, so a
                // hardware error is returned.
                if (liveData?.RealTimeInfo == null)
                    return new CommandResponse(ExecutionError.HardwarError);
                // All sensor readings are converted into the controller's current unit, cur_unit,
                // so every field in the reply shares one unit name.
                PressureUnit cur_unit = Units.GetUnitById(liveData.UnitID) as PressureUnit;
                // The ".a" suffix is added to the unit name only when the pressure type is Gauge
                // and the unit is a SpecialUnit. This field is used for the values that are
                // written without conversion.
                string unit = liveData.PType == PressureType.Gauge && cur_unit.PUnitType == PressureUnitType.SpecialUnit ?
                    $"{cur_unit.CommunicationName}.a" : $"{cur_unit.CommunicationName}";
                StringBuilder sb = new();
                NngRealTimeInfo info = liveData.RealTimeInfo;
                // The reply layout depends on the board type. A Liquid board sends seven
                // &-separated fields: IPML, IPMH, Pctl, Pin, Accumulator, Baro, ExtPM. Any other
                // board sends six: IPML, IPMH, S1, S2, Baro, ExtPM. Each field is "value,unit", or
                // a lone "," when that sensor is absent, so field positions never shift.
                if (liveData.BoardType == ControllerBoardType.Liquid)
                {
                    // The bits of PMStatus mark which optional sensors have data: 0x2 for IPML,
                    // 0x1 for IPMH, 0x4 for Baro and 0x8 for ExtPM. For example, PMStatus 0x6
                    // fills IPML and Baro and writes "," for IPMH and ExtPM.
                    if ((liveData.PMStatus & 0x2) == 0x2)
                    {
                        // The reading arrives in its own unit (IPML_UnitId) and is converted from
                        // that unit into cur_unit.
                        PressureUnit uo = Units.GetUnitById(info.IPML_UnitId) as PressureUnit;
                        PressureType ptyp = info.IPML_PType;
                        double value = PressureUnit.Convert(info.IPML_PValue, uo, cur_unit);
                        // Here the ".a" rule uses the sensor's own pressure type together with the
                        // controller's unit.
                        string uname = ptyp == PressureType.Gauge && cur_unit.PUnitType == PressureUnitType.SpecialUnit ?
                            $"{cur_unit.CommunicationName}.a" : $"{cur_unit.CommunicationName}";
                        // The value is rounded to six decimals; for example, 101.3250004 is
                        // written as 101.325.
                        sb.Append($"{Math.Round(value, 6)},{uname}").Append("&");
                    }
                    else { sb.Append($",").Append("&"); }
                    if ((liveData.PMStatus & 0x1) == 0x1)
                    {
                        PressureUnit uo = Units.GetUnitById(info.IPMH_UnitId) as PressureUnit;
                        PressureType ptyp = info.IPMH_PType;
                        double value = PressureUnit.Convert(info.IPMH_PValue, uo, cur_unit);
                        string uname = ptyp == PressureType.Gauge && cur_unit.PUnitType == PressureUnitType.SpecialUnit ?
                            $"{cur_unit.CommunicationName}.a" : $"{cur_unit.CommunicationName}";
                        sb.Append($"{Math.Round(value, 6)},{uname}").Append("&");
                    }
                    else { sb.Append($",").Append("&"); }

                    sb.Append($"{info.Pctl},{unit}").Append("&");//Pctl不需要转单位
                    sb.Append($"{info.Pin},{unit}").Append("&");//Pin不需要转单位
                    // The accumulator value is always converted from MPa. It carries the plain
                    // unit name, with no ".a" suffix, and is written without rounding.
                    sb.Append($"{PressureUnit.Convert(info.Accumulator_MPa, PressureUnit.MPa, cur_unit)},{cur_unit.CommunicationName}").Append("&");

                    if ((liveData.PMStatus & 0x4) == 0x4)
                    {
                        PressureUnit uo = Units.GetUnitById(info.Baro_UnitId) as PressureUnit;
                        PressureType ptyp = info.Baro_PType;
                        double value = PressureUnit.Convert(info.Baro_PValue, uo, cur_unit);
                        string uname = ptyp == PressureType.Gauge && cur_unit.PUnitType == PressureUnitType.SpecialUnit ?
                            $"{cur_unit.CommunicationName}.a" : $"{cur_unit.CommunicationName}";
                        sb.Append($"{Math.Round(value, 6)},{uname}").Append("&");
                    }
                    else { sb.Append($",").Append("&"); }

                    if ((liveData.PMStatus & 0x8) == 0x8)
                    {
                        PressureUnit uo = Units.GetUnitById(info.ExtPM_UnitId) as PressureUnit;
                        PressureType ptyp = info.ExtPM_Ptype;
                        double value = PressureUnit.Convert(info.ExtPM_PValue, uo, cur_unit);
                        string uname = ptyp == PressureType.Gauge && cur_unit.PUnitType == PressureUnitType.SpecialUnit ?
                            $"{cur_unit.CommunicationName}.a" : $"{cur_unit.CommunicationName}";
                        // The last field gets no trailing '&', so the reply ends with either a
                        // value and unit or a lone ",".
                        sb.Append($"{Math.Round(value, 6)},{uname}");
                    }
                    else { sb.Append($","); }
                }
                else
                {
                    // This branch repeats the optional-sensor handling of the Liquid branch. Only
                    // the two fixed middle fields differ: S1 and S2 take the place of Pctl, Pin
                    // and Accumulator.
                    if ((liveData.PMStatus & 0x2) == 0x2)
                    {
                        PressureUnit uo = Units.GetUnitById(info.IPML_UnitId) as PressureUnit;
                        PressureType ptyp = info.IPML_PType;
                        double value = PressureUnit.Convert(info.IPML_PValue, uo, cur_unit);
                        string uname = ptyp == PressureType.Gauge && cur_unit.PUnitType == PressureUnitType.SpecialUnit ?
                             $"{cur_unit.CommunicationName}.a" : $"{cur_unit.CommunicationName}";
                        sb.Append($"{Math.Round(value, 6)},{uname}").Append("&");
                    }
                    else { sb.Append($",").Append("&"); }
                    if ((liveData.PMStatus & 0x1) == 0x1)
                    {
                        PressureUnit uo = Units.GetUnitById(info.IPMH_UnitId) as PressureUnit;
                        PressureType ptyp = info.IPMH_PType;
                        double value = PressureUnit.Convert(info.IPMH_PValue, uo, cur_unit);
                        string uname = ptyp == PressureType.Gauge && cur_unit.PUnitType == PressureUnitType.SpecialUnit ?
                             $"{cur_unit.CommunicationName}.a" : $"{cur_unit.CommunicationName}";
                        sb.Append($"{Math.Round(value, 6)},{uname}").Append("&");
                    }
                    else { sb.Append($",").Append("&"); }

                    // S1 and S2 are written with the unconverted unit field computed from the live
                    // data's own pressure type.
                    sb.Append($"{info.S1},{unit}").Append("&");//S1不需要转单位
                    sb.Append($"{info.S2},{unit}").Append("&");//S2不需要转单位

                    if ((liveData.PMStatus & 0x4) == 0x4)
                    {
                        PressureUnit uo = Units.GetUnitById(info.Baro_UnitId) as PressureUnit;
                        PressureType ptyp = info.Baro_PType;
                        double value = PressureUnit.Convert(info.Baro_PValue, uo, cur_unit);
                        string uname = ptyp == PressureType.Gauge && cur_unit.PUnitType == PressureUnitType.SpecialUnit ?
                             $"{cur_unit.CommunicationName}.a" : $"{cur_unit.CommunicationName}";
                        sb.Append($"{Math.Round(value, 6)},{uname}").Append("&");
                    }
                    else { sb.Append($",").Append("&"); }

                    if ((liveData.PMStatus & 0x8) == 0x8)
                    {
                        PressureUnit uo = Units.GetUnitById(info.ExtPM_UnitId) as PressureUnit;
                        PressureType ptyp = info.ExtPM_Ptype;
                        double value = PressureUnit.Convert(info.ExtPM_PValue, uo, cur_unit);
                        string uname = ptyp == PressureType.Gauge && cur_unit.PUnitType == PressureUnitType.SpecialUnit ?
                            $"{cur_unit.CommunicationName}.a" : $"{cur_unit.CommunicationName}";
                        // As in the Liquid branch, the final field has no trailing separator.
                        sb.Append($"{Math.Round(value, 6)},{uname}");
                    }
                    else { sb.Append($","); }
                }
                return new CommandResponse(sb.ToString());
            }
            catch (Exception)
            {
                return new CommandResponse(ExecutionError.HardwarError);
            }
        }

        /// <summary>
        /// 设置过滤方式
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetFilter(CommandRequest request)
        {
            // Expects exactly four parameters: module id, enable (0/1), filter type (0 = first
            // order, 1 = average), and one value for that type. For example, "<id>,1,1,500"
            // enables averaging with a filter time of 500 and keeps the stored first-order factor.
            string[] parameters = request.ParameterInfo.Params;
            if (parameters.Length == 4)
            {
                // On success, additionSensorIndex holds the module index used to look up the
                // module below.
                if (!CheckModuleIdParam(parameters, out int additionSensorIndex, out CommandError error))
                {
                    return new CommandResponse(error);
                }
                //参数合法性验证
                if ((parameters[1].Equals("0") || parameters[1].Equals("1")) &&
                    (parameters[2].Equals("0") || parameters[2].Equals("1")))
                {
                    NngModuleInfo? module = ModuleAPI.GetModuleInfoByIndex(additionSensorIndex);
                    if (module != null)
                    {
                        // Both settings start from the module's stored filter. Only the one
                        // belonging to the chosen type is replaced, so the other is sent back
                        // unchanged.
                        double firstOrderFilterFactor = module.MeasureSetupInfo.Filter.FirstOrderFilterFactor;
                        int filterTime = module.MeasureSetupInfo.Filter.FilterTime;
                        // "0" maps to false and "1" maps to true.
                        bool enable = (parameters[1].Equals("0") ? 0 : 1) == 0 ? false : true;
                        NngFilterType filterType = parameters[2].Equals("0") ?
                            NngFilterType.FirstOrder : NngFilterType.Average;
                        if (filterType == NngFilterType.FirstOrder)
                        {
                            // For first order the fourth parameter is parsed as a double factor;
                            // for average it is parsed as an int time.
                            firstOrderFilterFactor = double.Parse(parameters[3]);
                        }
                        else
                        {
                            filterTime = int.Parse(parameters[3]);
                        }
                        // The settings are written against the RangeId of the module's current
                        // filter. A false return from the API becomes HardwarError.
                        return ModuleAPI.SetRangeFilter(module.MeasureSetupInfo.Filter.RangeId,
                            enable, filterType, firstOrderFilterFactor, filterTime) ?
                            CommandResponse.Success : new CommandResponse(ExecutionError.HardwarError);
                    }
                }
            }
            return new CommandResponse(CommandError.InvalidParam);
        }

        /// <summary>
        /// 获取过滤方式
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetFilter(CommandRequest request)
        {
            // Returns "enable,type,param" in the same layout SetFilter accepts, so a reply can be
            // sent back as the parameters of the set command.
            if (!CheckModuleIdParam(request.ParameterInfo.Params, out int moduleId, out CommandError error))
            {
                return new CommandResponse(error);
            }
            else
            {
                // If the module's MeasureSetupInfo is null, the filter is null and the reply is
                // InvalidParam.
                NngFilter? filter = ModuleAPI.GetModuleInfoByIndex(moduleId).MeasureSetupInfo?.Filter;
                if (filter != null)
                {
                    string enable = filter.Enabled ? "1" : "0";
                    string type = string.Empty;
                    string param = string.Empty;
                    // Type 0 reports the first-order factor and type 1 reports the averaging time,
                    // matching how SetFilter interprets its fourth parameter.
                    if (filter.FilterType == NngFilterType.FirstOrder)
                    {
                        type = "0";
                        param = filter.FirstOrderFilterFactor.ToString();
                    }
                    else
                    {
                        type = "1";
                        param = filter.FilterTime.ToString();
                    }
                    string result = $"{enable},{type},{param}";
                    return new CommandResponse(result);
                }
                else
                    return new CommandResponse(CommandError.InvalidParam);
            }
        }

        #region 控制器控制

        /// <summary>
        /// 查询量程逻辑
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetPressureRangeMode(CommandRequest request)
        {
            // Reads the controller's range selection mode. Manual is reported as 0 and every other
            // mode as 1; if no setup info is available, the reply is HardwarError.
            NngControlSetupInfo? controlInfo = ControllerAPI.GetControlSetupInfo();
            if (controlInfo != null)
            {
                return new($"{(controlInfo.RangeSelectionMode == RangeSelectionMode.Manual ? 0 : 1)}");
            }
            else
                return new(ExecutionError.HardwarError);
        }
        /// <summary>
        /// 设置量程逻辑
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetPressureRangeMode(CommandRequest request)
        {
            // Takes exactly one parameter: 0 selects Manual and 1 selects Auto. Any other count or
            // value returns InvalidParam, and a false return from the API becomes HardwarError.
            if (request.ParameterInfo.Params.Length is 1)
            {
                int index = int.Parse(request.ParameterInfo.Params[0]);
                if (index is >= 0 and <= 1)
                {
                    RangeSelectionMode mode = index == 0 ? RangeSelectionMode.Manual : RangeSelectionMode.Auto;
                    return ControllerAPI.SetRangeSelectionMode(mode) ? CommandResponse.Success : new CommandResponse(ExecutionError.HardwarError);
                }
            }
            return new(CommandError.InvalidParam);
        }
        #endregion

        #region 传感器模块
        /// <summary>
        /// 获取模块信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetPressureModuleInfo(CommandRequest request)
        {
            // For an online module, replies with
            // "SN,ranges,pressureType,version,resolution,accuracies". Ranges and accuracies are
            // each lists joined with '&', one entry per range, in the same order. An offline
            // module returns HardwarError.
            if (!CheckModuleIdParam(request.ParameterInfo.Params, out int moduleId, out CommandError error))
            {
                return new CommandResponse(error);
            }
            NngModuleInfo module = ModuleAPI.GetModuleInfoByIndex(moduleId);
            if (module.IsOnline)
            {
                System.Text.StringBuilder rangesText = new();
                // A separator follows every range text, and the last one is removed when the
                // result string is built.
                module.Ranges.ForEach(range =>
                {
                    rangesText.Append($"{range.RangeText}&");
                });
                System.Text.StringBuilder accuaryText = new();
                module.Ranges.ForEach(range =>
                {
                    accuaryText.Append($"{range.Accuracy}&");
                });
                string sn = module.SN;
                // Remove(Length - 1) drops the trailing '&' left by each loop. For example, two
                // ranges give "<r1>&<r2>".
                string result = $"{sn},{rangesText.ToString().Remove(rangesText.Length - 1)},{module.PressureType.ToString()},{module.Version},{module.MeasureSetupInfo.Resolution},{accuaryText.ToString().Remove(accuaryText.Length - 1)}";
                return new(result);
            }
            else
                return new(ExecutionError.HardwarError);
        }
        /// <summary>
        /// 获取模块压力类型
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetModulePressureType(CommandRequest request)
        {
            if (!CheckModuleIdParam(request.ParameterInfo.Params, out int moduleId, out CommandError error))
            {
                return new CommandResponse(error);
            }
            // The pressure type is replied as its enum member name; a null module gives
            // HardwarError.
            NngModuleInfo? module = ModuleAPI.GetModuleInfoByIndex(moduleId);
            if (module != null)
            {
                return new(module.PressureType.ToString());
            }
            else
                return new(ExecutionError.HardwarError);
        }
        /// <summary>
        /// 执行校准恢复
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse ResetPressureModuleCalibration(CommandRequest request)
        {
            if (!CheckModuleIdParam(request.ParameterInfo.Params, out int moduleId, out CommandError error))
            {
                return new CommandResponse(error);
            }
            // Takes exactly two parameters: module id and the role string. Any other count returns
            // InvalidParam.
            if (request.ParameterInfo.Params.Length == 2)
            {
                string[] para = request.ParameterInfo.Params;
                CalibrationRole role;
                string pwd = request.ParameterInfo.Params[1];
                // user_Pwds is checked before mfc_Pwds, so a string present in both selects the
                // User role. A string in neither returns HardwarError, not InvalidParam, and
                // nothing is restored.
                if (user_Pwds.Contains(pwd))
                    role = CalibrationRole.User;
                else if (mfc_Pwds.Contains(pwd))
                    role = CalibrationRole.Manufacturer;
                else
                    return new(ExecutionError.HardwarError);
                // Restores the module's calibration for the selected role; a false return becomes
                // HardwarError.
                return ModuleAPI.Restore(moduleId, role) ? CommandResponse.Success : new(ExecutionError.HardwarError);
            }
            return new(CommandError.InvalidParam);
        }
        /// <summary>
        /// 获取校准点
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetPressureModuleCalibration(CommandRequest request)
        {
            if (!CheckModuleIdParam(request.ParameterInfo.Params, out int moduleId, out CommandError error))
            {
                return new CommandResponse(error);
            }
            // The module is looked up before the parameter count is checked, because IsMultirange
            // is needed when the points are read.
            NngModuleInfo? module = ModuleAPI.GetModuleInfoByIndex(moduleId);

            // Apart from a failed module id check, a wrong parameter count, an unknown role string
            // and a null point list all return HardwarError.
            if (request.ParameterInfo.Params.Length == 2)
            {
                string pwd = request.ParameterInfo.Params[1];
                CalibrationRole role;
                if (user_Pwds.Contains(pwd))
                    role = CalibrationRole.User;
                else if (mfc_Pwds.Contains(pwd))
                    role = CalibrationRole.Manufacturer;
                else
                    return new(ExecutionError.HardwarError);
                // The point list is read for the chosen role and for the module's multirange flag.
                var cal_point_list = ModuleAPI.ReadCalPointList(moduleId, role, module.IsMultirange);//校准点列表
                string result = string.Empty;
                if (cal_point_list != null)
                {
                    string values = string.Empty;
                    string refs = string.Empty;
                    // Builds two parallel colon-separated lists. For example, points (0, 0.01) and
                    // (100, 99.98) give "0:100,0.01:99.98,<CalDate>".
                    foreach (var pt in cal_point_list.PointList)
                    {
                        // The separator is left off only for the element equal to LastOrDefault(),
                        // which keeps a trailing colon off each list.
                        if (pt != cal_point_list.PointList.LastOrDefault())
                        {
                            values = values + pt.CalValue.ToString() + ":";//压力值
                            refs = refs + pt.RefValue.ToString() + ":";//参考值
                        }
                        else
                        {
                            values += pt.CalValue.ToString();//压力值
                            refs += pt.RefValue.ToString();//参考值
                        }
                    }
                    // The reply is cal values, then reference values, then the stored calibration
                    // date, in that order.
                    result = $"{values},{refs},{cal_point_list.CalDate}";//时间
                    return new(result);
                }
            }
            return new(ExecutionError.HardwarError);
        }

        /// <summary>
        /// 执行校准
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetPressureModuleCalibration(CommandRequest request)
        {
            if (!CheckModuleIdParam(request.ParameterInfo.Params, out int moduleId, out CommandError error))
            {
                return new CommandResponse(error);
            }
            // Expects eight parameters: module id, role string, point count, colon-separated cal
            // values, colon-separated reference values, year, month, day. Any other count returns
            // InvalidParam.
            string[] para = request.ParameterInfo.Params;
            bool result = false;
            string date = string.Empty;
            CalibrationRole role = CalibrationRole.User;
            NngModuleInfo? module = ModuleAPI.GetModuleInfoByIndex(moduleId);
            if (request.ParameterInfo.Params.Length == 8)
            {
                try
                {
                    string pwd = para[1];
                    // An unknown role string returns HardwarError before CalStart is called, so
                    // there is no session to abort.
                    if (user_Pwds.Contains(pwd))
                        role = CalibrationRole.User;
                    else if (mfc_Pwds.Contains(pwd))
                        role = CalibrationRole.Manufacturer;
                    else
                        return new(ExecutionError.HardwarError);
                    int cal_point_count = int.Parse(para[2]);
                    string[] pvalues = para[3].Split(':');
                    string[] srefs = para[4].Split(':');
                    // The date is sent as "year-month-day" exactly as given, with no validation or
                    // padding.
                    date = (para[5] + '-' + para[6] + '-' + para[7]);
                    // Opens a calibration session for this role. It must be followed by either
                    // CalAbort or CalSubmitWithDate, which is why every failure below ends in the
                    // abort path.
                    ModuleAPI.CalStart(moduleId, role, false, module.IsMultirange);
                    // Writes the points in order, with a 1-based PointIndex and the total in
                    // PointsCount. For example, a count of 3 writes indices 1, 2 and 3. Writing
                    // stops at the first point the API rejects.
                    for (int i = 0; i < cal_point_count; i++)
                    {
                        //初始化
                        NngWritePoint p_p = new()
                        {
                            CalValue = pvalues[i],
                            RefValue = srefs[i],
                            PointsCount = cal_point_count,
                            PointIndex = i + 1,
                            Role = role,
                            ModuleIndex = moduleId,
                            IsMultiRange = module.IsMultirange
                        };
                        result = ModuleAPI.WriteCalPoint(p_p);
                        if (!result) { break; }
                    }
                }
                catch (Exception)
                {
                    // A parse failure, or fewer values than the given count (which makes
                    // pvalues[i] or srefs[i] throw), is treated like a failed write and leads to
                    // the abort path.
                    result = false;
                }
                // With a count of 0 the loop never runs and result stays false, so the session is
                // aborted and HardwarError is returned.
                if (!result)
                {
                    if (module != null)
                        ModuleAPI.CalAbort(moduleId, role, module.IsMultirange);
                    return new(ExecutionError.HardwarError);
                }
                else
                {
                    // The session is committed only after every point has been written
                    // successfully. The submit call's outcome does not change the Success reply.
                    ModuleAPI.CalSubmitWithDate(moduleId, role, date, module.IsMultirange);
                    return CommandResponse.Success;
                }
            }
            return new(CommandError.InvalidParam);
        }
        #endregion
        /// <summary>
        /// 获取压力模块当前压力单位
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetPressureUnit(CommandRequest request)
        {
            if (!CheckModuleIdParam(request.ParameterInfo.Params, out int moduleId, out CommandError error))
            {
                return new CommandResponse(error);
            }
            // Replies with the module's configured unit name, using the same ".a" suffix rule as
            // the live-value query, applied to the module's own pressure type and unit. A null
            // module returns HardwarError.
            NngModuleInfo? module = ModuleAPI.GetModuleInfoByIndex(moduleId);
            if (module != null)
            {
                // The unit comes from the module's MeasureSetupInfo.UnitId, not from the
                // controller's live data, so it can differ from the unit used in the live-value
                // reply.
                PressureUnit unit = Units.GetUnitById(module.MeasureSetupInfo.UnitId) as PressureUnit;
                string resutl = module.MeasureSetupInfo.PType == PressureType.Gauge && unit.PUnitType == PressureUnitType.SpecialUnit ?
                         $"{unit.CommunicationName}.a" : $"{unit.CommunicationName}";
                return new(resutl);
            }
            else
                return new(ExecutionError.HardwarError);
        }
    }
}
