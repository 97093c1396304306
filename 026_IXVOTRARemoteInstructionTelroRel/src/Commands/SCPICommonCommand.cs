/*
 * Registers SCPI remote-control commands on a shared SCPI engine and implements each handler. A
 * handler turns text parameters into calls on the controller, module, system and communication
 * APIs, then formats the result as a reply string or an ExecutionError. Initialize must run first:
 * it stores the engine in s_SCPIEntity, adds the common star commands, then calls each group
 * initializer, and those reach the engine only through that field. Most setters read a fresh setup
 * snapshot, check the new value against limits held in that snapshot, change one field and send
 * the whole structure back, so the other settings are re-sent as they are. The standard groups
 * report failures as ExecutionError codes, while the DIAGnostic group answers with literal strings
 * such as OK and ERROR.
 */
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Remote.Instruction.GlobalFeature;
using System.IO.Ports;
using Obdalio.Core;
using Obdalio.OS.Native;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;

namespace IXVOTRA.Remote.Instruction.TelroRel.Commands
{
    /// <summary>
    /// Holds no state apart from the engine reference, and every handler fetches fresh data from
    /// the APIs on each call, so replies reflect the device at the moment of the request.
    /// </summary>
    static class SCPICommonCommand
    {
        #region 计算类
        /// <summary>
        /// Assigned only in Initialize. The group initializers and the error-stack handlers use
        /// null-conditional access on it, so before Initialize they register nothing and the error
        /// query passes null into its response.
        /// </summary>
        static Obdalio.Protocols.Scpi.SCPI? s_SCPIEntity;
        /// <summary>
        /// Registers the setpoint-limit and vent-pressure commands. In SCPI pattern notation a
        /// bracketed node such as [:PRESsure] is optional, so CALC:LIM:LOW and
        /// CALCulate:PRESsure:LIMit:LOWer reach the same handler.
        /// </summary>
        internal static void Initialize_Calculate()
        {
            s_SCPIEntity?
              .Commands
              .AddCommands(
                new SCPICommand("CALCulate[:PRESsure]:LIMit:LOWer <low>", SetSetPointLimitLower),
                new SCPICommand("CALCulate[:PRESsure]:LIMit:LOWer?", GetSetPointLimitLower),
                new SCPICommand("CALCulate[:PRESsure]:LIMit:UPPer <high>", SetSetPointLimitUpper),
                new SCPICommand("CALCulate[:PRESsure]:LIMit:UPPer?", GetSetPointLimitUpper),
                new SCPICommand("CALCulate[:PRESsure]:LIMit:STATe  <enable>", SetSetPointLimitEnable),
                new SCPICommand("CALCulate[:PRESsure]:LIMit:STATe?", GetSetPointLimitEnable),
                new SCPICommand("CALCulate[:PRESsure]:LIMit:VENT <value>", SetVentPressure),
                new SCPICommand("CALCulate[:PRESsure]:LIMit:VENT?", GetVentPressure)
             );
        }
        /// <summary>
        /// Replies with the trimmed lower-limit text, a space and the protocol unit name, so a
        /// LrvText of " 10.5" in a unit named kPa gives "10.5 kPa". Missing setup info or a missing
        /// TargetLimit gives SettingConflict.
        /// </summary>
        static CommandResponse GetSetPointLimitLower(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info?.TargetLimit != null)
            {
                var condition = info.TargetLimit;
                var value = condition.LrvText.Trim() + " " + TelroRelPUnitCollection.GetTelroRelPUnitName(condition.UnitId);
                return new CommandResponse(value);
            }
            else
                return new CommandResponse(ExecutionError.SettingConflict);
        }
        /// <summary>
        /// Accepts one numeric parameter. double.TryParse follows the current culture, so the
        /// expected decimal separator comes from the host's culture settings.
        /// </summary>
        static CommandResponse SetSetPointLimitLower(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length >= 1 && double.TryParse(request.ParameterInfo.Params[0], out var value))
            {
                var info = ControllerAPI.GetControlSetupInfo();
                // The new lower value must lie inside the hardware window LowerLimit..UpperLimit
                // and must not exceed the current upper value. With a window of -100..700 and Urv
                // 500, a request of 600 is rejected and 450 is accepted.
                if (value < info.TargetLimit.LowerLimit || value > info.TargetLimit.UpperLimit || value > info.TargetLimit.Urv)
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);
                // Only Lrv changes on the snapshot. SetTargetLimit receives the whole TargetLimit,
                // so Urv and Enabled are written back with their current values.
                info.TargetLimit.Lrv = value;
                return ControllerAPI.SetTargetLimit(info.TargetLimit) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
            }
            else
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }

        /// <summary>
        /// Same reply format as the lower-limit query, built from UrvText. The text is trimmed and
        /// joined to the unit name with a single space.
        /// </summary>
        static CommandResponse GetSetPointLimitUpper(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if(info?.TargetLimit!=null)
            {
                var condition = info.TargetLimit;
                var value = condition.UrvText.Trim() + " " + TelroRelPUnitCollection.GetTelroRelPUnitName(condition.UnitId);
                return new CommandResponse(value);
            }
            else
            return new CommandResponse(ExecutionError.SettingConflict);
        }

        /// <summary>
        /// Mirrors SetSetPointLimitLower for the upper value, keeping the pair ordered so that Lrv
        /// never ends up above Urv through these two commands.
        /// </summary>
        static CommandResponse SetSetPointLimitUpper(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length >= 1 && double.TryParse(request.ParameterInfo.Params[0], out var value))
            {
                var info = ControllerAPI.GetControlSetupInfo();
                // The new upper value must lie inside LowerLimit..UpperLimit and must not fall
                // below the current Lrv. With Lrv 20, a request of 10 is rejected even if the
                // hardware window allows it.
                if (value < info.TargetLimit.LowerLimit || value > info.TargetLimit.UpperLimit || value < info.TargetLimit.Lrv)
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);
                info.TargetLimit.Urv = value;
                return ControllerAPI.SetTargetLimit(info.TargetLimit) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
            }
            else
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }

        /// <summary>
        /// Takes the limit-enable flag as 1/0 or ON/OFF. ON and OFF are matched without regard to
        /// case, and any other text is refused before the device is contacted.
        /// </summary>
        static CommandResponse SetSetPointLimitEnable(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length >= 1)
            {
                var p = request.ParameterInfo.Params[0];
       
                bool enabled = false;
                if (p == "1" || p.ToLower() == "on")
                    enabled = true;
                else if (p == "0" || p.ToLower() == "off")
                    enabled = false;
                else
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);
                // Only Enabled is changed, and the Lrv/Urv pair is re-sent unchanged together with
                // it.
                var info = ControllerAPI.GetControlSetupInfo();
                info.TargetLimit.Enabled = enabled;
                return ControllerAPI.SetTargetLimit(info.TargetLimit) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
            }
            else
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }
        /// <summary>
        /// Replies "1" when the setpoint limit is enabled and "0" otherwise, the same encoding the
        /// setter accepts.
        /// </summary>
        static CommandResponse GetSetPointLimitEnable(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info?.TargetLimit == null)
                return new CommandResponse(ExecutionError.SettingConflict);
            string value = info.TargetLimit.Enabled ? "1" : "0";
            return new CommandResponse(value);
        }

        /// <summary>
        /// Sets the vent pressure from one numeric parameter. The number is read in whatever unit
        /// and pressure type the vent setting already has, because those are passed back unchanged.
        /// </summary>
        static CommandResponse SetVentPressure(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length >= 1 && double.TryParse(request.ParameterInfo.Params[0], out var value))
            {
                var info = ControllerAPI.GetControlSetupInfo();
                // Bounds are inclusive: with VentPressureLower 0 and VentPressureUpper 50, both 0
                // and 50 pass and 50.1 is refused.
                if (value < info.VentPressure.VentPressureLower || value > info.VentPressure.VentPressureUpper)
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);
                return ControllerAPI.SetVentPressure(value, info.VentPressure.UnitId, info.VentPressure.PType) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
            }
            else
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }
        /// <summary>
        /// Replies with the vent pressure text, a space and the unit name. Unlike the limit
        /// queries, the text is not trimmed first.
        /// </summary>
        static CommandResponse GetVentPressure(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info?.VentPressure != null)
            {
                var condition = info.VentPressure;
                var value = condition.VentPressureValueText + " " + TelroRelPUnitCollection.GetTelroRelPUnitName(condition.UnitId);
                return new CommandResponse(value);
            }
            else
                return new CommandResponse(ExecutionError.SettingConflict);
        }
        #endregion

        #region 系统类
        /// <summary>
        /// Assigns s_SCPIEntity before calling the group initializers, because each of them reads
        /// that field and registers nothing while it is null. After the star commands it adds the
        /// scalar, output, calculate, unit, system and diagnostic groups, in that order.
        /// </summary>
        public static void Initialize(SCPI scpi)
        {
            s_SCPIEntity = scpi;
            scpi.Commands.AddCommands(
                 new SCPICommand("*IDN?", QueryIdentification),
                 new SCPICommand("*RST", Reset),
                 new SCPICommand("*CLS", ClearStatus),
                 new SCPICommand("SYSTem:ERRor?", QueryErrorMessage)
                 );
            Initialize_Scalar();
            Initialize_Output();
            Initialize_Calculate();
            Initialize_Unit();
            Initialize_System();
            Initialize_Diagnostic();
        }


        static CommandResponse QueryIdentification(CommandRequest req)
        {
            // Product info is read afresh on every *IDN? query, so a change in serial number or
            // firmware shows up without re-initialising.
            var info = SystemAPI.GetProductInfo();
            var context = string.Empty;
            if(info!=null)
            {
                var sn = info.Host.SN;
                var firmwareVersion = info.Host.FirmwareVersion;
                // The reply is "'<SN>',IXVOTRA-HOST <firmware>". If no product info is available,
                // the reply is an empty string.
                context = "'" + sn + "',IXVOTRA-HOST " + firmwareVersion;
            }
            return new CommandResponse(context);
        }

        /// <summary>
        /// Starts a background task that waits one second and then reboots the operating system,
        /// and returns Success at once. The delay lets the Success reply be sent before the reboot
        /// begins. SYSTem:RESet is registered to this same handler.
        /// </summary>
        static CommandResponse Reset(CommandRequest req)
        {
			Task.Run(new Action(() =>
			{
				Task.Delay(1000).Wait();
				ExitWindows.Reboot();
			}));
			return CommandResponse.Success;
        }

        /// <summary>
        /// Empties the error stack held by the engine's error manager, so a following SYSTem:ERRor?
        /// has nothing left to pop.
        /// </summary>
        static CommandResponse ClearStatus(CommandRequest req)
        {
            s_SCPIEntity?.ErrorMgr.ClearErrorStack();
            return CommandResponse.Success;
        }


        /// <summary>
        /// Each query pops one entry from the error stack, so a client reads the queued errors by
        /// repeating SYSTem:ERRor?.
        /// </summary>
        static CommandResponse QueryErrorMessage(CommandRequest req)
        {
            var err = s_SCPIEntity?.ErrorMgr.PopErrorStack();
            return new CommandResponse(err);
        }
        #endregion

        #region DIAGnostic
        /// <summary>
        /// Registers the DIAGnostic commands. Most of their handlers reply with plain strings such
        /// as OK, ERROR or an error-code text rather than with ExecutionError values.
        /// </summary>
        internal static void Initialize_Diagnostic()
        {
            s_SCPIEntity?
              .Commands
              .AddCommands(
                    new SCPICommand("DIAGnostic:PRESsure:RANGe:UPPer?", GetControllerURV),
                    new SCPICommand("DIAGnostic:PRESsure:RANGe:LOWer?", GetControllerLRV),
                    new SCPICommand("DIAGnostic:IDN?", GetSN),
                    new SCPICommand("DIAGnostic:PRESsure <pv>,<punit>", SetTargettEx),
                    new SCPICommand("DIAGnostic:UNIT:PRESsure?", GetPressureUnit),
                    new SCPICommand("DIAGnostic:UNIT:PRESsure <punit>", SetPunitEx),
                    new SCPICommand("DIAGnostic:OUTPut:MODE?", GetControlSateEx),
                    new SCPICommand("DIAGnostic:OUTPut:MODE <mode>", SetControlSateEx),
                     new SCPICommand("DIAGnostic:MEASure?", GetPressureEx),
                       new SCPICommand("DIAGnostic:PRESsure?", GetTargetAndPValueAndIsStabled),
                       new SCPICommand("DIAGnostic:VENT", SetVentEx),
                       new SCPICommand("DIAGnostic:CALibration:ZERO:RUN", SetZeroEx)
                );
        }

        /// <summary>
        /// Formats Urv with seven decimals, then strips trailing zeros and a trailing dot: 100.5
        /// becomes "100.5000000" and then "100.5", and 100 becomes "100.0000000", then "100." and
        /// then "100". Zeros before the dot stay, because the trim stops at the dot.
        /// </summary>
        static CommandResponse GetControllerURV(CommandRequest request)
        {
            var info = ControllerAPI.GetTargetInfo();
            if (info != null)
            {
                return new CommandResponse(info.Urv.ToString("F7").TrimEnd('0').TrimEnd('.'));
            }
            else
                return new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// Same seven-decimal trimming as GetControllerURV, applied to Lrv. A value of 0 gives "0".
        /// </summary>
        static CommandResponse GetControllerLRV(CommandRequest request)
        {
            var info = ControllerAPI.GetTargetInfo();
            if (info != null)
            {
                return new CommandResponse(info.Lrv.ToString("F7").TrimEnd('0').TrimEnd('.'));
            }
            else
                return new CommandResponse(ExecutionError.ExecutionError);
        }


        /// <summary>
        /// Replies with the host serial number, or an empty string when no product info is
        /// available.
        /// </summary>
        static CommandResponse GetSN(CommandRequest request)
        {
            var info = SystemAPI.GetProductInfo();
            string? sn = string.Empty;
            if(info!=null)
            {
                sn=info.Host.SN;
            }
            return new CommandResponse(sn);
        }



        /// <summary>
        /// DIAGnostic:PRESsure<pv>,<punit>
        /// pv为压力值，punit为压力单元名称
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static CommandResponse SetTargettEx(CommandRequest request)
        {
            // Reads pv and an optional unit name. When a unit is given, it is applied before the
            // range check, so a pv that is then refused still leaves the unit changed.
            var ps = request.ParameterInfo.Params;
            if (ps?.Length < 0)
            {
                return new CommandResponse("ERROR");
            }
            // A missing or non-numeric pv gives the literal "ERROR" and changes nothing.
            if(ps.Length < 1 || !double.TryParse(ps[0],out double pv))
            {
                return new CommandResponse("ERROR");
            }
            if (ps.Length >= 2)
            {
                // The unit name is matched without regard to case against the names in
                // TelroRelPUnitCollection.Map. A name with no match yields a default pair whose
                // Key is null, so that unit is silently skipped and pv is read in the current
                // unit.
                var unitName = ps[1];
                //转为Unit
                var kv = TelroRelPUnitCollection.Map.FirstOrDefault(o=>o.Value.Name.ToLower() == unitName.ToLower());
                // The mapped key must also exist in PressureUnit.Collection. Only then is the
                // range unit switched, and a failed switch ends the request with "ERROR".
                if (kv.Key != null && PressureUnit.Collection.FirstOrDefault(o => o.Id == kv.Key.Id) != null)
                {
                    if (!ModuleAPI.SetCurrentRangeUnit(kv.Key.Id))
                    {
                        return new CommandResponse("ERROR");
                    }
                }
            }
            // Target info is read after any unit change, so Lrv, Urv and UnitId already reflect
            // the new unit. The range check is inclusive.
            var ret=ControllerAPI.GetTargetInfo();
            if (pv < ret.Lrv || pv > ret.Urv)
            {
                return new CommandResponse("PARAMETER OVER RANGE.");
            }
            else if ((ControllerAPI.SetTarget(pv, ret.UnitId, false)).IsSuccess)
            {
                return new CommandResponse("OK");
            }
            else
            {
                return new CommandResponse("ERROR");
            }
        }
        /// <summary>
        /// DIAGnostic:UNIT:PRESsure<punit>
        /// punit为压力单元名称
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static CommandResponse SetPunitEx(CommandRequest request)
        {
            // Accepts either a numeric code or a unit name. A number is matched against the Id of
            // the map's value, that is the protocol's own code, while the unit actually set is the
            // Id of the map's key.
            var para = string.Empty;
            var ret=false;
            if (request.ParameterInfo.Params.Length >= 1)
            {
                para = request.ParameterInfo.Params[0];
                if(int.TryParse(para,out int val))
                {
                    //转为Unit
                    var kv = TelroRelPUnitCollection.Map.FirstOrDefault(o => o.Value.Id == val);
                    // The key must also be present in PressureUnit.Collection. If it is not, or if
                    // nothing matched, ret stays false and the reply is "ERROR".
                    if (kv.Key != null && PressureUnit.Collection.FirstOrDefault(o => o.Id == kv.Key.Id) != null)
                    {
                        ret=ModuleAPI.SetCurrentRangeUnit(kv.Key.Id);
                    }

                } else
                {
                    //转为Unit
                    var kv = TelroRelPUnitCollection.Map.FirstOrDefault(o => o.Value.Name.ToLower() == para.ToLower());
                    if (kv.Key != null && PressureUnit.Collection.FirstOrDefault(o => o.Id == kv.Key.Id) != null)
                    {
                        ret=ModuleAPI.SetCurrentRangeUnit(kv.Key.Id);
                    }
                }


                return ret?new CommandResponse("OK"):new CommandResponse("ERROR");
            }
            else
            {
                return new CommandResponse("ERROR");
            }
        }
        /// <summary>
        /// :DIAGnostic.OUTPut:MODE?：查询控制请求
        /// 返回字符串是：CONTROL,
        ///MEASURE,
        ///VENT。
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static CommandResponse GetControlSateEx(CommandRequest request)
        {
            // Replies with the controller's running-status enum name in upper case, for example a
            // status named Control becomes "CONTROL".
            var status = ControllerAPI.GetNngLiveData();

            var value =status.ControlStatus;

            var str= value.ToString();

            return new CommandResponse(str.ToUpper());
        }

        /// <summary>
        ///:DIAGnostic.OUTPut:MODE {MEASURE|VENT|CONTROL}   如果请求失败返回字符串ERROR，成功OK
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static CommandResponse SetControlSateEx(CommandRequest request)
        {
            // The mode is trimmed and matched without regard to case. Each request is tried up to
            // three times and returns "OK" at the first success. An unknown mode, a missing
            // parameter or three failures all reach the final "ERROR".
            if (request.ParameterInfo.Params.Length != 0)
            {
                //设置请求
                var para = request.ParameterInfo.Params[0].Trim();    
                 if (para.ToUpper() == "CONTROL")
                {
                    for (int i = 0; i < 3 ; i++)
                    {
                        // SetControl returns a result object checked through IsSuccess, whereas
                        // SetMeasure and SetVent return a plain bool.
                        if (ControllerAPI.SetControl().IsSuccess)
                        {
                            return new CommandResponse("OK");
                        } 
                    }
                }else if (para.ToUpper() == "MEASURE")
                {
                    for (int i = 0; i < 3 ; i++)
                    {
                        if ((ControllerAPI.SetMeasure()))
                        {
                                return new CommandResponse("OK");
                        }
                        
                    }
                }else if (para.ToUpper() == "VENT")
                {
                    for (int i = 0; i < 3 ; i++)
                    {
                        if ((ControllerAPI.SetVent()))
                            {
                                return new CommandResponse("OK");
                            }
                        
                    }
                        
                }
             }
            return new CommandResponse("ERROR"); ;//设置失败
        }
        /// <summary>
        ///:DIAGnostic:MEASure? 读取压力值PV；
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static CommandResponse GetPressureEx(CommandRequest request)
        {
            // Replies with the live pressure text, trimmed and without a unit.
            return new CommandResponse($"{ControllerAPI.GetNngLiveData().ValueText.Trim()}");
        }

        /// <summary>
        ///:DIAGnostic:PRESsure? 读取目标值、压力值、稳定状态和单位（有文本）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static CommandResponse GetTargetAndPValueAndIsStabled(CommandRequest request)
        {
            // Builds "target,value,stable,unit", where stable is 1 or 0. For example a target of
            // 100.00, a reading of 99.98 and a stable state give "100.00,99.98,1,<unit name>".
            var info=ControllerAPI.GetNngLiveData();


            int temp =info.IsStabled ? 1:0;
            // The live UnitID is resolved through Units and cast with as, so an id that is not a
            // pressure unit passes null to the name lookup.
            var pUnit = Units.GetUnitById(info.UnitID) as PressureUnit;
            var context= $"{info.TargetValueText.Trim()},{ info.ValueText.Trim()},{temp},{TelroRelPUnitCollection.GetTelroRelPUnitName(pUnit)}";
            
            return new CommandResponse(context);
        }
        /// <summary>
        /// :DIAGnostic:VENT：请求VENT动作
        /// 成功则返回字符串OK，
        /// 失败则返回ERROR:1006
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static CommandResponse SetVentEx(CommandRequest request)
        {
			// Makes one vent attempt with no retry, unlike DIAGnostic:OUTPut:MODE VENT, and
			// reports failure with the fixed text ERROR:1006.
			if (ControllerAPI.SetVent())
			{
				return new CommandResponse("OK");
			}
			else
			{
				return new CommandResponse("ERROR:1006");
			}
            
        }

        /// <summary>
        /// ：DIAGnostic:CALibration:ZERO:RUN：执行归零命令
        /// 成功则返回字符串OK，
        /// 失败则返回ERROR:1005
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static CommandResponse SetZeroEx(CommandRequest request)
        {
			// Makes one zero attempt and reports failure with the fixed text ERROR:1005.
			// SENSe:ZERO calls the same API but answers with SCPI codes.
			if (ControllerAPI.SetZero())
			{
                return new CommandResponse("OK");
            }
			else
			{
                return new CommandResponse("ERROR:1005");
            }
            
        }
        #endregion

        #region Output
        /// <summary>
        /// Registers the source, correction and output commands. The TYPE[1-6] suffix is read back
        /// in GetPressureType through HeaderInfo["TYPE"].
        /// </summary>
        internal static void Initialize_Output()
        {
            s_SCPIEntity?
              .Commands
              .AddCommands(
                    new SCPICommand("[SOURce:]PRESsure <pressure_value>", SetPressureTarget),
                    new SCPICommand("[SOURce:]PRESsure?", GetPressure),
                    new SCPICommand("[SOURce:]PRESsure:TYPE <type>", SetPressureType),
                    new SCPICommand("[SOURce:]PRESsure:TYPE[1-6]?", GetPressureType),

                    new SCPICommand("[SOURce:]PRESsure:LIMit:UPPer?", GetPressureLimitUpper),
                    new SCPICommand("[SOURce:]PRESsure:LIMit:LOWer?", GetPressureLimitLower),

                    new SCPICommand("[SOURce:]PRESsure:SLEW  <value>", SetPressureSlew),
                    new SCPICommand("[SOURce:]PRESsure:SLEW? [LOWer|UPPer]", GetPressureSlew),

                    new SCPICommand("[SOURce:]PRESsure:SLEW:TYPE <type>", SetPressureSlewType),
                    new SCPICommand("[SOURce:]PRESsure:SLEW:TYPE?", GetPressureSlewType),

                    new SCPICommand("[SOURce:]PRESsure:TOLerance  <value>", SetPressureStability),
                    new SCPICommand("[SOURce:]PRESsure:TOLerance?", GetPressureStability),

                    new SCPICommand("[SOURce:]CORRection[:STATe]  <enable>", SetHeightDifferenceCorrectionEnable),
                    new SCPICommand("[SOURce:]CORRection[:STATe]?", GetHeightDifferenceCorrectionEnable),

                    new SCPICommand("[SOURce:]CORRection:DATA <METRic>,<height>,<density>,<gravity>", SetHeightDifferenceCorrectionInfo),
                    new SCPICommand("[SOURce:]CORRection:DATA?", GetHeightDifferenceCorrectionInfo),
                    new SCPICommand("[SOURce:]CORRection:OFFSet?", GetHeightDifferenceCorrectionOffset),

                    new SCPICommand("OUTPut[:PRESsure]:MODE <State>", SetControlState),
                    new SCPICommand("OUTPut[:PRESsure]:MODE?", GetControlState),
                    new SCPICommand("OUTPut[:PRESsure]:STABle?", GetPressureIsStatble),
                    new SCPICommand("READ:PRESsure? [<Numeric>]", GetCurrentPressure)
                    );
        }


        /// <summary>
        /// A missing parameter, a non-numeric value or a target outside the inclusive Lrv..Urv
        /// range all end in ParameterOutOfRange. Only a failed SetTarget gives ExecutionError. The
        /// target is set in the current unit and pressure type.
        /// </summary>
        static CommandResponse SetPressureTarget(CommandRequest request)
        {

            if (request.ParameterInfo.Params.Length >= 1)
            {
                var info = ControllerAPI.GetTargetInfo();
                if (Double.TryParse(request.ParameterInfo.Params[0], out var target))
                {
                    if (target >= info.Lrv && target <= info.Urv)
                    {
                        var result = ControllerAPI.SetTarget(target, info.UnitId, info.PType, false);
                        return result.IsSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
                    }
                }
            }
            return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }

        /// <summary>
        /// Replies with "target text,unit name". The target text is not trimmed.
        /// </summary>
        static CommandResponse GetPressure(CommandRequest request)
        {
            var info = ControllerAPI.GetTargetInfo();
            if(info!=null)
            {
                var context = info.TargetValueText + "," + TelroRelPUnitCollection.GetTelroRelPUnitName(info.UnitId);
                return new CommandResponse(context);
            }
            else
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// Maps the parameter to a PressureType. The comparison is exact and case-sensitive on the
        /// trimmed text, so "g" is refused while "G" and "0" are accepted.
        /// </summary>
        static CommandResponse SetPressureType(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length < 1)
                return new CommandResponse(ExecutionError.ParameterOutOfRange);

            string mode = request.ParameterInfo.Params[0].Trim();
            PressureType pType;
            if (mode == "G" ||mode=="0")
            {
                pType = PressureType.Gauge;
            }
            else if (mode == "A" || mode == "1")
            {
                pType = PressureType.Absolute;
            }
            else if(mode=="D" || mode=="2")
            {
                pType = PressureType.Gauge;
            }

            else
            {
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
            }
            var info = ControllerAPI.GetControlSetupInfo();
            bool ret = false;
            // The change is attempted only when the setup allows changing the pressure type.
            // Otherwise ret stays false and the reply is SettingConflict.
            if (info.EnableSetPType)
            {
                ret = ControllerAPI.SetPressureType(pType);
            }
            return ret ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
        }

        static CommandResponse GetPressureType(CommandRequest request)
        {
            // The header suffix picks a module slot: 1 reads PMs[0], 2 reads PMs[1], 3 reads
            // PMs[3], 4 reads PMs[6], 5 reads PMs[7] and 6 reads PMs[4]. Suffix 1 reports
            // PressureType while the others report InnerPressureType. A null or offline slot gives
            // ParameterOutOfRange.
            int idx = request.HeaderInfo["TYPE"];
            var mouduleList = SystemAPI.GetControllerPMs();
            string result=string.Empty;
            // On a Liquid board, suffixes 4 and 5 are not mapped, so they always give
            // ParameterOutOfRange.
            if (ControllerAPI.GetNngLiveData().BoardType == IXVOTRA.Common.Enum.ControllerBoardType.Liquid)
            {

                if (idx == 1 && mouduleList.PMs[0]?.IsOnline == true)
                {
                    result = mouduleList.PMs[0].PressureType.ToString();
                }
                else if (idx == 2 && mouduleList.PMs[1]?.IsOnline == true)
                {
                    result = mouduleList.PMs[1].InnerPressureType.ToString();
                }
                else if (idx == 3 && mouduleList.PMs[3]?.IsOnline == true)
                {
                    result = mouduleList.PMs[3].InnerPressureType.ToString();
                }
                else if (idx == 6 && mouduleList.PMs[4]?.IsOnline == true)
                {
                    result = mouduleList.PMs[4].InnerPressureType.ToString();
                }
                else
                {
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);
                }

            }
            else
            {

                if (idx == 1 && mouduleList.PMs[0]?.IsOnline == true)
                {
                    result = mouduleList.PMs[0].PressureType.ToString();
                }
                else if (idx == 2 && mouduleList.PMs[1]?.IsOnline == true)
                {
                    result = mouduleList.PMs[1].InnerPressureType.ToString();
                }
                else if (idx == 3 && mouduleList.PMs[3]?.IsOnline == true)
                {
                    result = mouduleList.PMs[3].InnerPressureType.ToString();
                }
                else if (idx == 4 && mouduleList.PMs[6]?.IsOnline == true)
                {
                    result = mouduleList.PMs[6].InnerPressureType.ToString();
                }
                else if (idx == 5 && mouduleList.PMs[7]?.IsOnline == true)
                {
                    result = mouduleList.PMs[7].InnerPressureType.ToString();
                }
                else if (idx == 6 && mouduleList.PMs[4]?.IsOnline == true)
                {
                    result = mouduleList.PMs[4].InnerPressureType.ToString();
                }
                else
                {
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);
                }
            }
            return new CommandResponse(result);
        }

        /// <summary>
        /// Uses default double formatting for Urv, unlike the seven-decimal trimming in the
        /// DIAGnostic range queries. The value is followed by a comma and the unit name.
        /// </summary>
        static CommandResponse GetPressureLimitUpper(CommandRequest request)
        {
            var info = ControllerAPI.GetTargetInfo();
            if (info != null)
            {
                var context = info.Urv.ToString() + "," + TelroRelPUnitCollection.GetTelroRelPUnitName(info.UnitId);
                return new CommandResponse(context);
            }
            else
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// Same "value,unit" format as GetPressureLimitUpper, built from Lrv.
        /// </summary>
        static CommandResponse GetPressureLimitLower(CommandRequest request)
        {
            var info = ControllerAPI.GetTargetInfo();
            if (info != null)
            {
                var context = info.Lrv.ToString() + "," + TelroRelPUnitCollection.GetTelroRelPUnitName(info.UnitId);
                return new CommandResponse(context);
            }
            else
                return new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// Checks only that the parameter is numeric. The slew is sent in the slew setting's
        /// current pressure unit per second, and whether it is accepted rests entirely on the
        /// result of SetSlewRate.
        /// </summary>
        static CommandResponse SetPressureSlew(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info == null)
            {
                return new CommandResponse(ExecutionError.SettingConflict);
            }
            if (request.ParameterInfo.Params.Length < 1 || !double.TryParse(request.ParameterInfo.Params[0], out var slew))
            {
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
            }
            var rateInfo = info.ControlSlewRate;
            return ControllerAPI.SetSlewRate(1, slew, rateInfo.PressureUnitId, RateUnit._1_s.Id) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
        }

        /// <summary>
        /// The optional argument must be LOWer or UPPer in full, matched without regard to case.
        /// Short forms such as LOW fail the check and give ParameterOutOfRange.
        /// </summary>
        static CommandResponse GetPressureSlew(CommandRequest request)
        {
            string param = string.Empty;
            if(request.ParameterInfo.Params.Length>=1)
            {
                param=request.ParameterInfo.Params[0];
            }
            if (!string.IsNullOrEmpty(param) && param.ToLower() != "lower" && param.ToLower() != "upper")
            {
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
            }
            var info = ControllerAPI.GetControlSetupInfo();
            if (info != null)
            {
                string value = string.Empty;
                // The reply is "type,slew,unit". An unknown pressure unit name falls back to an
                // empty unit field.
                var slewType = info.ControlSlewRate.SlewRateType.ToString();
                string slew=string.Empty;
                if(param.ToLower() == "lower")
                {
                    // The lower rate is rounded to the setup's Decimals and printed with at most
                    // seven decimals. With Decimals 3, a rate of 12.34567 becomes 12.346. The
                    // other branches use default formatting after the same rounding.
                    slew=Math.Round(info.ControlSlewRate.ControlPressureRateLowerPerSecond,info.Decimals).ToString("#0.#######");
                }else if(param.ToLower() == "upper")
                {
                    slew=Math.Round(info.ControlSlewRate.ControlPressureRateUpperPerSecond,info.Decimals).ToString();
                }else
                {
                    // With no argument, slew type 0 reports the upper rate and any other type
                    // reports the custom SlewRateValuePerSecond.
                    if(info.ControlSlewRate.SlewRateType==0)
                    {
                        //max 
                        slew=Math.Round(info.ControlSlewRate.ControlPressureRateUpperPerSecond,info.Decimals).ToString();
                    }else
                    {
                        slew=Math.Round(info.ControlSlewRate.SlewRateValuePerSecond,info.Decimals).ToString();
                    }
                }
                var unit = TelroRelPUnitCollection.GetTelroRelPUnitName(info.ControlSlewRate.PressureUnitId) ?? "";
                value= $"{slewType},{slew},{unit}";
                return new CommandResponse(value);
            } else
                return new CommandResponse(ExecutionError.SettingConflict);
        }

        /// <summary>
        /// Slew type 0 is reported as "Max" and every other value as "Custom", matching the words
        /// SetPressureSlewType accepts.
        /// </summary>
        static CommandResponse GetPressureSlewType(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            string vale = string.Empty;
            if (info != null)
            {
                if (info.ControlSlewRate.SlewRateType == 0)
                {
                    return new CommandResponse("Max");
                }
                else
                {
                    return new CommandResponse("Custom");
                }
            }else
                return new CommandResponse(ExecutionError.SettingConflict);
        }

        static CommandResponse SetPressureSlewType(CommandRequest request)
        {
            // The parameter is checked against max and custom before any mode change, so other
            // text is refused without contacting the controller.
            if (request.ParameterInfo.Params.Length >= 1 && (request.ParameterInfo.Params[0].ToLower() == "max" || request.ParameterInfo.Params[0].ToLower() == "custom"))
            {
                bool result = false;
                if (request.ParameterInfo.Params[0].ToLower() == "max")
                {
                    // Max maps to the Standard working pattern and Custom to Custom. The
                    // match ignores case.
                    result = ControllerAPI.SetControllerMode(IXVOTRA.Common.Enum.ControlWorkingPattern.Standard);
                }
                else
                {
                    result = ControllerAPI.SetControllerMode(IXVOTRA.Common.Enum.ControlWorkingPattern.Custom);
                }
                return result ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
            }
            else
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }

        /// <summary>
        /// Replies with the stability tolerance in percent, using default number formatting.
        /// </summary>
        static CommandResponse GetPressureStability(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            string value = string.Empty;
            value = info.Stability.StabilityValueInPercent.ToString();
            return new CommandResponse(value);
        }

        /// <summary>
        /// The value must lie inside StabilityValueInPercentLower..Upper, bounds included. Missing
        /// setup info gives SettingConflict.
        /// </summary>
        static CommandResponse SetPressureStability(CommandRequest request)
        {

            if (request.ParameterInfo.Params.Length >= 1 && double.TryParse(request.ParameterInfo.Params[0], out var value))
            {
                var info = ControllerAPI.GetControlSetupInfo();
                if (info == null)
                {
                    return new CommandResponse(ExecutionError.SettingConflict);
                }
                if (value < info.Stability.StabilityValueInPercentLower || value > info.Stability.StabilityValueInPercentUpper)
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);
                var stability = info.Stability;
                // Both the percent flag and the value are set before SetStability, so the
                // tolerance is always sent in percent form whatever form it had before.
                stability.IsStabilityValueInPercent = true;
                stability.StabilityValueInPercent = value;

                return ControllerAPI.SetStability(stability) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
            }
            else
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }

        /// <summary>
        /// Replies "1" or "0" for the height-correction flag. Missing setup or correction data
        /// gives SettingConflict.
        /// </summary>
        static CommandResponse GetHeightDifferenceCorrectionEnable(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info == null || info.HeightCorrection == null)
                return new CommandResponse(ExecutionError.SettingConflict);
            var settings = info.HeightCorrection;
            string value = settings.Enabled ? "1" : "0";
            return new CommandResponse(value);
        }

        /// <summary>
        /// Accepts 1/0 or ON/OFF, with ON and OFF matched without regard to case.
        /// </summary>
        static CommandResponse SetHeightDifferenceCorrectionEnable(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length >= 1)
            {
                var p = request.ParameterInfo.Params[0];
           
                bool enabled = false;
                if (p == "1" || p.ToLower() == "on")
                    enabled = true;
                else if (p == "0" || p.ToLower() == "off")
                    enabled = false;
                else
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);
                bool result = false;
                var info = ControllerAPI.GetControlSetupInfo();
                // Only the enabled flag changes. Unit system, height, density, gravity and
                // temperature are re-sent from the current settings. Missing data leaves result
                // false, which gives SettingConflict.
                if (info != null && info.HeightCorrection != null)
                {
                    result = ControllerAPI.SetHeightCorrection(
                        enabled,
                        info.HeightCorrection.IsMetric,
                        info.HeightCorrection.Height,
                        info.HeightCorrection.Density,
                        info.HeightCorrection.Gravity,
                        info.HeightCorrection.Temperature,
                        info.HeightCorrection.TemperatureUnitId
                        );
                }
                return result ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
            }
            else
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }

        static CommandResponse SetHeightDifferenceCorrectionInfo(CommandRequest request)
        {
            // Needs four parameters: unit system, height, density and gravity. METR and ENGL are
            // rewritten in place to their full words before validation.
            var cmds = request.ParameterInfo.Params;
            if (cmds.Length < 4)
            {
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
            }
            if (cmds[0].ToLower() == "metr")
            {
                cmds[0] = "metric";
            }
            if (cmds[0].ToLower() == "engl")
            {
                cmds[0] = "english";
            }
            if ((cmds[0].ToLower() != "metric" && cmds[0].ToLower() != "english") || 
                !double.TryParse(cmds[1], out var height) || 
                !double.TryParse(cmds[2], out var density) || 
                !double.TryParse(cmds[3], out var gravity))
            {
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
                
            }
            // Bounds for metric are height -1000..1000, density 0.01..2000 and gravity 9..10.
            // "METR,2,1000,9.8" passes, while a gravity of 9.81 with height 1200 fails on the
            // height.
            if (cmds[0].ToLower() == "metric"&& (
                height<-1000 ||height>1000||
                density<0.01 ||density>2000||
                gravity<9||gravity>10)
                )
            {
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
            }

            // Bounds for english are height -394..394, density 0.001..124.844 and gravity 29..33.
            // "ENGL,2,1000,32.2" fails because 1000 exceeds the density bound.
            if(cmds[0].ToLower()== "english" && (
                height<-394||height>394||
                density<0.001 ||density>124.844||
                gravity < 29 ||gravity>33
                ))
            {
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
            }
            bool result = false;
            var info = ControllerAPI.GetControlSetupInfo();
            if (info != null && info.HeightCorrection != null)
            {
                // The enabled flag and the temperature fields are kept from the current settings.
                // Only the unit system and the three numbers come from the request.
                var enabled = info.HeightCorrection.Enabled;
                var metric = cmds[0].ToLower() == "metric" ? true : false;
                result = ControllerAPI.SetHeightCorrection(
                    enabled,
                    metric,
                    height, density, gravity,
                    info.HeightCorrection.Temperature,
                    info.HeightCorrection.TemperatureUnitId
                    );
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
        }

        /// <summary>
        /// Replies "Metric,h,d,g" or "English,h,d,g" with default double formatting, the same field
        /// order the setter takes.
        /// </summary>
        static CommandResponse GetHeightDifferenceCorrectionInfo(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info == null || info.HeightCorrection == null)
                return new CommandResponse(ExecutionError.SettingConflict);
            var settings = info.HeightCorrection;
            var type = settings.IsMetric ? "Metric" : "English";
            var height = settings.Height;
            var density = settings.Density;
            var gravity = settings.Gravity;
            var param = $"{type},{height},{density},{gravity}";
            return new CommandResponse(param);
        }

        static CommandResponse GetHeightDifferenceCorrectionOffset(CommandRequest request)
        {
            var info = ControllerAPI.GetNngLiveData();
            // A NaN correction offset is reported as 0. The unit comes from the live reading, not
            // from the correction settings.
            var value = double.IsNaN( info.HeightCorrectionValue) ? 0 : info.HeightCorrectionValue;
            var param = $"{value},{TelroRelPUnitCollection.GetTelroRelPUnitName(info.UnitID)}";
            return new CommandResponse(param);
        }


        /// <summary>
        ///:OUTPut:PRESsure.MODE[?]{CONTrol|MEASure|VENT}
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static CommandResponse SetControlState(CommandRequest request)
        {
            // Accepts control/cont, measure/meas or vent, matched without regard to case. It makes
            // a single attempt, unlike the DIAGnostic variant which retries three times.
            bool result = false;
            if (request.ParameterInfo.Params.Length >= 1)
            {
                var param = request.ParameterInfo.Params[0];

                if (param.ToLower() == "control" || param.ToLower() == "cont")
                    result = ControllerAPI.SetControl().IsSuccess;
                else if(param.ToLower()== "measure" || param.ToLower() == "meas")

                    result = ControllerAPI.SetMeasure();
                else if (param.ToLower() == "vent")
                    result = ControllerAPI.SetVent();
                else
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);
                return result ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
            }
            else
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }

        static CommandResponse GetControlState(CommandRequest request)
        {
            string state = string.Empty;
            var info = ControllerAPI.GetNngLiveData();
            var value = info.ControlStatus;
            // Replies with the SCPI mixed-case long form of the running status. Any other status
            // gives the fallback string.
            if (value== IXVOTRA.Common.Enum.ControllerRunningStatus.Measure)
            {
                state = "MEASure";
            }
            else if (value == IXVOTRA.Common.Enum.ControllerRunningStatus.Vent)
            {
                state = "VENT";
            }
            else if (value == IXVOTRA.Common.Enum.ControllerRunningStatus.Control)
            {
                state = "CONTrol";
            }
            else
            {
                state = "Unkown";
            }
            return new CommandResponse(state);
        }

        static CommandResponse GetPressureIsStatble(CommandRequest request)
        {
            // Replies "1" when the live pressure is stable and "0" otherwise.
            var info=ControllerAPI.GetNngLiveData();
            string value = info.IsStabled ? "1" : "0";
            return new CommandResponse(value);
        }

        /// <summary>
        /// Parameter "1" adds the unit and "2" adds the unit and the 1/0 stable flag. Any other
        /// value, or no parameter, returns the bare reading. The number uses default double
        /// formatting of Value, for example 101.325 gives "101.325".
        /// </summary>
        public static CommandResponse GetCurrentPressure(CommandRequest request)
        {
            var info = ControllerAPI.GetNngLiveData();
            string value= string.Empty;
            if(request.ParameterInfo.Params.Length!=0&&request.ParameterInfo.Params[0]=="1")
            {
                //单位

                value = $"{info.Value},{TelroRelPUnitCollection.GetTelroRelPUnitName(info.UnitID)}";

            }else if(request.ParameterInfo.Params.Length != 0 && request.ParameterInfo.Params[0] == "2")
            {
                //稳定情况
                var isState =  info.IsStabled? "1":"0";
                value = $"{info.Value},{TelroRelPUnitCollection.GetTelroRelPUnitName(info.UnitID)},{isState}";
            }
            else
            {
                //压力
                value = info.Value.ToString();
            }
            return new CommandResponse(value);
        }
        #endregion

        #region 测量类
        /// <summary>
        /// Registers the measurement commands. The [1-6] suffix on PRESsure is read in
        /// MeasureScalar through HeaderInfo.
        /// </summary>
        internal static void Initialize_Scalar()
        {
            s_SCPIEntity?
              .Commands
              .AddCommands(
                    new SCPICommand("MEASure[:SCALar][:PRESsure[1-6]]?", MeasureScalar),
                    new SCPICommand("SENSe[:PRESsure]:MODE <type>", SetPressureMode),
                    new SCPICommand("SENSe[:PRESsure]:MODE?", GetPressureMode),
                    new SCPICommand("SENSe[:PRESsure]:DIGit <digit>", SetPressureDigit),
                    new SCPICommand("SENSe[:PRESsure]:DIGit? [MINimum|MAXimum]", GetPressureDigit),
                    new SCPICommand("SENSe[:PRESsure]:RANGe[:UPPer]?", GetRangeURV),
                    new SCPICommand("SENSe[:PRESsure]:RANGe:LOWer?", GetRangeLRV),
                    new SCPICommand("SENSe[:PRESsure]:ZERO ", SetZero));

        }
    
        static CommandResponse MeasureScalar(CommandRequest request)
        {
            var info = ControllerAPI.GetNngLiveData();
            string value=string.Empty;
            string unit = string.Empty;
            // The numeric suffix of PRESsure[1-6] picks which reading to return. Each branch also
            // requires that sensor's bit in PMStatus. Bit 1 covers suffixes 1 and 2, bit 8 covers
            // 3, bit 16 covers 4, bit 32 covers 5 and bit 4 covers 6. Anything else gives
            // ParameterOutOfRange.
            int idx = request.HeaderInfo["PRESsure"];
            // The reply is "value,unit". Suffixes 2 and 3 use their own module's unit, while 1, 4,
            // 5 and 6 use the main live UnitID. For example PMStatus 9 (binary 1001) allows
            // suffixes 1, 2 and 3, and suffix 6 would also need bit 4.
            if(idx==1 && (info.PMStatus&1)==1)
            {
                //绝压
                value = info.ValueText;
                unit=TelroRelPUnitCollection.GetTelroRelPUnitName(info.UnitID);
            }else if(idx==2 && (info.PMStatus&1)==1)
            {
                //IMP绝压
                value = info.RealTimeInfo.IPMH_FilterPValueText;
                unit=TelroRelPUnitCollection.GetTelroRelPUnitName(info.RealTimeInfo.IPMH_UnitId);
                
            }else if(idx==3 &&((info.PMStatus&8)==8))
            {
                value=info.RealTimeInfo.ExtPM_FilterPValueText;
                unit=TelroRelPUnitCollection.GetTelroRelPUnitName(info.RealTimeInfo.ExtPM_UnitId);
            }else if(idx == 4 && (info.PMStatus &16)==16)
            {
                //S1 Diff
                value = info.RealTimeInfo.S1ValueText;
                unit=TelroRelPUnitCollection.GetTelroRelPUnitName(info.UnitID);
            }
            else if (idx == 5 && (info.PMStatus & 32)==32)
            {
                //S2 Diff
                value = info.RealTimeInfo.S2ValueText;
                unit = TelroRelPUnitCollection.GetTelroRelPUnitName(info.UnitID);
            }
            else if (idx == 6 && (info.PMStatus & 4) ==4)
            {
                //Baro 
                value=info.RealTimeInfo.Baro_FilterPValueText;
                unit = TelroRelPUnitCollection.GetTelroRelPUnitName(info.UnitID);
            }
            else
            {
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
            }
            return new CommandResponse(value+","+ unit);
        }

        /// <summary>
        /// Accepts absolute/abs or gauge/gaug, matched without regard to case. Bad or missing input
        /// gives InconsistentParameterSetting rather than ParameterOutOfRange.
        /// </summary>
        static CommandResponse SetPressureMode(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length < 1)
            {
                return new CommandResponse(ExecutionError.InconsistentParameterSetting);
            }
            string mode = request.ParameterInfo.Params[0];
            PressureType pType;
            if (mode.ToLower() == "absolute" || mode.ToLower() == "abs")
            {
                pType = PressureType.Absolute;
            }
            else if (mode.ToLower() == "gauge" || mode.ToLower() == "gaug")
            {
                pType = PressureType.Gauge;
            }
            else
            {
                return new CommandResponse(ExecutionError.InconsistentParameterSetting);
            }
            var info = ControllerAPI.GetControlSetupInfo();
            bool ret = false;
            // As in SetPressureType, the change is attempted only when the setup allows it.
            // Otherwise the reply is SettingConflict.
            if (info.EnableSetPType)
            {
                ret = ControllerAPI.SetPressureType(pType);
            }
            return ret ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
        }

        static CommandResponse GetPressureMode(CommandRequest request)
        {
            string value = string.Empty;
            var para = ControllerAPI.GetNngLiveData();
            // Any type other than Absolute, and also null live data, is reported as GAUGE.
            if (para?.PType == PressureType.Absolute)
            {
                value = "ABS";
            }
            else
            {
                value = "GAUGE";
            }
            return new CommandResponse(value);
        }

        static CommandResponse GetPressureDigit(CommandRequest request)
        {
            // MIN/MINIMUM and MAX/MAXIMUM return the fixed bounds 5 and 7, which match the range
            // SetPressureDigit accepts. Without an argument the current digit count from live data
            // is returned.
            if (request.ParameterInfo.Params.Length >= 1)
            {
                if (request.ParameterInfo.Params[0].ToLower() == "minimum" || request.ParameterInfo.Params[0].ToLower() == "min")
                {
                    return new CommandResponse("5");
                }
                else if (request.ParameterInfo.Params[0].ToLower() == "maximum" || request.ParameterInfo.Params[0].ToLower() == "max")
                {
                    return new CommandResponse("7");
                }else
                {
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);
                }
            }
            var digit = ControllerAPI.GetNngLiveData().Digits;
            return new CommandResponse(digit.ToString());
        }

        static CommandResponse SetPressureDigit(CommandRequest request)
        {
            // The resolution is set on the range that is currently live, so the range id is read
            // before the parameter is parsed.
            var rangeId = ControllerAPI.GetNngLiveData().RangeId;
            var info = ModuleAPI.GetMeasureSetupInfo(rangeId);
            if (request.ParameterInfo.Params.Length >= 1)
            {
                var param = request.ParameterInfo.Params[0];
                int digit = 0;
                // An integer from 5 to 7 is taken as it is. "6" gives 6, while "8" falls through
                // to the word checks and is refused. Only the full words minimum and maximum are
                // accepted here.
                if (int.TryParse(param, out var value) && value >= 5 && value <= 7)
                {
                    digit = value;
                }
                else if (param.ToLower() == "minimum")
                {
                    digit = 5;
                }
                else if (param.ToLower() == "maximum")
                {
                    digit = 7;
                }
                else
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);
                return ModuleAPI.SetRangeResolution(rangeId, digit) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
            }
            else
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }

        /// <summary>
        /// Uses the first module marked Selected in the current range's measure setup and replies
        /// with its OranURV and that module's own unit. If no module is selected the reply is
        /// SettingConflict.
        /// </summary>
        static CommandResponse GetRangeURV(CommandRequest request)
        {
            var data = ControllerAPI.GetNngLiveData();
            var info = ModuleAPI.GetMeasureSetupInfo(data.RangeId);
            var module = info.Modules.FirstOrDefault(o => o.Selected);
            if (module != null)
            {
                var context=$"{module.OranURV},{TelroRelPUnitCollection.GetTelroRelPUnitName(module.PUnitId)}";
                return new CommandResponse(context);
            }
            else
            return new CommandResponse(ExecutionError.SettingConflict);
        }

        /// <summary>
        /// Same module selection as GetRangeURV, reporting OranLRV with the module's unit.
        /// </summary>
        static CommandResponse GetRangeLRV(CommandRequest request)
        {
            var data = ControllerAPI.GetNngLiveData();
            var info = ModuleAPI.GetMeasureSetupInfo(data.RangeId);
            var module = info.Modules.FirstOrDefault(o => o.Selected);
            if (module != null)
            {
                var context = $"{module.OranLRV},{TelroRelPUnitCollection.GetTelroRelPUnitName(module.PUnitId)}";
                return new CommandResponse(context);
            }
            else
                return new CommandResponse(ExecutionError.SettingConflict);
        }

        /// <summary>
        /// Zeroes the reading with one attempt and reports failure as SettingConflict.
        /// </summary>
        static CommandResponse SetZero(CommandRequest request)
        {
            return ControllerAPI.SetZero() ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
        }
        #endregion

        #region 系统类
        /// <summary>
        /// Registers the system commands. SYSTem:RESet reuses the *RST handler, so it reboots the
        /// host as well.
        /// </summary>
        internal static void Initialize_System()
        {
            s_SCPIEntity?
              .Commands
              .AddCommands(
                    new SCPICommand("SYSTem:VERSion? [\"APPLication\"|\"CONTroller:FIRMware\"|\"CONTroller:HARDware\"|\"MULTimeter:FIRMware\"|\"MULTimeter:HARDware\"|\"GPIO:BISO\"|\"FIELDBus:FIRMware\"|\"FIELDBus:HARDware\"|\"BOOSter:FIRMware\"|\"BOOSter:HARDware\"]", GetSystemVersion),
                    new SCPICommand("SYSTem:DATE?", GetSystemDate),
                    new SCPICommand("SYSTem:TIME?", GetSystemTime),
                    new SCPICommand("SYSTem:KLOCk   <Boolean>", SystemLock),
                    new SCPICommand("SYSTem:KLOCk?", GetSystemLock),
                    new SCPICommand("SYSTem:RESet", Reset),
                    new SCPICommand("SYSTem:COMMunicate:SERial:PARAmeter?", GetSystemRS232Info),
                    new SCPICommand("SYSTem:COMMunicate:SERial:PARAmeter <baud>,<DataBits>,<StopBits>, <Parity>", SetSystemRS232));
        }

        /// <summary>
        /// With no argument, a fixed literal is returned. Only APPLication, CONTroller:FIRMware and
        /// CONTroller:HARDware are answered, compared exactly and with case. Every other choice
        /// listed in the pattern gives ExecutionError.
        /// </summary>
        static CommandResponse GetSystemVersion(CommandRequest request)
        {
            string mode = string.Empty;
            if (request.ParameterInfo.Params.Length !=0)
            {
                mode = request.ParameterInfo.Params[0];
            }
            var info = SystemAPI.GetProductInfo();
            if (info != null)
            {
                string value = string.Empty;
                if (string.IsNullOrEmpty(mode))
                {
                    value = "1999.0";
                }
                else
                {
                    switch (mode)
                    {
                        case "APPLication":
                            value = info.Host.FirmwareVersion;
                            break;
                        case "CONTroller:FIRMware":
                            value = info.Controller.FirmwareVersion;
                            break;
                        case "CONTroller:HARDware":
                            value = info.Controller.HardWareVersion;
                            break;
                        default:
                            return new CommandResponse(ExecutionError.ExecutionError);
                    }
                }

                return new CommandResponse(value);
            }else
                return new CommandResponse(ExecutionError.ExecutionError);
        }

        static CommandResponse GetSystemDate(CommandRequest request)
        {
            var date = SystemAPI.GetDateTime();
            // Replies with the year, month and day joined by commas, without zero padding.
            return new CommandResponse($"{date.DateTimeNow.Year},{date.DateTimeNow.Month},{date.DateTimeNow.Day}");
        }

        static CommandResponse GetSystemTime(CommandRequest request)
        {
            var date = SystemAPI.GetDateTime();
            // Components are not zero-padded, so 9:05:07 is sent as "9,5,7".
            return new CommandResponse($"{date.DateTimeNow.Hour},{date.DateTimeNow.Minute},{date.DateTimeNow.Second}");
        }

        /// <summary>
        /// Requires exactly one parameter, where most setters accept one or more. The parameter is
        /// 1/0 or ON/OFF, with ON and OFF matched without regard to case.
        /// </summary>
        static CommandResponse SystemLock(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                var p = request.ParameterInfo.Params[0];

                bool enabled = false;
                if (p.Equals("1") || p.ToLower() == "on")
                    enabled = true;
                else if (p == "0" || p.ToLower() == "off")
                    enabled = false;
                else
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);

                return SystemAPI.SetLockScreenState(enabled,true) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);
            }
            else
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }

        static CommandResponse GetSystemLock(CommandRequest request)
        {
            // Replies "1" when the screen is locked and "0" otherwise.
            return new CommandResponse((SystemAPI.GetLockScreenState() ? 1 : 0).ToString());
        }

        static CommandResponse GetSystemRS232Info(CommandRequest request)
        {
            var info = CommunicationAPI.GetRS232();
            string str = string.Empty;
            if (info != null)
            {
                // Replies "baud,data bits,stop bits,parity", with stop bits as their integer value
                // and parity as its enum name, for example "9600,8,1,None".
                str = string.Format("{0},{1},{2},{3}", info.BaudRate, info.DataBits, (int)(info.COMStopBits), info.COMParity);
                return new CommandResponse(str);
            }else
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        static CommandResponse SetSystemRS232(CommandRequest request)
        {
            // Accepted values are the listed baud rates, 7 or 8 data bits and 1 or 2 stop bits.
            // Anything outside these lists gives ParameterOutOfRange.
            int[] bauds = new int[] { 9600, 19200, 38400, 57600, 115200 };
            int[] bits = new int[] { 7, 8 };
            int[] stopBits = new int[] { 1, 2 };
            // Parity is parsed by enum name without regard to case, or by number. Enum.IsDefined
            // then refuses numbers that are not a defined Parity value, such as "9".
            // "19200,8,1,even" is accepted.
            if (request.ParameterInfo.Params.Length >= 4 && int.TryParse(request.ParameterInfo.Params[0], out var baud) && int.TryParse(request.ParameterInfo.Params[1], out var bit)
                 && int.TryParse(request.ParameterInfo.Params[2], out var stopBit) && Enum.TryParse<Parity>(request.ParameterInfo.Params[3], true, out var parity) && Enum.IsDefined(parity))
            {
               
                if( bauds.Contains(baud) && bits.Contains(bit) && stopBits.Contains(stopBit))
                {
                    var rsInfo = new NngRS232
                    {
                        BaudRate = baud,
                        DataBits = bit,
                        COMStopBits = (StopBits)stopBit,
                        COMParity = parity
                    };
                    return CommunicationAPI.SetRS232(rsInfo) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);

                }else
                    return new CommandResponse(ExecutionError.ParameterOutOfRange);

            }
            else
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
        }
        #endregion

        #region UNIT
        /// <summary>
        /// Registers UNIT[:PRESsure]. Its query shares GetPressureUnit with
        /// DIAGnostic:UNIT:PRESsure?.
        /// </summary>
        internal static void Initialize_Unit()
        {
            s_SCPIEntity?
              .Commands
              .AddCommands(
                    new SCPICommand("UNIT[:PRESsure] <unit>", SetPressureUnit),
                    new SCPICommand("UNIT[:PRESsure]?", GetPressureUnit));
        }

        /// <summary>
        /// Matches a unit code or a name the same way as SetPunitEx but answers with SCPI codes. An
        /// unknown unit and a failed switch both give SettingConflict.
        /// </summary>
        static CommandResponse SetPressureUnit(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length >= 1)
            {
                var para = request.ParameterInfo.Params[0];
                bool result = false;
                if (int.TryParse(para, out var value))
                {
                    //转为Unit
                    var kv = TelroRelPUnitCollection.Map.FirstOrDefault(o => o.Value.Id == value);
                    if (kv.Key != null && PressureUnit.Collection.FirstOrDefault(o => o.Id == kv.Key.Id) != null)
                    {
                        result=ModuleAPI.SetCurrentRangeUnit(kv.Key.Id);
                    }

                }
                else
                {
                    //转为Unit
                    var kv = TelroRelPUnitCollection.Map.FirstOrDefault(o => o.Value.Name.ToLower() == para.ToLower());
                    if (kv.Key != null && PressureUnit.Collection.FirstOrDefault(o => o.Id == kv.Key.Id) != null)
                    {
                        result=ModuleAPI.SetCurrentRangeUnit(kv.Key.Id);
                    }
                }
                return result ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingConflict);

            }
            else
            {
                return new CommandResponse(ExecutionError.ParameterOutOfRange);
            }
        }

        static CommandResponse GetPressureUnit(CommandRequest request)
        {
            //转为Unit
            if ((ControllerAPI.GetNngLiveData() is { } paras) && Units.GetUnitById(paras.UnitID) is PressureUnit unit && unit != Unit.Empty)
            {
                return new CommandResponse(TelroRelPUnitCollection.GetTelroRelPUnitName(unit));

            }
            else
                return new CommandResponse(ExecutionError.ExecutionError);

        }
        #endregion
    }
}
