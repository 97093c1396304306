/*
 * Maps the pressure-related SCPI commands to calls on the controller, module, app and system
 * services, so a remote client can drive the pressure controller through these text commands.
 * Initialize_Pressure registers each command pattern against a static handler on the shared parser
 * held in s_SCPIEntity. Each handler reads its words from request.ParameterInfo.Params and any
 * numeric header suffix from request.HeaderInfo, then either queries live data or setup info or
 * sends one setting. A setter turns the service's boolean or IsSuccess result into
 * CommandResponse.Success or an error response. Query answers are plain text, and some numbers go
 * through GetScientificNotation for a fixed signed exponent format.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.ExtensionInterface;
using IXVOTRA.NngComm.BusinessModel.Module;
using System;
using System.Linq;
using Obdalio.Core;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;

namespace IXVOTRA.Remote.Instruction.FLUKE6270
{
    partial class SCPICommonCommand
    {
        /// <summary>
        /// Registers the pressure, output, measurement and unit commands on the parser. Because of
        /// the null-conditional call, nothing is registered unless Initialize has stored the parser
        /// first, and Initialize does that before it calls this method. Patterns mapped to
        /// ReturnSuccess accept a value and report success without changing anything. OUTPut:ABORt?
        /// answers with the access-denied text.
        /// </summary>
        internal static void Initialize_Pressure()
        {
            // In these patterns, square-bracketed nodes are optional and angle-bracketed words
            // name parameters. A numeric range such as [1-6] marks a header suffix that the
            // handler reads back through request.HeaderInfo under the node name, for example
            // "DEFine".
            s_SCPIEntity?.Commands.AddCommands(new[]
            {
                new SCPICommand("ABORt",AbortPressureControl),
                new SCPICommand("[:SOURce][:PRESsure]:CLIMit <Limit>",ReturnSuccess),
                new SCPICommand("[:SOURce][:PRESsure]:CLIMit?",ReturnSuccess),
                new SCPICommand("[:SOURce][:PRESsure]:SLEW <num>",SetPressureSlew),
                new SCPICommand("[:SOURce][:PRESsure]:SLEW?",GetPressureMaxSlew),
                new SCPICommand("[:SOURce][:PRESsure]:SLEW:FAST <num>",SetControlFastMode),
                new SCPICommand("[:SOURce][:PRESsure]:SLEW:FAST?",GetControlFastMode),
                new SCPICommand("[:SOURce][:PRESsure]:SLIMit <num>",ReturnSuccess),
                new SCPICommand("[:SOURce][:PRESsure]:SLIMit?",ReturnSuccess),
                new SCPICommand("[:SOURce][:PRESsure]:STATic <num>",ReturnSuccess),
                new SCPICommand("[:SOURce][:PRESsure]:STATic?",ReturnSuccess),
                new SCPICommand("[:SOURce][:PRESsure]:TOLerance <num>",SetPressureStability),
                new SCPICommand("[:SOURce][:PRESsure]:TOLerance?",GetPressureStability),
                new SCPICommand("[:SOURce][:PRESsure]:TOLerance:RANGe <Boolean>",SetPressureStabilityMode),
                new SCPICommand("[:SOURce][:PRESsure]:TOLerance:RANGe?",GetPressureStabilityMode),
                new SCPICommand("[:SOURce]:PRESsure[:LEVel][:IMMediate][:AMPLitude] <num>",SetPressureTarget),
                new SCPICommand("[:SOURce]:PRESsure[:LEVel][:IMMediate][:AMPLitude]?", GetPressureTarget),
                new SCPICommand("INSTrument:FUNCtion <n>",ReturnSuccess),
                new SCPICommand("INSTrument:FUNCtion?",GetInstrumentMode),
                new SCPICommand("MEASure:ATMosphere?", GetATMPressure),
                new SCPICommand("MEASure:SWITch?", GetPressureSwitch),
                new SCPICommand("MEASure[:PRESsure[1-6]]?",GetPressureValue),
                new SCPICommand("MEASure[:PRESsure]:SLEW?",GetPressureSlewInMinute),
                new SCPICommand("OUTPut:ABORt <Boolean>",ReturnSuccess),
                new SCPICommand("OUTPut:ABORt?",ReturnAccessNoAllowed),
                new SCPICommand("OUTPut:CPS <Boolean>",SetCPSEnable),
                new SCPICommand("OUTPut:CPS?",GetCPSEnable),
                new SCPICommand("OUTPut:STATe <Boolean>", SetControllerOn), 
                new SCPICommand("OUTPut:STATe?", QueryControllerIsControl),
                new SCPICommand("OUTPut[:PRESsure]:MODE <modename>", SetOutputState),
                new SCPICommand("OUTPut[:PRESsure]:MODE?", GetOutputState),
                new SCPICommand("UNIT:DEFine[1-5] <name>,<n>", SetCustomUnits),
                new SCPICommand("UNIT:DEFine[1-5]?",GetCustomUnits),
                new SCPICommand("UNIT:LENGth <n>", ReturnSuccess),
                new SCPICommand("UNIT:LENGth?",GetLengthUnit),
                new SCPICommand("UNIT:TEMPerature <n>",SetTemperatureUnit),
                new SCPICommand("UNIT:TEMPerature?",GetTemperatureUnit),
                new SCPICommand("UNIT[:PRESsure] <n>", SetPressureUnit),
                new SCPICommand("UNIT[:PRESsure]?",GetPressureUnit),
               
            });
        }

        /// <summary>
        /// SLEW:FAST ON/1 selects Fast and OFF/0 selects Standard. Any other word gives DataTypeError.
        /// </summary>
        static CommandResponse SetControlFastMode(CommandRequest request)
        {
            var values = request.ParameterInfo.Params;
            bool success = false;
            if (values.Length > 0)
            {
                ControlWorkingPattern mode = ControlWorkingPattern.Standard;
                if (values[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) ||
                    values[0].Equals("1"))
                {
                    mode = ControlWorkingPattern.Fast;
                }
                else if (values[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase) ||
                    values[0].Equals("0"))
                {
                    mode = ControlWorkingPattern.Standard;
                }
                else
                {
                    return new CommandResponse(CommandError.DataTypeError);
                }

                // This call is reached only for a recognised word. An empty parameter list, or a
                // false result from the controller, ends as SettingsConflict.
                success = IXVOTRA.NngClient.API.ControllerAPI.SetControllerMode(mode);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }


        static CommandResponse GetControlFastMode(CommandRequest request)
        {
            // Only Fast reads as "1". Standard, and the Custom mode that SetPressureStability
            // switches to, both read as "0".
            var value = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().ControllerMode == ControlWorkingPattern.Fast ? "1" : "0";
            return new CommandResponse(value);
        }

        static CommandResponse GetPressureUnit(CommandRequest request)
        {
            // Returns the unit text from live data exactly as the service formats it.
            return new CommandResponse(IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().UnitText);
        }

        static CommandResponse SetPressureUnit(CommandRequest request)
        {
            bool success = false;
            if (request.ParameterInfo.Params.Length > 0)
            {
                // If the resolved unit is not a PressureUnit, the as cast turns it into null. The
                // command then ends as SettingsConflict instead of setting a non-pressure unit.
                var unit = Units.GetUnitByName(request.ParameterInfo.Params[0]) as PressureUnit;
                if (unit != null)
                {
                    // Applies the unit to the current range by its id. The reply is Success only
                    // if the module service accepts it.
                    success = IXVOTRA.NngClient.API.Module.ModuleAPI.SetCurrentRangeUnit(unit.Id);
                }
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetTemperatureUnit(CommandRequest request)
        {
            var units = IXVOTRA.NngClient.API.Module.ModuleAPI.GetTUnits();
            if(units != null)
            {
                // Looks for the list entry whose Id equals SelectedUnitId and replies with that
                // entry's Name. If the list is missing or no entry has that id, the reply is
                // SettingsConflict.
                var value = units.Units.FirstOrDefault(o=> o.Id == units.SelectedUnitId);
                if (value != null)
                    return new CommandResponse(value.Name);
                
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetTemperatureUnit(CommandRequest request)
        {
            bool success = false;
            if (request.ParameterInfo.Params.Length > 0)
            {
                var units = IXVOTRA.NngClient.API.Module.ModuleAPI.GetTUnits();
                if(units != null)
                {
                    // Matching is a case-insensitive substring test, and the first listed unit
                    // whose name contains the parameter wins. A short fragment therefore selects
                    // the earliest unit in the list that contains it.
                    var unit = units.Units.FirstOrDefault(o => o.Name.Contains(request.ParameterInfo.Params[0], StringComparison.CurrentCultureIgnoreCase));
                    if (unit != null)
                    {
                        // The chosen unit id is sent to the module service as text.
                        success = IXVOTRA.NngClient.API.Module.ModuleAPI.SetTUnits(unit.Id.ToString());
                    }
                     
                }

            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);

        }

        static CommandResponse GetLengthUnit(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
            if (info == null || info.HeightCorrection == null)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }
            var value = info.HeightCorrection;
            // The length unit comes only from the height-correction metric flag. UNIT:LENGth is
            // registered to ReturnSuccess, so this query follows the height settings and not that
            // command.
            return value.IsMetric ? new CommandResponse("cm") : new CommandResponse("inches");
        }
        /// <summary>
        /// example customer_pressur_unit_kpa,7.5006157584566
        /// </summary>
        static CommandResponse GetCustomUnits(CommandRequest request)
        {
            string result = string.Empty;
            // The DEFine suffix starts at 1 and the list index at 0, so UNIT:DEFine1? reads
            // List[0] and UNIT:DEFine5? reads List[4].
            int index = request.HeaderInfo["DEFine"] - 1;
            var list = IXVOTRA.NngClient.API.Module.ModuleAPI.GetCustomPressurUnitList();
            if(list != null)
            {
                var value = list.List[index];
                // Builds a conversion request with one entry, the custom unit, against kPa as the
                // reference unit with coefficient 1. The coefficient that comes back therefore
                // relates the custom unit to kPa, the same reference SetCustomUnits stores.
                var nngPressureConvert = new IXVOTRA.NngComm.BusinessModel.APP.NngPressureUnitConvert    
                {
                    Units = new System.Collections.Generic.List<IXVOTRA.NngComm.BusinessModel.APP.NngConvertPUnitInfo>()
                    {
                        new IXVOTRA.NngComm.BusinessModel.APP.NngConvertPUnitInfo()
                        {
                            UnitId = value.Id
                        }
                    },
                    RefUnit = new IXVOTRA.NngComm.BusinessModel.APP.NngConvertPUnitInfo()
                    {
                        UnitId = PressureUnit.kPa.Id,
                        Coefficient = 1
                    }
                };
                // The service returns a filled-in conversion object. Only its first unit entry is
                // read, for the name and the coefficient.
                nngPressureConvert = IXVOTRA.NngClient.API.APPAPI.GetNngPressureUnitConvert(nngPressureConvert);
                var unitInfo = nngPressureConvert.Units.FirstOrDefault();
                if(unitInfo != null)
                {
                    result = $"{unitInfo.UnitName},{unitInfo.Coefficient}";
                }
            }
            // If the list or the converted entry is missing, the empty result string goes back as
            // a normal response and not as an error.
            return new CommandResponse(result);
        }

        /// <summary>
        /// Needs both a name and a numeric coefficient. The coefficient is read with double.TryParse,
        /// so text that is not a number returns DataTypeError.
        /// </summary>
        static CommandResponse SetCustomUnits(CommandRequest request)
        {
            var values = request.ParameterInfo.Params;
            // Same 1-based suffix as the query, so UNIT:DEFine2 writes the unit stored at List[1].
            int index = request.HeaderInfo["DEFine"] - 1;
            if (values.Length > 1)
            {
                var name = values[0];
                if (!double.TryParse(values[1].Trim(), out var value))
                {
                    return new CommandResponse(CommandError.DataTypeError);
                }

                var list = IXVOTRA.NngClient.API.Module.ModuleAPI.GetCustomPressurUnitList();
                var unit = list.List[index];
                // Stores the new name and coefficient on the existing custom unit's id, with kPa
                // as the reference. The trailing 1 is passed as given. The reply follows the
                // service's IsSuccess.
                var result = IXVOTRA.NngClient.API.Module.ModuleAPI.SetCustomPressurUnit(unit.Id, PressureUnit.kPa.Id, name, value, 1);
                return result.IsSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
            }
            // Fewer than two parameters, for example a name with no coefficient, gives
            // ParameterRequired. This is a different error from the DataTypeError for a
            // non-numeric coefficient.
            return new CommandResponse(CommandError.ParameterRequired);
        }
        /// <summary>
        /// True to start a pressure control operation. False to abort a pressure control operation.
        /// OUTPut:STATe ON or OUTPut:STATe 1 Switches Automation Mode to Controller mode and starts a control operation.
        /// </summary>
        static CommandResponse SetControllerOn(CommandRequest request)
        {
            var values = request.ParameterInfo.Params;
            bool success = false;
            if (values.Length > 0)
            {

                // Matching is case-insensitive for the ON/OFF constants and exact for "1" and "0".
                // Any other word leaves success false and ends as SettingsConflict.
                if (values[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) ||
                    values[0].Equals("1"))
                {
                    success = IXVOTRA.NngClient.API.ControllerAPI.SetControl().IsSuccess;
                }
                else if (values[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase) ||
                    values[0].Equals("0"))
                {
                    // OFF or 0 puts the controller into measure mode; it does not vent. ABORt and
                    // OUTPut:MODE Vent are the commands that vent.
                    success = IXVOTRA.NngClient.API.ControllerAPI.SetMeasure();
                }
            }

            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }
        /// <summary>
        /// Returns 1 if controller is in control mode.
        /// Returns 0 if controller is not in control mode.
        /// </summary>
        static CommandResponse QueryControllerIsControl(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            // Only the Control running status counts as controlling. Every other status, including
            // Measure, answers "0".
            if(info.ControlStatus == ControllerRunningStatus.Control)
            {
                return new CommandResponse("1");
            }
            return new CommandResponse("0");
        }

        static CommandResponse GetOutputState(CommandRequest request)
        {
            var value = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            // Replies with the enum member name of the running status. For example, a controller
            // in ControllerRunningStatus.Measure answers "Measure", which OUTPut:MODE accepts back
            // as a word.
            return new CommandResponse(value.ControlStatus.ToString());
        }

        static CommandResponse SetOutputState(CommandRequest request)
        {
            var values = request.ParameterInfo.Params;
            bool success = false;
            var state = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().ControlStatus;
            if (values.Length > 0)
            {
                // Accepts only the whole words Measure, Control and Vent, in any letter case. Each
                // word calls its own controller method, and any other word ends as
                // SettingsConflict.
                if (values[0].Equals("Measure", StringComparison.CurrentCultureIgnoreCase))
                {
                    success = IXVOTRA.NngClient.API.ControllerAPI.SetMeasure();
                }
                else if (values[0].Equals("Control", StringComparison.CurrentCultureIgnoreCase))
                {
                    success = IXVOTRA.NngClient.API.ControllerAPI.SetControl().IsSuccess;
                }
                else if(values[0].Equals("Vent", StringComparison.CurrentCultureIgnoreCase))
                {
                    success = IXVOTRA.NngClient.API.ControllerAPI.SetVent();
                }
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetCPSEnable(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.SystemAPI.GetExtendInterfaceCPSOption();
            if(info != null)
            {
                // Answers "1" only when the interface output mode is CPSOutput. Any other mode
                // answers "0", and a missing option gives SettingsConflict.
                return  info.OutputMode == ExtendInterfaceOutputMode.CPSOutput ? 
                    new CommandResponse("1") : new CommandResponse("0");
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetCPSEnable(CommandRequest request)
        {
            bool success = false;
            var values = request.ParameterInfo.Params;
            if (values.Length > 0)
            {
                // A new option object is sent with only Type and OutputMode set. A word other than
                // ON/OFF/1/0 leaves OutputMode at its default value and still sends the object, so
                // the system service's result decides the reply.
                var cps = new NngExtendInterfaceCPSOption();
                cps.Type = ExtendInterfaceType.CPS;
                if (values[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) ||
                    values[0].Equals("1"))
                {
                    cps.OutputMode = ExtendInterfaceOutputMode.CPSOutput;
                }
                else if (values[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase) ||
                    values[0].Equals("0"))
                {
                    cps.OutputMode = ExtendInterfaceOutputMode.Manual;
                }
                success = IXVOTRA.NngClient.API.SystemAPI.SetExtendInterfaceCPSOption(cps);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetPressureSlewInMinute(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            if (info != null)
            {
                // Takes the ChangeRate statistic from live data and multiplies it by 60; a rate of
                // 0.5 becomes 30. If there is no ChangeRate entry, the null-conditional gives a
                // null nullable, whose ToString is an empty string, and that empty text is sent.
                var slew = info.StatisticsInfo.FirstOrDefault(o => o.Type == IXVOTRA.Common.Enum.ExtendInfoType.ChangeRate)?.Value * 60;
                return new CommandResponse(slew.ToString());
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetPressureValue(CommandRequest request)
        {
            // The PRESsure suffix is shifted up by one before the module lookup, so
            // MEASure:PRESsure2? reads module index 3. The value is formatted by
            // GetScientificNotation.
            int index = request.HeaderInfo["PRESsure"] + 1;
            var info = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
            if(info != null)
            {
                return new CommandResponse(GetScientificNotation(info.PressurValue));
            }
            return new CommandResponse(ExecutionError.SettingsConflict);

        }

        static CommandResponse GetPressureSwitch(CommandRequest request)
        {

            var info = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            if (info != null)
            {
                // Reports the interface switch input as "1" or "0".
                return info.ExtendInterfaceStatus.Switch ? new CommandResponse("1") : new CommandResponse("0");
            }
            return new CommandResponse(ExecutionError.SettingsConflict);

        }

        static CommandResponse GetATMPressure(CommandRequest request)
        {

            var info = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            // The atmospheric module must be online. Otherwise, or when live data is missing, the
            // reply is SettingsConflict. The reply is the service's preformatted text.
            if (info != null && info.ATMIsOnline)
            {
                return new CommandResponse(info.ATMPM_PValueText);
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetInstrumentMode(CommandRequest request)
        {
            // Always answers "1"; the matching setter is registered to ReturnSuccess and changes
            // nothing.
            return new CommandResponse("1");
        }
        /// <summary>
        /// Query current pressure target
        /// </summary>
        static CommandResponse GetPressureTarget(CommandRequest request)
        {
            // Returns the target as text from live data, in the form the controller service
            // formats it.
            return new CommandResponse(IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().TargetValueText);
        }

        static CommandResponse GetPressureStabilityMode(CommandRequest request)
        {
            var stability = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo().Stability;
            if (stability != null)
            {
                // "1" means the stability value is held in percent and "0" that it is not. This is
                // the flag that SetPressureStabilityMode writes.
                return stability.IsStabilityValueInPercent ? new CommandResponse("1") : new CommandResponse("0");
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetPressureStability(CommandRequest request)
        {
            var stability = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo().Stability;
            if (stability != null)
            {
                // The tolerance value is returned in the signed exponent format of
                // GetScientificNotation.
                return new CommandResponse(GetScientificNotation(stability.StabilityValue));
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }


        /// <summary>
        /// Writes an explicit sign, then the absolute value in .NET "E7" format: one digit, seven
        /// decimals and an exponent of at least three digits with its sign. For example, -0.0125
        /// becomes "-1.2500000E-002" and 350 becomes "+3.5000000E+002". The decimal separator
        /// follows the current culture.
        /// </summary>
        static string GetScientificNotation(double value)
        {
            var sign = value >= 0 ? "+" : "-";
            return $"{sign}{Math.Abs(value).ToString("E7")}";
        }

        static CommandResponse GetPressureMaxSlew(CommandRequest request)
        {
            var controlSlewRate = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo().ControlSlewRate;
            if (controlSlewRate != null)
            {
                // Returns the upper control rate per second as plain ToString text, not in the
                // exponent format.
                return new CommandResponse(controlSlewRate.ControlPressureRateUpperPerSecond.ToString());
            }
            return new CommandResponse(ExecutionError.SettingsConflict);

        }

        /// <summary>
        /// Switches the controller to Custom mode before storing the tolerance. If that switch
        /// fails, the stability value is not set.
        /// </summary>
        static CommandResponse SetPressureStability(CommandRequest request)
        {
            bool success = false;
            var values = request.ParameterInfo.Params;
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
            if (values.Length > 0 && info != null)
            {
                var stability = info.Stability;
                // The tolerance must parse as a double and lie within
                // StabilityValueLower..StabilityValueUpper inclusive. A value outside those
                // bounds, or text that is not a number, ends as SettingsConflict.
                if (double.TryParse(values[0], out var value) && value >= stability.StabilityValueLower && value <= stability.StabilityValueUpper)
                {
                    // The && stops after a failed mode switch. SetStability gets false as its
                    // first argument, the same argument that SetPressureStabilityMode fills from
                    // its ON/OFF word. The other arguments keep the stored percent value, unit id
                    // and time.
                    success = IXVOTRA.NngClient.API.ControllerAPI.SetControllerMode(ControlWorkingPattern.Custom) &&
                        IXVOTRA.NngClient.API.ControllerAPI.SetStability(false, stability.StabilityValueInPercent,
                        value, stability.StabilityUnitId, stability.StabilityTime);
                }
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetPressureStabilityMode(CommandRequest request)
        {
            bool success = false;
            var values = request.ParameterInfo.Params;
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
            if (values.Length > 0 && info != null)
            {
                var stability = info.Stability;
                bool enable = false;
                // A word other than ON/OFF/1/0 leaves enable false, and SetStability is still
                // called, so such a word acts like OFF.
                if (values[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) ||
                    values[0].Equals("1"))
                {
                    enable = true;
                }
                else if (values[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase) ||
                    values[0].Equals("0"))
                {
                    enable = false;
                }

                // Only the first argument changes; the stored value, percent value, unit id and
                // time are sent back unchanged.
                success = IXVOTRA.NngClient.API.ControllerAPI.SetStability(enable, stability.StabilityValueInPercent,
                    stability.StabilityValue, stability.StabilityUnitId, stability.StabilityTime);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetPressureTarget(CommandRequest request)
        {

            // Exactly one parameter is needed. A wrong count, a non-number or a value outside
            // Lrv..Urv inclusive all end as OutOfRange. SettingsConflict comes only from the
            // controller refusing the target.
            if (request.ParameterInfo.Params.Length == 1)
            {
                var target = IXVOTRA.NngClient.API.ControllerAPI.GetTargetInfo();
                if (double.TryParse(request.ParameterInfo.Params[0], out var value))
                {
                    
                    if (value >= target.Lrv && value <= target.Urv)
                    {
                        // The number is taken in the target's current unit, target.UnitId. The
                        // third argument is passed as false.
                        var result = IXVOTRA.NngClient.API.ControllerAPI.SetTarget(value, target.UnitId, false);
                        return result.IsSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
                    }
                }
            }
            return new CommandResponse(ExecutionError.OutOfRange);
        }

        static CommandResponse SetPressureSlew(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
            if (info == null)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }
            // A missing setup info gives SettingsConflict. A missing or non-numeric value gives
            // OutOfRange.
            if (request.ParameterInfo.Params.Length < 1 || !double.TryParse(request.ParameterInfo.Params[0], out var value))
            {
                return new CommandResponse(ExecutionError.OutOfRange);
            }
            var controlSlewRate = info.ControlSlewRate;
            // Stores the value as a per-second rate, RateUnit._1_s, in the slew setup's pressure
            // unit, with the leading 1 passed as given. No bounds check is made here, so the
            // controller service's result decides the reply.
            var success = IXVOTRA.NngClient.API.ControllerAPI.SetSlewRate(1, value, controlSlewRate.PressureUnitId, RateUnit._1_s.Id);
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        /// <summary>
        /// Shared by every command that is accepted but has no effect.
        /// </summary>
        static CommandResponse ReturnSuccess(CommandRequest request)
        {
            return CommandResponse.Success;
        }

        static CommandResponse ReturnAccessNoAllowed(CommandRequest request)
        {
            // Sends the enum member name as the response text. Other handlers pass the error value
            // itself to CommandResponse.
            return new CommandResponse(CommandError.AccessDenied.ToString());
        }

        static CommandResponse AbortPressureControl(CommandRequest request)
        {
            // ABORt stops control by venting. The reply follows the vent call's result.
            return IXVOTRA.NngClient.API.ControllerAPI.SetVent() ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }
    }
}
