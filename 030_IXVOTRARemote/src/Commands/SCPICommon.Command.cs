/*
 * SCPI command handlers that read and change pressure-module and controller pressure settings.
 * Module commands first pass their first parameter through CheckModuleIdParam, which turns it into
 * a module id from 1 to 6. They then read a module info object from ModuleAPI, change one field
 * and write the whole object back with SetModuleInfoByIndex. Range selection, live readings and
 * setpoint, vent and slew limits come from ControllerAPI instead. The Initialize_ methods register
 * command patterns on the shared static s_SCPIEntity, and they do so only when that entity is
 * non-null.
 */
using System;
using Obdalio.Core;
using Obdalio.OS;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.Platform;
using System.Text;

namespace IXVOTRA.Remote.Commands
{
    internal static partial class SCPICommonCommand
    {
        #region Module Related(压力单位、分辨率、上、下限、开关量、工作单位调整、清零……)

        /// <summary>
        /// 设置电量模块压力单位
        /// </summary>
        private static CommandResponse SetPressureUnit(CommandRequest request)
        {
            // 判断参数是否存在
            if (!CheckModuleIdParam(request.ParameterInfo.Params, out var id, out var error))
            {
                // error is MissingParameter when no parameters were given and InvalidParameter for
                // a null array, non-numeric text or an id outside 1 to 6.
                return new CommandResponse(error);
            }

            // PRESsure:MODule:UNIT?
            // 判断参数中单位的类型
            if (request.ParameterInfo.Params.Length == 2)
            {
                NngUnits moduleUnitInfo = ModuleAPI.GetCurrentRangeUnits();
                string moduleUnit = request.ParameterInfo.Params[1];
                // The module's current settings are read first so that the write below sends them
                // back unchanged except for the unit.
                var resultInfo = ModuleAPI.GetModuleInfoByIndex(id);
                if (resultInfo == null)
                {
                    return new CommandResponse(ExecutionError.ConditionsForExecutionNotMet);
                }
                // SetModuleInfoByIndex receives only the info object, so the module it targets
                // travels in ModuleIndex and must be set before the write.
                resultInfo.ModuleIndex = id;
                // Units resolves the name given by the client, and only its Id is stored in the
                // module setup.
                var target = Units.GetUnitByName(moduleUnit);
                // An unknown unit name is rejected as an invalid parameter and nothing is written.
                if (target == null)
                {
                    return new CommandResponse(CommandError.InvalidParameter);
                }
                // Only UnitId changes here, and every other setup value goes back exactly as it
                // was read.
                resultInfo.MeasureSetupInfo.UnitId = target.Id;
                var result = ModuleAPI.SetModuleInfoByIndex(resultInfo);

                // A false result from the module write is reported as an execution error, not a
                // parameter error.
                return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ConditionsForExecutionNotMet);
            }
            else
            {
                // Exactly two parameters are required, the module id and the unit name, so any
                // other count is rejected here.
                return new CommandResponse(CommandError.InvalidParameter);
            }
        }

        /// <summary>
        ///  获取压力模块显示分辨率
        /// </summary>
        private static CommandResponse GetPressureResolution(CommandRequest request)
        {
            // 判断参数是否存在
            if (!CheckModuleIdParam(request.ParameterInfo.Params, out var id, out var error))
            {
                return new CommandResponse(error);
            }

            var resultInfo = ModuleAPI.GetModuleInfoByIndex(id);
            if (resultInfo != null)
            {
                // Resolution is returned as the plain integer count of digits after the decimal
                // point.
                return new CommandResponse(resultInfo.MeasureSetupInfo.Resolution.ToString());
            }
            return new CommandResponse(ExecutionError.ConditionsForExecutionNotMet);
        }

        /// <summary>
        /// 设置分辨率
        /// </summary>
        private static CommandResponse SetPressureResolution(CommandRequest request)
        {
            // 判断参数是否存在
            if (!CheckModuleIdParam(request.ParameterInfo.Params, out var id, out var error))
            {
                return new CommandResponse(error);
            }

            // range (7 max -> 5min Display after the decimal point)
            if (request.ParameterInfo.Params.Length == 2)
            {
                string numString = request.ParameterInfo.Params[1];
                // Only integers from 5 to 7 inclusive are accepted. For example "6" is written,
                // while "8", "4" or "abc" fall through to InvalidParameter.
                if (Int32.TryParse(request.ParameterInfo.Params[1], out int num) && (num >= 5 && num <= 7))//已有压力模块的最大的分辨率（小数点后位数）=7
                {
                    var resultInfo = ModuleAPI.GetModuleInfoByIndex(id); ;
                    if (resultInfo != null)
                    {
                        resultInfo.ModuleIndex = id;
                        resultInfo.MeasureSetupInfo.Resolution = num;
                        // The resolution is written like the unit: read the full info, set
                        // ModuleIndex, change one field and write it all back.
                        return ModuleAPI.SetModuleInfoByIndex(resultInfo) ? CommandResponse.Success : new CommandResponse(ExecutionError.ConditionsForExecutionNotMet);
                    }
                }
            }
            // Every failed path ends here with InvalidParameter, including a wrong parameter
            // count, an out-of-range value and a null module info.
            return new CommandResponse(CommandError.InvalidParameter);
        }

        /// <summary>
        /// 压力模块清零
        /// </summary>
        private static CommandResponse ZeroPressureModule(CommandRequest req)
        {
            // 判断参数是否存在
            if (!CheckModuleIdParam(req.ParameterInfo.Params, out var id, out var error))
            {
                return new CommandResponse(error);
            }

            // Zeroing is left to ModuleAPI.SetZeroByModule, and its boolean decides between
            // success and an execution error.
            return ModuleAPI.SetZeroByModule(id) ? CommandResponse.Success : new CommandResponse(ExecutionError.ConditionsForExecutionNotMet);
        }

        /// <summary>
        /// 取消模块清零
        /// </summary>
        private static CommandResponse CancelZeroPressureModule(CommandRequest req)
        {
            // 判断参数是否存在
            if (!CheckModuleIdParam(req.ParameterInfo.Params, out var id, out var error))
            {
                return new CommandResponse(error);
            }

            // ResetZero undoes the zero for the module id, and a false result is reported as an
            // execution error.
            return ModuleAPI.ResetZero(id) ? CommandResponse.Success : new CommandResponse(ExecutionError.ConditionsForExecutionNotMet);
        }

        /// <summary>
        /// 获取模块支持的量程
        /// </summary>
        private static CommandResponse GetPressureModuleRange(CommandRequest req)
        {
            // 判断参数是否存在
            if (!CheckModuleIdParam(req.ParameterInfo.Params, out var id, out var error))
            {
                return new CommandResponse(error);
            }

            // 获取实时模块信息
            var resultInfo = ModuleAPI.GetModuleInfoByIndex(id);
            // A module with no ranges is treated as an error, so the trailing-comma removal below
            // always has at least one character to remove.
            if (resultInfo != null && resultInfo.Ranges.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                resultInfo.Ranges.ForEach(range =>
                {
                    sb.Append($"{range.RangeText},");
                });
                // Each range text gets a comma after it, and the last comma is then removed. For
                // example, ranges with texts R1 and R2 give "R1,R2," and then "R1,R2".
                return new CommandResponse(sb.ToString().Remove(sb.Length - 1));
            }
            return new CommandResponse(ExecutionError.ConditionsForExecutionNotMet);
        }

        /// <summary>
        ///  获取压力模块量程列表
        /// </summary>
        private static CommandResponse GetPressureModuleRangeList(CommandRequest req)
        {
            // 获取实时量程信息
            var resultInfo = ControllerAPI.GetRangeInfo();
            string rangeList = string.Empty;
            foreach (var module in resultInfo.Modules)
            {
                foreach (var range in module.Ranges)
                {
                    // Each range becomes "controlIndex,text&". For example, ranges (0,R1) and
                    // (1,R2) build "0,R1&1,R2&".
                    rangeList += range.ControlRangeIndex.ToString() + "," + range.RangeText + "&";
                }
            }
            // The trailing '&' is removed only when something was added, so with no ranges the
            // reply is an empty string and not an error.
            if (rangeList.Length > 0)
                rangeList = rangeList.Remove(rangeList.Length - 1);
            return new CommandResponse(rangeList);
        }

        /// <summary>
        ///  设置压力模块量程
        /// </summary>
        private static CommandResponse SetPressureRange(CommandRequest req)
        {
            // 判断索引参数是否存在
            if (Int32.TryParse(req.ParameterInfo.Params[0], out var index))
            {
                return ControllerAPI.SetRangeSelectedIndex(index) ? CommandResponse.Success : new CommandResponse(ExecutionError.ConditionsForExecutionNotMet);

            }
            else
                return new CommandResponse(CommandError.InvalidParameter);
        }

        /// <summary>
        /// 获取当前量程的序号
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        private static CommandResponse GetPressureRangeIndex(CommandRequest req)
        {
            var resultInfo = ControllerAPI.GetRangeInfo();
            if (resultInfo != null)
            {
                // SelectedControlRangeIndex is reported as plain integer text.
                return new CommandResponse(resultInfo.SelectedControlRangeIndex.ToString());
            }
            return new CommandResponse(ExecutionError.ConditionsForExecutionNotMet);
        }

        /// <summary>
        ///  判断模块是否为多量程
        /// </summary>
        private static CommandResponse IsPressureModuleMultiRange(CommandRequest req)
        {
            // 判断参数是否存在
            if (!CheckModuleIdParam(req.ParameterInfo.Params, out var id, out var error))
            {
                return new CommandResponse(error);
            }

            var resultInfo = ModuleAPI.GetModuleInfoByIndex(id);
            // An offline module returns an execution error here, not "0", even if it is known.
            if (resultInfo != null && resultInfo.IsOnline)
            {
                return resultInfo.IsMultirange ? new CommandResponse("1") : new CommandResponse("0");
            }
            return new CommandResponse(ExecutionError.ConditionsForExecutionNotMet);
        }

        /// <summary>
        ///  判断模块是否在线
        /// </summary>
        private static CommandResponse IsPressureModuleOnline(CommandRequest req)
        {
            // 判断参数是否存在
            if (!CheckModuleIdParam(req.ParameterInfo.Params, out var id, out var error))
            {
                return new CommandResponse(error);
            }

            var resultInfo = ModuleAPI.GetModuleInfoByIndex(id);

            if (resultInfo != null)
            {
                // Online is reported as "1" and offline as "0".
                return resultInfo.IsOnline ? new CommandResponse("1") : new CommandResponse("0");
            }
            // When no info exists for the id the reply is still "0", so an unknown module and an
            // offline module look the same to the client.
            return new CommandResponse("0");
        }

        /// <summary>
        /// 检测模块对应参数是否存在
        /// </summary>
        /// <param name="paramArr">指令list</param>
        /// <param name="id">模块id</param>
        /// <param name="error">返回错误信息 </param>
        /// <returns>True:参数满足要求：False:参数不满足要求</returns>
        private static bool CheckModuleIdParam(string[] paramArr, out int id, out CommandError error)
        {
            // The out values get defaults first so that every early return leaves them assigned.
            // InvalidParameter is the default error.
            id = 0;
            error = CommandError.InvalidParameter;

            // A null parameter array is rejected with the default InvalidParameter, not
            // MissingParameter.
            if (paramArr == null)
            {
                return false;
            }

            // 缺少参数
            if (paramArr.Length == 0)
            {
                error = CommandError.MissingParameter;
                return false;
            }

            // 参数不合格
            if (!Int32.TryParse(paramArr[0], out id))
            {
                error = CommandError.InvalidParameter;
                return false;
            }

            // 压力腔和U盘不执行此命令
            if (id > 6 || id < 1)
            {
                error = CommandError.InvalidParameter;
                return false;
            }
            return true;
        }

        #endregion

        #region Pressure Measure

        /// <summary>
        /// Three measurement commands are registered. When s_SCPIEntity is null nothing is
        /// registered and no error is raised.
        /// </summary>
        public static void Initialize_PressureMeasure()
        {
            if (s_SCPIEntity != null)
            {
                _ = s_SCPIEntity.Commands.AddCommands(
                    new SCPICommand("PRESsure:MODule:MEASure? <ModuleID>", GetModulePressure),
                    new SCPICommand("PRESsure:MODule:SELEcted?", GetModuleSelected),
                    new SCPICommand("PRESsure:MODule:SELEcted <Value>", SetModuleSelected)
                );
            }
        }

        /// <summary>
        /// The value sent by the client is ignored, and an empty reply is always returned.
        /// </summary>
        private static CommandResponse SetModuleSelected(CommandRequest request)
        {
            return new CommandResponse("");
        }

        /// <summary>
        /// An empty reply is always returned, whatever the request.
        /// </summary>
        private static CommandResponse GetModuleSelected(CommandRequest request)
        {
            return new CommandResponse("");
        }


        /// <summary>
        /// 获取指定模块压力值
        /// </summary>
        private static CommandResponse GetModulePressure(CommandRequest request)
        {
            // 判断参数是否存在
            if (!CheckModuleIdParam(request.ParameterInfo.Params, out var id, out var error))
            {
                return new CommandResponse(error);
            }

            // One live-data snapshot is taken, and every branch below reads its value and unit
            // from that same object.
            var resultInfo = ControllerAPI.GetNngLiveData();

            string pressureText = string.Empty;
            // Id 1 uses the controller's main value, unit and pressure type. Ids 2, 3, 4 and 6 use
            // the matching prefixed fields in RealTimeInfo. Id 5 passes validation but matches no
            // branch, so the reply stays an empty string.
            if (id == 1)
            {
                PressureUnit punit = Units.GetUnitById(resultInfo.UnitID) as PressureUnit;
                PressureType ctrlPType = resultInfo.PType;
                // ".a" is added to the unit's communication name when the pressure type is
                // Absolute but the unit is gauge-type. For example, a name U becomes "U.a" and
                // otherwise stays "U".
                string unitcomString = ctrlPType == PressureType.Absolute && punit.PUnitType == PressureUnitType.Gauge ?
                   $"{punit.CommunicationName}.a" : punit.CommunicationName;
                // The reply has the form "valueText,unit".
                pressureText = $"{resultInfo.ValueText}," + $"{unitcomString}";
            }
            else
            {
                if (id == 2)
                {
                    PressureUnit punit = Units.GetUnitById(resultInfo.RealTimeInfo.IPMH_UnitId) as PressureUnit;
                    PressureType ctrlPType = resultInfo.RealTimeInfo.IPMH_PType;
                    string unitcomString = ctrlPType == PressureType.Absolute && punit.PUnitType == PressureUnitType.Gauge ?
                       $"{punit.CommunicationName}.a" : punit.CommunicationName;
                    // Same value and unit rule as id 1, using the IPMH fields.
                    pressureText = $"{resultInfo.RealTimeInfo.IPMH_PValueText}," + $"{unitcomString}";
                }
                else if (id == 3)
                {
                    PressureUnit punit = Units.GetUnitById(resultInfo.RealTimeInfo.IPML_UnitId) as PressureUnit;
                    PressureType ctrlPType = resultInfo.RealTimeInfo.IPML_PType;
                    string unitcomString = ctrlPType == PressureType.Absolute && punit.PUnitType == PressureUnitType.Gauge ?
                       $"{punit.CommunicationName}.a" : punit.CommunicationName;
                    // Same value and unit rule as id 1, using the IPML fields.
                    pressureText = $"{resultInfo.RealTimeInfo.IPML_PValueText}," + $"{unitcomString}";
                }
                else if (id == 4)
                {
                    PressureUnit punit = Units.GetUnitById(resultInfo.RealTimeInfo.ExtPM_UnitId) as PressureUnit;
                    PressureType ctrlPType = resultInfo.RealTimeInfo.ExtPM_Ptype;
                    string unitcomString = ctrlPType == PressureType.Absolute && punit.PUnitType == PressureUnitType.Gauge ?
                       $"{punit.CommunicationName}.a" : punit.CommunicationName;
                    // Same value and unit rule as id 1, using the ExtPM fields.
                    pressureText = $"{resultInfo.RealTimeInfo.ExtPM_PValueText}," + $"{unitcomString}";
                }
                else if (id == 6)
                {
                    PressureUnit punit = Units.GetUnitById(resultInfo.RealTimeInfo.Baro_UnitId) as PressureUnit;
                    PressureType ctrlPType = resultInfo.RealTimeInfo.Baro_PType;
                    string unitcomString = ctrlPType == PressureType.Absolute && punit.PUnitType == PressureUnitType.Gauge ?
                       $"{punit.CommunicationName}.a" : punit.CommunicationName;
                    // Same value and unit rule as id 1, using the Baro fields.
                    pressureText = $"{resultInfo.RealTimeInfo.Baro_PValueText}," + $"{unitcomString}";
                }
            }
            // Trim removes leading and trailing whitespace from the combined text, and an
            // unmatched id gives an empty reply.
            return new CommandResponse(pressureText.Trim());
        }

        #endregion

        #region Pressure Output

        /// <summary>
        /// The output command set is registered only when s_SCPIEntity is non-null. Some handlers
        /// are shared by more than one pattern, for example the CONTrol and MODE forms both use
        /// GetPressureModuleControl and SetPressureModuleControl.
        /// </summary>
        public static void Initialize_PressureOutput()
        {
            if (s_SCPIEntity != null)
            {
                _ = s_SCPIEntity.Commands.AddCommands(
                    new SCPICommand("PRESsure?", GetPressure),
                    new SCPICommand("PRESsure:STABle?", GetPressureStable),
                    new SCPICommand("PRESsure:MODule:CONTrol?", GetPressureModuleControl),
                    new SCPICommand("PRESsure:MODule:CONTrol <Value>", SetPressureModuleControl),
                    new SCPICommand("PRESsure:SETPoint:LIMit?", GetSetPointLimitRange),
                    new SCPICommand("PRESsure:MODE?", GetPressureModuleControl),
                    new SCPICommand("PRESsure:MODE <Value>", SetPressureModuleControl),
                    new SCPICommand("PRESsure:TARGet:RANGe?", GetPressureTargetRange),
                    new SCPICommand("PRESsure:TARGet?", GetPressureTarget),
                    new SCPICommand("PRESsure:TARGet <Value>", SetPressureTarget),
                    new SCPICommand("PRESsure:RANGe?", GetPressureRange),
                    new SCPICommand("PRESsure:AZERo?", GetPressureAutoZero),
                    new SCPICommand("PRESsure:AZERo <Value>", SetPressureAutoZero),
                    new SCPICommand("PRESsure:ZERO:POINt:STRAtegy?", GetZeroPointCtrlStrategy),
                    new SCPICommand("PRESsure:ZERO:POINt:STRAtegy <value>", SetZeroPointCtrlStrategy),
                    new SCPICommand("PRESsure:MODule?", GetModuleIndex),
                    new SCPICommand("PRESsure:MODule <Index>", SetModuleIndex),
                    new SCPICommand("PRESsure:PLIMit:ENABle <Value>", SetSetPointLimitEnable),
                    new SCPICommand("PRESsure:PLIMit:ENABle?", GetSetPointLimitEnable),
                    new SCPICommand("PRESsure:PLIMit <Lv>,<Uv>", SetSetPointLimit),
                    new SCPICommand("PRESsure:PLIMit?", GetSetPointLimit),
                    new SCPICommand("PRESsure:CONTrol:INFO?", GetControlInfo),
                    new SCPICommand("PRESsure:TYPE?", GetPressureType),
                    new SCPICommand("PRESsure:TYPE <Type>", SetPressureType),
                    new SCPICommand("PRESsure:CONTrol:MODE?", GetControlMode),
                    new SCPICommand("PRESsure:CONTrol:MODE <Value>", SetControlMode),
                    new SCPICommand("PRESsure:CONTrol:STABility?", GetStability),
                    new SCPICommand("PRESsure:CONTrol:STABility:LIMit?", GetStabilityLimit),
                    new SCPICommand("PRESsure:CONTrol:STABility <Value1>,<Value2>,<Value3>", SetStability),
                    new SCPICommand("PRESsure:CONTrol:SLEWrate?", GetSlewRate),
                    new SCPICommand("PRESsure:CONTrol:SLEWrate:LIMIt?", GetSlewRateLimit),
                    new SCPICommand("PRESsure:CONTrol:SLEWrate:MAX", SetSlewRateMAX),
                    new SCPICommand("PRESsure:CONTrol:SLEWrate:LIMIt <Value>", SetSlewRateLimit),
                    new SCPICommand("PRESsure:CONTrol:HEIGht:CORRection?", GetHeightCorrection),
                    new SCPICommand("PRESsure:CONTrol:HEIGht:CORRection <Enable>,<UnitType>,<Height>,<Density>,<Gravity>,<Temp>", SetHeightCorrection),
                    new SCPICommand("PRESsure:CONTrol:TARE?", GetTare),
                    new SCPICommand("PRESsure:CONTrol:TARE <Enable>,<Tare>", SetTare),
                    new SCPICommand("PRESsure:FIXEd:ATM?", GetFixedATMPV),
                    new SCPICommand("PRESsure:FIXEd:ATM <value>", SetFixedATMPV),
                    new SCPICommand("PRESsure:SWITch:TYPE?", GetSwitchType),
                    new SCPICommand("PRESsure:SWITch:TYPE <value>", SetSwitchType),
                    new SCPICommand("PRESsure:SWITch:VALUe?", GetSwitchValue),
                    new SCPICommand("PRESsure:SWITch:VALUe:RESEt", SetSwitchValueRest),
                    new SCPICommand("PRESsure:Vent?", GetVentPressure),
                    new SCPICommand("PRESsure:Vent <value>", SetVentPressure),
                    new SCPICommand("PRESsure:Vent:LIMit?", GetVentPressureLimit),
                    new SCPICommand("PRESsure:EXTEnd:INTErface:STATe?", GetExtendInterfaceState),//PRESsure:EXTend:INTerface:STATe?
                    new SCPICommand("PRESsure:EXTEnd:INTErface:Remote <type>,<value>", SetExtendRemodeState),//PRESsure:EXTend:INTerface:Remote <type>,<value>
                    new SCPICommand("PRESsure:EXTEnd:INTErface:MODE <type>,<mode>", SetExtendMode),//PRESsure:EXTend:INTerface:MOde <type>,<mode>
                    new SCPICommand("PRESsure:EXTEnd:INTErface:MODE? <type>", GetExtendMode),//PRESsure:EXTend:INTerface:MOde? <type>
                    new SCPICommand("PRESsure:STEP?", GetPressureStep),
                    new SCPICommand("PRESsure:STEP <Value>", SetPressureStep),
                    new SCPICommand("PRESsure:STEP:UP", PressureStepUp),
                    new SCPICommand("PRESsure:STEP:DOWN", SetPressureDown),
                    new SCPICommand("PRESsure:STEP:RANGe?", GetPressureStepRange)
                );
            }
        }

        private static CommandResponse GetSetPointLimitRange(CommandRequest request)
        {
            var ControlSetupInfo = ControllerAPI.GetControlSetupInfo();
            // The null-conditional check rejects both a null setup info and a null TargetLimit
            // with an execution error.
            if (ControlSetupInfo?.TargetLimit != null)
            {
                var TargetLimit = ControlSetupInfo.TargetLimit;
                PressureUnit punit = Units.GetUnitById(TargetLimit.UnitId) as PressureUnit;
                PressureType ctrlPType = TargetLimit.PType;
                // The same ".a" rule is used as for live readings: an Absolute type with a
                // gauge-type unit gets the suffix.
                string unitString = ctrlPType == PressureType.Absolute && punit.PUnitType == PressureUnitType.Gauge ?
                   $"{punit.CommunicationName}.a" : punit.CommunicationName;
                // The limits are trimmed and joined with '~', then a space and the unit. For
                // example, limits "0" and "100" with unit U give "0~100 U".
                string setpointlimitRange = $"{TargetLimit.LowerLimitText.Trim()}~{TargetLimit.UpperLimitText.Trim()} {unitString}";

                return new CommandResponse(setpointlimitRange);
            }
            return new CommandResponse(ExecutionError.ConditionsForExecutionNotMet);
        }

        private static CommandResponse GetVentPressureLimit(CommandRequest request)
        {
            string unitString = string.Empty;

            var ControlSetupInfo = ControllerAPI.GetControlSetupInfo();
            if (ControlSetupInfo != null)
            {
                // The unit id comes from the VentPressure settings, but the pressure type for the
                // ".a" suffix comes from the setup's own PType.
                PressureUnit punit = Units.GetUnitById(ControlSetupInfo.VentPressure.UnitId) as PressureUnit;
                var ctrlPType = ControlSetupInfo.PType;
                var unitcomName = ctrlPType == PressureType.Absolute && punit.PUnitType == PressureUnitType.Gauge ?
                   $"{punit.CommunicationName}.a" : punit.CommunicationName;
                // The reply has the form "lower~upper unit", built from the vent lower and upper
                // values.
                unitString = $"{ControlSetupInfo.VentPressure.VentPressureLower}~{ControlSetupInfo.VentPressure.VentPressureUpper} {unitcomName}";
            }

            // Once built, the text always contains '~', so it is empty only when the setup info
            // was null, and that case is the one reported as an error.
            return string.IsNullOrEmpty(unitString) ? new CommandResponse(ExecutionError.ConditionsForExecutionNotMet) : new CommandResponse(unitString);
        }

        private static CommandResponse GetSlewRateLimit(CommandRequest request)
        {
            string unitString = string.Empty;

            var ControlSetupInfo = ControllerAPI.GetControlSetupInfo();
            if (ControlSetupInfo != null)
            {
                // The slew-rate unit text is used exactly as the controller supplies it, with no
                // ".a" rule applied. The reply has the form "lower~upper unitText".
                unitString = $"{ControlSetupInfo.ControlSlewRate.ControlPressureRateLowerPerTime}~{ControlSetupInfo.ControlSlewRate.ControlPressureRateUpperPerTime} {ControlSetupInfo.ControlSlewRate.UnitCommunicationText}";
            }

            // As with the vent limit, only a null setup info leaves the text empty and gives an
            // execution error.
            return string.IsNullOrEmpty(unitString) ? new CommandResponse(ExecutionError.ConditionsForExecutionNotMet) : new CommandResponse(unitString);
        }

        #endregion
    }
}
