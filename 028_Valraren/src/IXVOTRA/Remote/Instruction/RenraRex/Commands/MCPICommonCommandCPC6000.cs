/*
 * Registers the CPC6000 remote command set on an MCPI and implements its handlers. Initialize
 * first runs the base class's registration, then adds each command text paired with a handler.
 * Each handler reads or writes the controller through ControllerAPI, ModuleAPI or SystemAPI and
 * returns a CommandResponse holding a reply string, Success or an error code. The handlers keep no
 * fields of their own, and read live data again on every call.
 */
using System;
using System.Linq;
using System.Text;

using Valraren.Protocol;

using Obdalio.Comm.Server;
using Obdalio.DotNetEx;

using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;

using Valraren.Protocol.Command;
using IXVOTRA.NngClient.API.Module;

namespace IXVOTRA.Remote.Instruction.RenraRex.Commands
{
    public class MCPICommonCommandCPC6000 : MCPICommonCommandBase
    {
        /// <summary>
        /// The name is passed to the base class and comes back as Name in the Id? reply;
        /// RenraRexInstruction builds this class for any model name it has no class of its own for.
        /// </summary>
        public MCPICommonCommandCPC6000(string name) : base(name) { }

        public override void Initialize(MCPI scpi)
        {
            // The base class registers its commands first, and the texts below are added after
            // them.
            base.Initialize(scpi);

            // Several texts share one handler: B?, BR?, BRS? and BS? answer exactly as A?, AR?,
            // ARS? and AS?, and Setpoint%, Setpt% and Setptpct all set the setpoint as a
            // percentage.
            scpi.Commands.AddCommands(
                new MCPICommand("Accuracy?", QueryFullScaleAccuracy),
                new MCPICommand("Accuracyst?", QueryAccuracyst),
                new MCPICommand("Alarm_limit?", QueryAlarm_limit),
                new MCPICommand("Alarm_limit", SetAlarm_limit),
                new MCPICommand("Control_default?", QueryControlDdefault),
                new MCPICommand("Control_default <value>", SetControlDdefault),
                new MCPICommand("Highspeed?", QueryFatMode),
                new MCPICommand("Highspeed <value>", SetFatMode),
                new MCPICommand("A?", QueryPressureA),
                new MCPICommand("AR?", QueryPressureRateA),
                new MCPICommand("ARS?", QueryPressureRateStableA),
                new MCPICommand("AS?", QueryPressureStableA),
                new MCPICommand("B?", QueryPressureA),
                new MCPICommand("BR?", QueryPressureRateA),
                new MCPICommand("BRS?", QueryPressureRateStableA),
                new MCPICommand("BS?", QueryPressureStableA),
                new MCPICommand("All?", QueryAllPressure),
                new MCPICommand("Absolute?", QueryAbs),
                new MCPICommand("Setpoint <value>", SetSetpoint),
                new MCPICommand("Setpoint?", QuerySetpoint),
                new MCPICommand("Setpoint% <value>", SetSetpointInPercent),
                new MCPICommand("Setpoint%?", QuerySetpointInPercent),
                new MCPICommand("Setpt% <value>", SetSetpointInPercent),
                new MCPICommand("Setptpct <value>", SetSetpointInPercent),
                new MCPICommand("Setptpct?", QuerySetpointInPercent),
                new MCPICommand("Vent_Limit <value>", SetVent_Limit),
                new MCPICommand("Vent_Limit?", QueryVent_Limit),
                
                new MCPICommand("Id?", QueryID)
                );
        }
        private CommandResponse SetControlDdefault(CommandRequest request)
        {
            // With no parameter or an unknown word the reply is Invalid_parameter, and the mode
            // is left as it is.
            if (request.ParameterInfo.Params.Length > 0)
            {

                //NONE /PRECISION /HIGHSPEED /CUSTOM
                string value = request.ParameterInfo.Params[0];
                // This is only a starting value, because each accepted word below assigns the
                // pattern again; NONE and PRECISION both end as Standard.
                var pattern = ControlWorkingPattern.Standard;
                if (value.Equals("PRECISION", StringComparison.CurrentCultureIgnoreCase) || value.Equals("NONE", StringComparison.CurrentCultureIgnoreCase))
                    pattern = ControlWorkingPattern.Standard;
                else if (value.Equals("HIGHSPEED", StringComparison.CurrentCultureIgnoreCase))
                    pattern = ControlWorkingPattern.Fast;
                else if (value.Equals("CUSTOM", StringComparison.CurrentCultureIgnoreCase))
                    pattern = ControlWorkingPattern.Custom;
                else
                    return new CommandResponse(CommandError.Invalid_parameter);

                ControllerAPI.SetControllerMode(pattern);

                return CommandResponse.Success;
            }
            else
                return new CommandResponse(CommandError.Invalid_parameter);
        }
        /// <summary>
        /// Maps the live mode back to a word. Standard reads as PRECISION, so after
        /// "Control_default NONE" this query answers PRECISION; NONE comes back only for a mode
        /// that is none of the three.
        /// </summary>
        private CommandResponse QueryControlDdefault(CommandRequest request)
        {
            var data = ControllerAPI.GetLiveData();
            if (data.ControllerMode == ControlWorkingPattern.Fast)
                return new CommandResponse("HIGHSPEED");
            else if (data.ControllerMode == ControlWorkingPattern.Standard)
                return new CommandResponse("PRECISION");
            else if (data.ControllerMode == ControlWorkingPattern.Custom)
                return new CommandResponse("CUSTOM");
            else
                return new CommandResponse("NONE");
        }
        /// <summary>
        /// Answers YES only when the mode is Fast, so Standard and Custom both answer NO. It reads
        /// GetNngLiveData, where most handlers here read GetLiveData.
        /// </summary>
        private CommandResponse QueryFatMode(CommandRequest request)
        {
            var data = ControllerAPI.GetNngLiveData();
            if (data.ControllerMode == ControlWorkingPattern.Fast)
            {
                return new CommandResponse("YES");
            }
            else
            {
                return new CommandResponse("NO");
            }
        }
        /// <summary>
        /// ON selects Fast and OFF selects Standard, ignoring case, and Custom cannot be chosen
        /// here. A missing or other word answers Execution_error, where Control_default answers
        /// Invalid_parameter.
        /// </summary>
        private CommandResponse SetFatMode(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                if (request.ParameterInfo.Params[0].Equals("ON", StringComparison.CurrentCultureIgnoreCase))
                    ControllerAPI.SetControllerMode(ControlWorkingPattern.Fast);
                else if (request.ParameterInfo.Params[0].Equals("OFF", StringComparison.CurrentCultureIgnoreCase))
                    ControllerAPI.SetControllerMode(ControlWorkingPattern.Standard);
                else
                    return new CommandResponse(ExecutionError.Execution_error);

                return CommandResponse.Success;
            }
            return new CommandResponse(ExecutionError.Execution_error);
        }
        private CommandResponse SetAlarm_limit(CommandRequest request)
        {
            return CommandResponse.Success;
        }
        private CommandResponse QueryAlarm_limit(CommandRequest request)
        {
            return CommandResponse.Success;
        }
        private CommandResponse QueryAccuracyst(CommandRequest request)
        {
            // Uses the module at index 1. An absent or offline module answers Execution_error;
            // otherwise the reply is the Accuracy of its first range.
            var module = ModuleAPI.GetModuleInfoByIndex(1);
            if (module != null && module.IsOnline)
            {
                return new CommandResponse(module.Ranges.FirstOrDefault().Accuracy);
            }
            else
                return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Same lookup and reply as QueryAccuracyst, so Accuracy? and Accuracyst? answer alike.
        /// </summary>
        private CommandResponse QueryFullScaleAccuracy(CommandRequest request)
        {
            var module = ModuleAPI.GetModuleInfoByIndex(1);
            if (module != null && module.IsOnline)
            {
                return new CommandResponse(module.Ranges.FirstOrDefault().Accuracy);
            }
            else
                return new CommandResponse(ExecutionError.Execution_error);
        }
        /// <summary>
        /// Builds "VALRAREN,&lt;Name&gt;,&lt;serial&gt;,&lt;firmware&gt;"; when no product info
        /// comes back, the reply is an empty string.
        /// </summary>
        private CommandResponse QueryID(CommandRequest request)
        {
            string info = string.Empty;
            string fw = string.Empty;
            var nnginfo = SystemAPI.GetProductInfo();
            if (nnginfo != null)
            {
                // The firmware field is whatever follows the first capital V: "V2.1.0" gives
                // "2.1.0" and "HW-V3" gives "3". A version with no V leaves the field empty.
                var startIndex = nnginfo.Host.FirmwareVersion.IndexOf("V");
                if (startIndex != -1)
                    fw = nnginfo.Host.FirmwareVersion.Substring(startIndex + 1, nnginfo.Host.FirmwareVersion.Length - startIndex - 1);
                info = $"VALRAREN,{Name},{nnginfo.Host.SN},{fw}";
            }
            return new CommandResponse(info);
        }
        private static CommandResponse QueryPressureStableA(CommandRequest request)
        {
            var data = ControllerAPI.GetLiveData();
            string value = data.IsStabled ? "YES" : "NO";
            return new CommandResponse(value);
        }
        private static CommandResponse QueryPressureRateStableA(CommandRequest request)
        {
            return new CommandResponse("NO IMPLEMENTE");
        }
        /// <summary>
        /// Replies with the ValueText of the first statistics entry whose type is ChangeRate.
        /// </summary>
        private static CommandResponse QueryPressureRateA(CommandRequest request)
        {
            var data = ControllerAPI.GetLiveData();

            var ary = data.StatisticsInfo.FirstOrDefault(o => o.Type == ExtendInfoType.ChangeRate);
            return new CommandResponse(ary.ValueText);
        }

        /// <summary>
        /// Scientific notation with seven decimals. A "+" is added only for positive values, since
        /// negatives already carry "-": 101.325 gives "+1.0132500E+002", and 0 gives
        /// "0.0000000E+000" with no sign.
        /// </summary>
        private static CommandResponse QueryPressureA(CommandRequest request)
        {
            var data = ControllerAPI.GetLiveData();

            string prefix = data.Value > 0 ? "+" : "";
            string sign = prefix + data.Value.ToString("E7");
            return new CommandResponse(sign);
        }
        private CommandResponse QueryVent_Limit(CommandRequest request)
        {
            var data = ControllerAPI.GetControlSetupInfo();
            return new CommandResponse(data.VentPressure.VentPressureValueText);
        }
        /// <summary>
        /// The value must parse as a double and lie within the setup's VentPressureLower and
        /// VentPressureUpper, both inclusive. It is applied in the unit and pressure type of the
        /// live data. Success is reported only when SetVentPressure returns true; with bounds 0 and
        /// 10, "12" answers Execution_error without calling it.
        /// </summary>
        private CommandResponse SetVent_Limit(CommandRequest request)
        {
            bool success = false;
            var data = ControllerAPI.GetLiveData();
            if (request.ParameterInfo.Params.Length > 0 && double.TryParse(request.ParameterInfo.Params[0], out double pressure))
            {
                var info = ControllerAPI.GetControlSetupInfo();
                if (pressure >= info.VentPressure.VentPressureLower && pressure <= info.VentPressure.VentPressureUpper)
                    success = ControllerAPI.SetVentPressure(pressure, data.UnitID, data.PType);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Gives the target as a percentage of the LRV to URV span, to two decimals: LRV 0, URV 200
        /// and target 50 give "25.00".
        /// </summary>
        private CommandResponse QuerySetpointInPercent(CommandRequest request)
        {
            var data = ControllerAPI.GetLiveData();
            return new CommandResponse(((100 * (data.TargetValue - data.LRV) / (data.URV - data.LRV))).ToString("F2"));
        }
        /// <summary>
        /// Inverse of QuerySetpointInPercent: a percentage from 0 to 100 inclusive becomes a value
        /// in the span, so LRV 0, URV 200 and 25 give a target of 50. A missing, unparsable or
        /// out-of-range value answers Execution_error.
        /// </summary>
        private CommandResponse SetSetpointInPercent(CommandRequest request)
        {
            var data = ControllerAPI.GetLiveData();

            if (request.ParameterInfo.Params.Length > 0 && double.TryParse(request.ParameterInfo.Params[0], out double p1))
            {
                if (p1 >= 0 && p1 <= 100)
                {
                    double value = (data.URV - data.LRV) * p1 / 100 + data.LRV;
                    ControllerAPI.SetTarget(value, data.UnitID, false);
                    return CommandResponse.Success;
                }
                else
                    return new CommandResponse(ExecutionError.Execution_error);
            }
            else
                return new CommandResponse(ExecutionError.Execution_error);
        }
        private CommandResponse QueryAllPressure(CommandRequest request)
        {
            var data = ControllerAPI.GetLiveData();
            // Entries come in a fixed order of IPMH, IPML, external module and ATM, each written
            // as "value unit" followed by a comma, for example "12.5 psi,14.7 psi".
            StringBuilder sb = new StringBuilder();
            // Readings are separated by commas, and only modules that are online are included.
            // If none are online, the reply is empty.
            if(data.IPMHIsOnline)
            {
                sb.Append($"{data.IPMH_PValueText} {data.IPMH_UnitText},");
            }
            if(data.IPMLIsOnline)
            {
                sb.Append($"{data.IPML_PValueText} {data.IPML_UnitText},");
            }
            if(data.IsExternalModuleOnline)
            {
                sb.Append($"{data.ExtPM_PValueText} {data.ExtPM_UnitText},");
            }
            if(data.ATMIsOnline)
            {
                sb.Append($"{data.ATMPM_PValueText} {data.ATMPM_UnitText},");
            }
            // TrimEnd removes only the comma after the last entry.
            return new CommandResponse(sb.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Answers YES only when the live pressure type is Absolute, and NO for every other type.
        /// </summary>
        private CommandResponse QueryAbs(CommandRequest request)
        {
            var data = ControllerAPI.GetLiveData();
            string absoluteMode = data.PType == Obdalio.Core.PressureType.Absolute ? "YES" : "NO";
            return new CommandResponse(absoluteMode);
        }

       
    }
}
