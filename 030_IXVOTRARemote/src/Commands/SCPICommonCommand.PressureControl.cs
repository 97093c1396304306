/*
 * Maps SCPI remote commands onto controller, module, personalization, communication and system
 * settings. Each private handler takes a CommandRequest, checks the parameter count, parses the
 * text with TryParse, calls ControllerAPI, ModuleAPI, PersonalizationAPI, CommunicationAPI or
 * SystemAPI, and turns the outcome into a CommandResponse. Queries answer with comma-joined text
 * built from a freshly fetched setup, target or live-data snapshot. Setters mostly read the
 * current snapshot first, change only the fields the request covers and write the whole object
 * back, so other settings keep their present values. Bad arguments give InvalidValue or
 * MissingParameter, while a missing snapshot or a false API result gives MeterNotActive;
 * Initialize_System registers the system, medium, display and Bluetooth command patterns on
 * s_SCPIEntity.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using Obdalio.Core;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;
using SystemAPI = IXVOTRA.NngClient.API.SystemAPI;

namespace IXVOTRA.Remote.Commands
{
    internal static partial class SCPICommonCommand
    {
        #region IXVOTRA Control
        private static CommandResponse SetSlewRateLimit(CommandRequest request)
        {
            // The setup snapshot supplies the pressure unit of the present slew rate; when it is
            // null the reply is MeterNotActive before the argument is even parsed.
            var controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            if (controlSetupInfo is null)
                return new CommandResponse(ExecutionError.MeterNotActive);

            // Only the first parameter is read and any extras are ignored; a missing or
            // non-numeric value gives InvalidValue.
            if (request.ParameterInfo.Params.Length < 1 || !double.TryParse(request.ParameterInfo.Params[0], out var setValue))
                return new CommandResponse(ExecutionError.InvalidValue);

            var currentSlewRate = controlSetupInfo.ControlSlewRate;
            // The new rate keeps the pressure unit already in use and always uses RateUnit._1_s as
            // its time unit, with the leading argument 1 passed as written; a false return is
            // reported as MeterNotActive.
            return ControllerAPI.SetSlewRate(1, setValue, currentSlewRate.PressureUnitId, RateUnit._1_s.Id) ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
        }

        private static CommandResponse GetStability(CommandRequest request)
        {
            var controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            if (controlSetupInfo is null)
                return new CommandResponse(ExecutionError.MeterNotActive);
            // The flag is sent inverted as text: "0" when the value is held in percent, "1" when
            // it is in pressure units, which is the same coding SetStability accepts in its first
            // parameter.
            var lastStabiliyInPercent = controlSetupInfo.Stability.IsStabilityValueInPercent ? "0" : "1";
            var stabilityValue = controlSetupInfo.Stability.StabilityValue.ToString() ?? "";
            var pressureUnit = controlSetupInfo.PressureUnitCommucationText;
            var stabilityValueInPercent = controlSetupInfo.Stability.StabilityValueInPercent.ToString() ?? "";
            var percentFs = "%FS";
            var timeInSecond = controlSetupInfo.Stability.StabilityTime.ToString() ?? "";
            // Both the absolute value with its unit and the percent value with the literal "%FS"
            // are always sent, whichever mode is active, followed by the time, for example
            // "0,0.02,unit,0.01,%FS,10".
            var stabilityResponse = $"{lastStabiliyInPercent},{stabilityValue},{pressureUnit},{stabilityValueInPercent},{percentFs},{timeInSecond}";

            return new CommandResponse(stabilityResponse);
        }

        private static CommandResponse GetStabilityLimit(CommandRequest request)
        {
            var controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            if (controlSetupInfo is null)
                return new CommandResponse(ExecutionError.MeterNotActive);
            // Lower limit then upper limit, each in default number formatting, with no unit
            // attached.
            var limitResponse = $"{controlSetupInfo.Stability.StabilityValueLower},{controlSetupInfo.Stability.StabilityValueUpper}";
            return new CommandResponse(limitResponse);
        }

        private static CommandResponse SetStability(CommandRequest request)
        {
            // All checks run before the device is queried: at least three parameters, the first
            // exactly "0" or "1", the second a double and the third an int. Any failure gives
            // InvalidValue without touching the setup.
            if (request.ParameterInfo.Params.Length < 3 ||
                (request.ParameterInfo.Params[0] != "0" && request.ParameterInfo.Params[0] != "1") ||
                !double.TryParse(request.ParameterInfo.Params[1], out var stabilityValue) ||
                !int.TryParse(request.ParameterInfo.Params[2], out var stabilityTime))
            {
                return new CommandResponse(ExecutionError.InvalidValue);
            }

            var controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            if (controlSetupInfo is null)
                return new CommandResponse(ExecutionError.MeterNotActive);

            // The fetched Stability object is edited in place and sent back whole, so fields the
            // request does not name keep their current values.
            var stability = controlSetupInfo.Stability;
            // "0" selects percent mode, mirroring the coding GetStability reports.
            stability.IsStabilityValueInPercent = request.ParameterInfo.Params[0] == "0";

            // Only the field for the chosen mode is written. For example "1,0.05,20" sets
            // StabilityValue to 0.05 and StabilityTime to 20 and leaves StabilityValueInPercent as
            // it was.
            if (stability.IsStabilityValueInPercent)
                stability.StabilityValueInPercent = stabilityValue;
            else
                stability.StabilityValue = stabilityValue;

            stability.StabilityTime = stabilityTime;
            return ControllerAPI.SetStability(stability) ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
        }

        private static CommandResponse GetControlMode(CommandRequest request)
        {
            var controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            if (controlSetupInfo is null)
                return new CommandResponse(ExecutionError.MeterNotActive);

            // The mode is sent as the enum's underlying integer, a form SetControlMode accepts
            // back.
            return new CommandResponse(((int)controlSetupInfo.ControllerMode).ToString());
        }

        private static CommandResponse SetControlMode(CommandRequest request)
        {
            // Enum.TryParse accepts either a member name or a number; IsDefined then rejects
            // numbers that parse but match no member, so "99" gives InvalidValue instead of
            // reaching the controller.
            if (request.ParameterInfo.Params.Length >= 1 && Enum.TryParse(request.ParameterInfo.Params[0], out ControlWorkingPattern wantedValue) && Enum.IsDefined(wantedValue))
            {
                return ControllerAPI.SetControllerMode(wantedValue) ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
            }
            else
            {
                return new CommandResponse(ExecutionError.InvalidValue);
            }
        }

        private static CommandResponse SetPressureType(CommandRequest request)
        {
            // Exactly one parameter is required; none or two both give InvalidValue.
            if (request.ParameterInfo.Params.Length != 1)
                return new CommandResponse(ExecutionError.InvalidValue);

            if (Enum.TryParse(request.ParameterInfo.Params[0], out PressureType pressureType) && Enum.IsDefined(pressureType))
            {
                var info = ControllerAPI.GetControlSetupInfo();
                var result = false;
                // The type is sent only when setup info exists and EnableSetPType is true.
                // Otherwise result stays false and a valid value still ends in MeterNotActive.
                if (info?.EnableSetPType == true)
                    result = ControllerAPI.SetPressureType(pressureType);
                return result ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
            }
            else
                return new CommandResponse(ExecutionError.InvalidValue);
        }

        private static CommandResponse GetPressureType(CommandRequest request)
        {
            var controlInfo = ControllerAPI.GetControlSetupInfo();
            if(controlInfo is not null)
            {
                // The type goes out as its enum name, followed by 1 when the type may currently be
                // changed and 0 when not.
                var ptype = controlInfo.PType.ToString();
                var status = controlInfo.EnableSetPType ? 1 : 0;

                return new CommandResponse($"{ptype},{status}");
            }
            return new CommandResponse(ExecutionError.MeterNotActive);
        }

        private static CommandResponse GetControlInfo(CommandRequest request)
        {
            // Two separate snapshots are read, and either may be null; every access below
            // tolerates that, so the reply keeps its full field count.
            var statusInfo = ControllerAPI.GetNngLiveData();
            var controllerLiveData = ControllerAPI.GetLiveData();
            // statusInfo is read here with null-conditional access, as in the lines below.
            var isStabled = statusInfo?.IsStabled == true ? 1 : 0;

            // Each optional field starts empty, so a group whose source is absent leaves an empty
            // slot between commas and the positions of later fields never shift.
            var extPressure = string.Empty;
            var extPressureScpiUnit = string.Empty;
            var locPressure = string.Empty;
            var locPressureScpiUnit = string.Empty;

            var s1Value = string.Empty;
            var s1Unit = string.Empty;
            var s2Value = string.Empty;
            var s2Unit = string.Empty;

            var elecValue = string.Empty;
            var elecType = string.Empty;

            // PMStatus is a bit mask in which each tested bit gates one group of fields. When
            // statusInfo is null the lifted & yields null, the comparison is false and the group
            // stays empty. For example PMStatus 0x0C fills the external and barometer fields and
            // leaves S1 and S2 empty.
            if ((statusInfo?.PMStatus & 0x08) == 0x08)
            {
                extPressure = statusInfo?.RealTimeInfo?.ExtPM_PValueText ?? string.Empty;
                extPressureScpiUnit = statusInfo?.RealTimeInfo?.ExtPM_UnitCommunicationText ?? string.Empty;
            }
            if ((statusInfo?.PMStatus & 0x04) == 0x04)
            {
                locPressure = statusInfo?.RealTimeInfo?.Baro_PValueText ?? string.Empty;
                locPressureScpiUnit = statusInfo?.RealTimeInfo?.Baro_UnitCommunicationText ?? string.Empty;
            }
            if ((statusInfo?.PMStatus & 0x10) == 0x10)
            {
                s1Value = statusInfo?.RealTimeInfo?.S1ValueText ?? string.Empty;
                // S1 and S2 carry no unit of their own here; both borrow the main unit text.
                s1Unit = statusInfo?.UnitCommunicationText ?? string.Empty;
            }
            if ((statusInfo?.PMStatus & 0x20) == 0x20)
            {
                s2Value = statusInfo?.RealTimeInfo?.S2ValueText ?? string.Empty;
                s2Unit = statusInfo?.UnitCommunicationText ?? string.Empty;
            }


            // Only the first electrical entry is reported, and only when the module is online and
            // the list is non-empty; its category goes out as an integer.
            if (controllerLiveData?.ElectricalIsOnline == true && controllerLiveData.ElectricalInfo.Count > 0)
            {
                elecValue = controllerLiveData.ElectricalInfo[0].ValueText;
                elecType = ((int)controllerLiveData.ElectricalInfo[0].CurrentCategory).ToString();
            }

            // Eighteen fields in fixed order: value, target, unit, range, pressure type, stable
            // flag, upper-case control status, extend interface status, external value and unit,
            // barometer value and unit, S1 value and unit, S2 value and unit, electrical value and
            // category. Null members interpolate as empty text.
            var infoResponse = $"{statusInfo?.ValueText},{statusInfo?.TargetValueText},{statusInfo?.UnitCommunicationText},{statusInfo?.RangeText},{statusInfo?.PType.ToString()},{isStabled},{statusInfo?.ControlStatus.ToString().ToUpper()},{statusInfo?.ExtendInterfaceStatus},{extPressure},{extPressureScpiUnit},{locPressure},{locPressureScpiUnit},{s1Value},{s1Unit},{s2Value},{s2Unit},{elecValue},{elecType}";

            return new CommandResponse(infoResponse);
        }
        #endregion
        #region SetPoint Limit
        private static CommandResponse GetSetPointLimit(CommandRequest request)
        {
            var controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            // A null setup snapshot or a null TargetLimit both lead to MeterNotActive.
            var configLimit = controlSetupInfo?.TargetLimit;
            if (configLimit is not null)
            {
                // The reply has the form "(0 ~ 700) unit"; only the lower bound text is trimmed.
                var limit = $"({configLimit.LrvText.Trim()} ~ {configLimit.UrvText}) {controlSetupInfo?.PressureUnitCommucationText}";
                return new CommandResponse(limit);
            }
            return new CommandResponse(ExecutionError.MeterNotActive);
        }

        private static CommandResponse SetSetPointLimit(CommandRequest request)
        {
            var isDone = false;
            // Any parameter count other than two skips to the end with isDone still false, so it
            // reports MeterNotActive rather than InvalidValue.
            if (request.ParameterInfo.Params.Length == 2)
            {
                // Non-numeric input reports InvalidValue, as with the TryParse used by the other
                // setters.
                if (!double.TryParse(request.ParameterInfo.Params[0], out var lrvValue) ||
                    !double.TryParse(request.ParameterInfo.Params[1], out var urvValue))
                    return new CommandResponse(ExecutionError.InvalidValue);

                // Lrv and Urv are overwritten on the fetched TargetLimit, which keeps its Enabled
                // flag; no ordering check between the two bounds happens in this handler.
                var config = ControllerAPI.GetControlSetupInfo()?.TargetLimit;
                if (config is null)
                    return new CommandResponse(ExecutionError.MeterNotActive);
                config.Lrv = lrvValue;
                config.Urv = urvValue;
                isDone = ControllerAPI.SetTargetLimit(config);
            }
            return isDone ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
        }

        private static CommandResponse GetSetPointLimitEnable(CommandRequest request)
        {
            var configLimit = ControllerAPI.GetControlSetupInfo()?.TargetLimit;
            if (configLimit is not null)
            {
                var response = configLimit.Enabled ? "1" : "0";
                return new CommandResponse(response);
            }
            return new CommandResponse(ExecutionError.MeterNotActive);
        }

        private static CommandResponse SetSetPointLimitEnable(CommandRequest request)
        {
            var isDone = false;
            // As with the limit values, a wrong parameter count reports MeterNotActive.
            if (request.ParameterInfo.Params.Length == 1)
            {
                // The config is fetched before the parameter is parsed, so a missing config
                // reports MeterNotActive even when the argument text is bad.
                var config = ControllerAPI.GetControlSetupInfo()?.TargetLimit;
                if (config is null)
                    return new CommandResponse(ExecutionError.MeterNotActive);
                if (!int.TryParse(request.ParameterInfo.Params[0], out var paramValue))
                    return new CommandResponse(ExecutionError.InvalidValue);
                // Only exactly 1 enables the limit; 0, 2 or -1 all disable it. The stored bounds
                // stay as they are.
                config.Enabled = (paramValue == 1 ? 1 : 0) == 1;
                isDone = ControllerAPI.SetTargetLimit(config);
            }
            return isDone ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
        }
        #endregion

        #region Module
        private static CommandResponse SetModuleIndex(CommandRequest req)
        {
            // CheckModuleIdParam yields both the parsed id and the error code, which is passed
            // straight back when validation fails.
            if (!CheckModuleIdParam(req.ParameterInfo.Params, out var moduleId, out var error))
            {
                return new CommandResponse(error);
            }

            return ModuleAPI.SetCurrentModuleIndex(moduleId) ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
        }

        private static CommandResponse GetModuleIndex(CommandRequest req)
        {
            // The current module index is returned as plain integer text.
            return new CommandResponse(ModuleAPI.GetCurrentModuleIndex().ToString());
        }

        private static CommandResponse GetPressureRange(CommandRequest request)
        {
            var pData = ControllerAPI.GetNngLiveData();
            // The reply is the logical range id and the range text, comma-joined.
            var rangeResponse = $"{pData.RangeLogicalId},{pData.RangeText}";
            return new CommandResponse(rangeResponse);
        }

        private static CommandResponse SetPressureModuleControl(CommandRequest request)
        {
            var isDone = false;
            if (request.ParameterInfo.Params.Length == 1)
            {
                string controlOption = request.ParameterInfo.Params[0];
                // Accepts the upper-cased enum names MEASURE, CONTROL and VENT or the digits 1, 2
                // and 0, compared with exact string equality; anything else leaves isDone false
                // and reports MeterNotActive.
                if (controlOption == ControllerRunningStatus.Measure.ToString().ToUpper() || controlOption.Equals("1"))
                {
                    isDone = ControllerAPI.SetMeasure();
                }
                else if (controlOption == ControllerRunningStatus.Control.ToString().ToUpper() || controlOption.Equals("2"))
                {
                    // SetControl returns a result object, and only its IsSuccess flag decides the
                    // reply.
                    isDone = ControllerAPI.SetControl().IsSuccess;
                }
                else if (controlOption == ControllerRunningStatus.Vent.ToString().ToUpper() || controlOption.Equals("0"))
                {
                    isDone = ControllerAPI.SetVent();
                }
            }
            return isDone ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
        }

        private static CommandResponse GetPressureModuleControl(CommandRequest request)
        {
            var statusInfo = ControllerAPI.GetNngLiveData();
            // The status goes out as the upper-cased enum name, the same form the setter accepts.
            var controlStatus = statusInfo.ControlStatus.ToString().ToUpper();
            return new CommandResponse(controlStatus);
        }

        private static CommandResponse SetPressureTarget(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                // The target info supplies the allowed bounds together with the unit and pressure
                // type, so the new target is taken in the currently active unit.
                var setPointInfo = ControllerAPI.GetTargetInfo();
                if (setPointInfo is null)
                    return new CommandResponse(ExecutionError.MeterNotActive);
                if (double.TryParse(request.ParameterInfo.Params[0], out var pressureValue))
                {
                    // Bounds are inclusive: with Lrv 0 and Urv 100, "100" is accepted and "100.1"
                    // gives InvalidValue. A wrong parameter count or non-numeric text also ends in
                    // InvalidValue.
                    if (pressureValue >= setPointInfo.Lrv && pressureValue <= setPointInfo.Urv)
                    {
                        var result = ControllerAPI.SetTarget(pressureValue, setPointInfo.UnitId, setPointInfo.PType, false);
                        return result.IsSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
                    }
                }
            }
            return new CommandResponse(ExecutionError.InvalidValue);
        }

        private static CommandResponse GetPressureTarget(CommandRequest request)
        {
            var setPointInfo = ControllerAPI.GetTargetInfo();
            if (setPointInfo is not null)
            {
                // Reply is "target,unit", using the preformatted target text.
                var setPointResponse = setPointInfo.TargetValueText + "," + setPointInfo.UnitCommunicationText;
                return new CommandResponse(setPointResponse);
            }
            return new CommandResponse(ExecutionError.MeterNotActive);
        }

        private static CommandResponse GetPressureTargetRange(CommandRequest request)
        {
            var setPointInfo = ControllerAPI.GetTargetInfo();
            if (setPointInfo is not null)
            {
                // The bounds are formatted with default number formatting, followed by the unit
                // text.
                var setPointResponse = $"{setPointInfo.Lrv},{setPointInfo.Urv},{setPointInfo.UnitCommunicationText}";
                return new CommandResponse(setPointResponse);
            }
            return new CommandResponse(ExecutionError.MeterNotActive);
        }

        private static CommandResponse GetPressure(CommandRequest request)
        {
            var pressureInfo = ControllerAPI.GetNngLiveData();
            if (pressureInfo is null)
                return new CommandResponse(ExecutionError.MeterNotActive);
            // Only the value text is trimmed before the unit is appended.
            var pressureResponse = pressureInfo.ValueText.Trim() + "," + pressureInfo.UnitCommunicationText;
            return new CommandResponse(pressureResponse);
        }

        private static CommandResponse GetPressureStable(CommandRequest request)
        {
            var statusInfo = ControllerAPI.GetNngLiveData();
            // Reports 1 when the live data marks the pressure stable, otherwise 0.
            return new CommandResponse((statusInfo.IsStabled ? 1 : 0).ToString());
        }
        #endregion

        #region System

        public static void Initialize_System()
        {
            // With a null s_SCPIEntity the null-conditional call registers nothing and throws
            // nothing. Each query pattern ends in "?" and its setter carries angle-bracket
            // placeholders; the two map to separate handlers.
            s_SCPIEntity?.Commands.AddCommands(new SCPICommand[]{ 

                #region SysTem Date and Time
                new SCPICommand("SYSTem:TIME?",new OnCommandExecuteHandler(GetSystemTime)),
                new SCPICommand("SYSTem:TIME <Hour>,<Minute>,<Second>",new OnCommandExecuteHandler(SetSystemTime)),

                new SCPICommand("SYSTem:Date?",new OnCommandExecuteHandler(GetSystemDate)),
                new SCPICommand("SYSTem:Date <Year>,<Month>,<Day>",new OnCommandExecuteHandler(SetSystemDate)),

                new SCPICommand("SYSTem:DATE:FORMat?",new OnCommandExecuteHandler(GetSystemDateFormat)),
                new SCPICommand("SYSTem:DATE:FORMat <Value>",new OnCommandExecuteHandler(SetSystemDateFormat)),

                new SCPICommand("SYSTem:TIME:FORMat?",new OnCommandExecuteHandler(GetSystemTimeFormat)),
                new SCPICommand("SYSTem:TIME:FORMat <Value>",new OnCommandExecuteHandler(SetSystemTimeFormat)),
                #endregion

                #region Volume Time

                new SCPICommand("SYSTem:VOLUme?",new OnCommandExecuteHandler(GetSystemVolume)),
                new SCPICommand("SYSTem:VOLUme <Value>",new OnCommandExecuteHandler(SetSystemVolume)),

                new SCPICommand("SYSTem:VOLUme:TOUCH?",new OnCommandExecuteHandler(GetSystemTouch)),
                new SCPICommand("SYSTem:VOLUme:TOUCH <Value>",new OnCommandExecuteHandler(SetSystemTouch)),

                new SCPICommand("SYSTem:VOLUme:PROMpt?",new OnCommandExecuteHandler(GetSystemVolumePrompt)),
                new SCPICommand("SYSTem:VOLUme:PROMpt <Value>",new OnCommandExecuteHandler(SetSystemVolumePrompt)),


                new SCPICommand("SYSTem:VOLUme:OVERrange?",new OnCommandExecuteHandler(GetSystemVolumeOverrage)),
                new SCPICommand("SYSTem:VOLUme:OVERrange <Value>",new OnCommandExecuteHandler(SetSystemVolumeOverrage)),
                #endregion

                #region Version & Device info
                new SCPICommand("SYSTem:VERSion? <module>",new OnCommandExecuteHandler(GetSystemVersion)),

                new SCPICommand("SYSTem:LANGuage?",new OnCommandExecuteHandler(GetSystemLanguage)),
                new SCPICommand("SYSTem:LANGuage <Language>",new OnCommandExecuteHandler(SetSystemLanguage)),

                new SCPICommand("SYSTem:HOME?",new OnCommandExecuteHandler(GetSystemHomeState)),
                new SCPICommand("SYSTem:HOME",new OnCommandExecuteHandler(SetSystemHomeState)),

                new SCPICommand("SYSTem:LOCK?",new OnCommandExecuteHandler(GetSystemLockState)),
                new SCPICommand("SYSTem:LOCK <State>",new OnCommandExecuteHandler(SetSystemLockState)),

                new SCPICommand("SYSTem:DEVIce:RANGe?",new OnCommandExecuteHandler(GetSystemDeviceRange)),
                #endregion

                #region Pressure
                new SCPICommand("PRESsure:MEDIum:NAME?",new OnCommandExecuteHandler(GetPressureMedium)),
                new SCPICommand("PRESsure:MEDIum:NAME",new OnCommandExecuteHandler(SetPressureMedium)),
                #endregion

                #region Android
                new SCPICommand("SYSTem:BRIGhtness?",new OnCommandExecuteHandler(GetSystemBrightness)),
                new SCPICommand("SYSTem:BRIGhtness <Value>",new OnCommandExecuteHandler(SetSystemBrightness)),

                new SCPICommand("SYSTem:DATE:SEParator?",new OnCommandExecuteHandler(GetSystemDateSeparator)),
                new SCPICommand("SYSTem:DATE:SEParator <Value>",new OnCommandExecuteHandler(SetSystemDateSeparator)),

                new SCPICommand("SYSTem:BLEInfo?",new OnCommandExecuteHandler(GetBleInfo))
                #endregion
            });
        }


        /// <summary>
        /// 處理 "SYSTem:BLEInfo" 指令
        /// </summary>
        /// <param name="request">CommandRequest 物件</param>
        /// <returns>回傳 CommandResponse 物件</returns>
        /// <remarks>
        ///     Command: "SYSTem:BLEInfo?"
        ///     Parameter: None
        ///     Execution request: Response BLE information.
        ///     BLE Information format >> BLEName, BLEInfo }
        /// </remarks>
        private static CommandResponse GetBleInfo(CommandRequest request)
        {
            // A null NngBluetooth object is reported as MissingBTAddress.
            var bleResult = CommunicationAPI.NngBluetooth;
            if (bleResult is not null)
            {
                // Name and MAC are comma-joined and followed by a closing brace, matching the
                // format line in the remarks.
                var response = bleResult.Name + "," + bleResult.MAC + "}";
                return new CommandResponse(response);
            }
            return new CommandResponse(ExecutionError.MissingBTAddress);
        }

        /// <summary>
        /// 處理 "SYSTem:DEVIce:RANGe" 指令
        /// </summary>
        /// <param name="request">CommandRequest 物件</param>
        /// <returns>回傳 CommandResponse 物件</returns>
        /// <remarks>
        ///     Command: "SYSTem:DEVIce:RANGe?"
        ///     Parameter: None
        ///     Execution request: Query the current product code
        /// </remarks>
        private static CommandResponse GetSystemDeviceRange(CommandRequest request)
        {
            var info = SystemAPI.GetProductInfo();
            // The host's ControlPressureRange text from the product info is returned verbatim.
            return new CommandResponse(info.Host.ControlPressureRange);
        }

        /// <summary>
        /// 處理 "SYSTem:DATE:SEParator" 指令
        /// </summary>
        /// <param name="request">CommandRequest 物件</param>
        /// <returns>回傳 CommandResponse 物件</returns>
        /// <remarks>
        /// System date separator
        ///     Command: "SYSTem:Date:SEParator <Value>"
        ///     Parameter:
        ///         <paramref name="Value"/>=1 to use “-“ for Date Separator
        ///         <paramref name="Value"/>=2 to use “/“ for Date Separator
        ///         <paramref name="Value"/>=3 to use “.” for Date Separator
        ///     Execution request: Setting up system date separator.
        /// </remarks>
        private static CommandResponse SetSystemDateSeparator(CommandRequest request)
        {
            // The whole date-time format is fetched first, so only the separator changes when it
            // is written back.
            var info = PersonalizationAPI.GetDateTimeFormat();

            if (request.ParameterInfo.Params.Length != 0)
            {
                if (int.TryParse(request.ParameterInfo.Params[0], out var value))
                {
                    // An integer other than 1, 2 or 3 leaves the separator as read, yet the object
                    // is still written back and the reply follows the save result.
                    if (value == 1) info.DateSeparator = "-";
                    else if (value == 2) info.DateSeparator = "/";
                    else if (value == 3) info.DateSeparator = ".";

                    return PersonalizationAPI.SetDateTimeFormat(info) ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
                }
            }

            // No parameter, or text that is not an integer, gives MissingParameter.
            return new CommandResponse(CommandError.MissingParameter);
        }

        /// <summary>
        /// 處理 "SYSTem:DATE:SEParator" 指令
        /// </summary>
        /// <param name="request">CommandRequest 物件</param>
        /// <returns>回傳 CommandResponse 物件</returns>
        /// <remarks>
        /// System date separator
        ///     Command: "SYSTem:Date:SEParator?"
        ///     Parameter: None
        ///     Execution request: Query the currently setup system date separator.
        /// </remarks>
        private static CommandResponse GetSystemDateSeparator(CommandRequest request)
        {
            var info = PersonalizationAPI.GetDateTimeFormat();
            // The separator character itself is returned, for example "/" rather than the code 2
            // the setter takes.
            var infoResponse = info.DateSeparator;
            return new CommandResponse(infoResponse);
        }

        /// <summary>
        /// 處理 "SYSTem:BRIGhtness" 指令
        /// </summary>
        /// <param name="request">CommandRequest 物件</param>
        /// <returns>回傳 CommandResponse 物件</returns>
        /// <remarks>
        /// System display brightness
        ///     Command: "SYSTem:BRIGhtness <Value>"
        ///     Parameter:
        ///         <paramref name="Value"/>=5 ~ 100
        ///     Execution request: Setting up system display brightness (%)
        /// </remarks>
        private static CommandResponse SetSystemBrightness(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 0)
            {
                if (int.TryParse(request.ParameterInfo.Params[0], out var value))
                {
                    // The parsed integer is passed on unchanged; no range check happens in this
                    // handler.
                    return PersonalizationAPI.SetBrightness(value) ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
                }
            }

            // No parameter, or text that is not an integer, gives MissingParameter.
            return new CommandResponse(CommandError.MissingParameter);
        }

        /// <summary>
        /// 處理 "SYSTem:BRIGhtness" 指令
        /// </summary>
        /// <param name="request">CommandRequest 物件</param>
        /// <returns>回傳 CommandResponse 物件</returns>
        /// <remarks>
        /// System display brightness
        ///     Command: "SYSTem:BRIGhtness?"
        ///     Parameter: None
        ///     Execution request: Query the system display brightness.(%)
        /// </remarks>
        private static CommandResponse GetSystemBrightness(CommandRequest request)
        {
            var info = PersonalizationAPI.GetBrightness();
            // BrightValue is returned as integer text.
            return new CommandResponse(info.BrightValue.ToString());
        }

        /// <summary>
        /// 處理 "SYSTem:LOCK" 指令
        /// </summary>
        /// <param name="request">CommandRequest 物件</param>
        /// <returns>回傳 CommandResponse 物件</returns>
        /// <remarks>
        /// System lock state
        ///     Command: "SYSTem:LOCK <State>"
        ///     Parameter:
        ///         <paramref name="State"/> 0=Unlocked, 1=Locked
        ///     Execution request: Setting up the system lock screen state.
        /// </remarks>
        private static CommandResponse SetSystemLockState(CommandRequest request)
        {
            // Exactly one parameter equal to "1" or "0" is accepted; any other value such as "2",
            // or a wrong count, gives MissingParameter.
            if (request.ParameterInfo.Params.Length == 1)
            {
                string value = request.ParameterInfo.Params[0];
                if (value.Equals("1") || value.Equals("0"))
                {
                    // "1" maps to true, the locked state; the second argument true is passed as
                    // written.
                    var lockState = value.Equals("1");
                    return SystemAPI.SetLockScreenState(lockState, true) ? CommandResponse.Success : new CommandResponse(ExecutionError.MeterNotActive);
                }
            }

            return new CommandResponse(CommandError.MissingParameter);
        }

        /// <summary>
        /// 處理 "SYSTem:LOCK" 指令
        /// </summary>
        /// <param name="request">CommandRequest 物件</param>
        /// <returns>回傳 CommandResponse 物件</returns>
        /// <remarks>
        /// System lock state
        ///     Command: "SYSTem:LOCK?"
        ///     Parameter: None
        ///     Execution request: Query the system lock screen state.
        /// </remarks>        
        private static CommandResponse GetSystemLockState(CommandRequest request)
        {
            // A locked screen reports "1", an unlocked one "0", the same coding the setter takes.
            return new CommandResponse((SystemAPI.GetLockScreenState() ? 1 : 0).ToString());
        }

        #endregion
    }
}
