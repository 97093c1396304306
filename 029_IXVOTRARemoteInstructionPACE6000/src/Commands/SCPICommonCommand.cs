/*
 * Registers a PACE-style SCPI command set on a shared SCPI interpreter and answers each command by
 * querying the controller, module and system APIs. Initialize must run first: it stores the
 * interpreter in s_SCPIEntity, and Initialize_Pressure, Initialize_Unit, ClearStatus and
 * QueryErrorMessage reach it only through a null-conditional, so they do nothing with it before
 * then. Each handler checks the request's parameter strings, calls one API and turns the result
 * into a CommandResponse: success, a bare value string, or an SCPI error code. Setters check the
 * parameter count before indexing, so an empty parameter list never reads past the array.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;

namespace IXVOTRA.Remote.Instruction.PACE6000.Commands
{
    /// <summary>
    /// The PACE command set. Initialize stores the SCPI instance first, registers the common IEEE
    /// 488.2 commands, then the pressure groups. Replies are the bare values: the instruction's
    /// formatter puts the command header in front (":SENS:PRES 12.345").
    /// </summary>
    internal static class SCPICommonCommand
    {
        /// <summary>
        /// Interpreter set by Initialize and null until then; every use below goes through ?. for
        /// that reason.
        /// </summary>
        static SCPI? s_SCPIEntity;

        public static void Initialize(SCPI scpi)
        {
            // Stored before any registration because the two group initializers add their commands
            // through this field, not through the parameter.
            s_SCPIEntity = scpi;
            scpi.Commands.AddCommands(
                new SCPICommand("*IDN?", QueryIdentification),
                new SCPICommand("*RST", Reset),
                new SCPICommand("*CLS", ClearStatus),
                new SCPICommand("SYSTem:ERRor[:NEXT]?", QueryErrorMessage));
            // Pressure group first, then unit group; both add to the same command collection that
            // the IEEE 488.2 commands were just added to.
            Initialize_Pressure();
            Initialize_Unit();
        }

        #region IEEE 488.2
        /// <summary>
        /// "maker,model,serial number,firmware version" of the host; empty without product info.
        /// </summary>
        static CommandResponse QueryIdentification(CommandRequest request)
        {
            var info = SystemAPI.GetProductInfo();
            // Missing product info answers OperationFailed, so the reply is never a partial
            // identity string.
            if (info == null)
                return new CommandResponse(ExecutionError.OperationFailed);
            return new CommandResponse($"{info.Host.FactoryName},{info.Host.Model},{info.Host.SN},{info.Host.FirmwareVersion}");
        }

        static CommandResponse Reset(CommandRequest request)
        {
            return CommandResponse.Success;
        }

        static CommandResponse ClearStatus(CommandRequest request)
        {
            // Empties the queued errors, so a following SYSTem:ERRor? query reads from a cleared
            // stack.
            s_SCPIEntity?.ErrorMgr.ClearErrorStack();
            return CommandResponse.Success;
        }

        /// <summary>
        /// Each query removes the error it returns.
        /// </summary>
        static CommandResponse QueryErrorMessage(CommandRequest request)
        {
            return new CommandResponse(s_SCPIEntity?.ErrorMgr.PopErrorStack());
        }
        #endregion

        #region 压力
        internal static void Initialize_Pressure()
        {
            // Bracketed keywords are optional parts of an SCPI header, so ":PRES?" and
            // ":SENS:PRES?" reach the same handler.
            s_SCPIEntity?
              .Commands
              .AddCommands(
                new SCPICommand("[:SENSe]:PRESsure?", GetPressure),
                new SCPICommand("[:SOURce]:PRESsure[:LEVel][:IMMediate][:AMPLitude] <value>", SetSetpoint),
                new SCPICommand("[:SOURce]:PRESsure[:LEVel][:IMMediate][:AMPLitude]?", GetSetpoint),
                new SCPICommand(":OUTPut[:STATe] <state>", SetOutputState),
                new SCPICommand(":OUTPut[:STATe]?", GetOutputState));
        }

        /// <summary>
        /// The controller's pressure in its current unit, as the live data shows it.
        /// </summary>
        static CommandResponse GetPressure(CommandRequest request)
        {
            var data = ControllerAPI.GetNngLiveData();
            if (data == null)
                return new CommandResponse(ExecutionError.ExecutionError);
            // ValueText is already formatted in the current unit and resolution; Trim strips any
            // padding so the reply is the bare number.
            return new CommandResponse(data.ValueText.Trim());
        }

        /// <summary>
        /// The setpoint is taken in the target's current unit and must lie within its range.
        /// </summary>
        static CommandResponse SetSetpoint(CommandRequest request)
        {
            // A missing parameter and a non-numeric one, such as "abc", both answer
            // MissingParameter.
            if (request.ParameterInfo.Params.Length < 1 || !double.TryParse(request.ParameterInfo.Params[0], out double value))
                return new CommandResponse(CommandError.MissingParameter);
            var target = ControllerAPI.GetTargetInfo();
            if (target == null)
                return new CommandResponse(ExecutionError.ExecutionError);
            // Bounds are inclusive: with Lrv 0 and Urv 100, a setpoint of 100 is accepted and
            // 100.1 is OutOfRange.
            if (value < target.Lrv || value > target.Urv)
                return new CommandResponse(ExecutionError.OutOfRange);
            // Unit and pressure type are taken from the current target, so only the value changes;
            // any refusal from the controller becomes SettingsConflict.
            return ControllerAPI.SetTarget(value, target.UnitId, target.PType, false).IsSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetSetpoint(CommandRequest request)
        {
            var target = ControllerAPI.GetTargetInfo();
            if (target == null)
                return new CommandResponse(ExecutionError.ExecutionError);
            return new CommandResponse(target.TargetValueText.Trim());
        }

        /// <summary>
        /// ON (1) starts control, OFF (0) returns to measuring.
        /// </summary>
        static CommandResponse SetOutputState(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length < 1)
                return new CommandResponse(CommandError.MissingParameter);
            string state = request.ParameterInfo.Params[0];
            // "1" or "ON" in any case starts control, "0" or "OFF" returns to measuring; anything
            // else, such as "2", falls through to InvalidParameter.
            if (state == "1" || state.Equals("ON", StringComparison.OrdinalIgnoreCase))
                return ControllerAPI.SetControl().IsSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
            if (state == "0" || state.Equals("OFF", StringComparison.OrdinalIgnoreCase))
                return ControllerAPI.SetMeasure() ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
            return new CommandResponse(CommandError.InvalidParameter);
        }

        static CommandResponse GetOutputState(CommandRequest request)
        {
            var data = ControllerAPI.GetNngLiveData();
            if (data == null)
                return new CommandResponse(ExecutionError.ExecutionError);
            // Only the Control running status reads as "1"; every other status reports "0".
            return new CommandResponse(data.ControlStatus == ControllerRunningStatus.Control ? "1" : "0");
        }
        #endregion

        #region 单位
        internal static void Initialize_Unit()
        {
            s_SCPIEntity?
              .Commands
              .AddCommands(
                new SCPICommand(":UNIT[:PRESsure] <unit>", SetPressureUnit),
                new SCPICommand(":UNIT[:PRESsure]?", GetPressureUnit));
        }

        /// <summary>
        /// The unit by its PACE name ("KPA", "MBAR"), ignoring case.
        /// </summary>
        static CommandResponse SetPressureUnit(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length < 1)
                return new CommandResponse(CommandError.MissingParameter);
            // Each PRESSURE_UNITS entry pairs a unit id (Item1) with its PACE name (Item2); the
            // parameter is matched against the name and the id is what gets applied.
            var unit = PaceUnitList.PRESSURE_UNITS.FirstOrDefault(o => o.Item2.Equals(request.ParameterInfo.Params[0], StringComparison.OrdinalIgnoreCase));
            if (unit == null)
                return new CommandResponse(CommandError.InvalidParameter);
            // Changes the unit of the current range; a false result becomes SettingsConflict.
            return ModuleAPI.SetCurrentRangeUnit(unit.Item1) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetPressureUnit(CommandRequest request)
        {
            var data = ControllerAPI.GetNngLiveData();
            // Reverse lookup from the live data's unit id to its PACE name; null live data and an
            // id with no PACE name both give ExecutionError.
            var unit = data == null ? null : PaceUnitList.PRESSURE_UNITS.FirstOrDefault(o => o.Item1 == data.UnitID);
            if (unit == null)
                return new CommandResponse(ExecutionError.ExecutionError);
            return new CommandResponse(unit.Item2);
        }
        #endregion
    }
}
