/*
 * Connects the SENSe commands, and a second spelling of SLEW:FAST, to the controller and module
 * services, covering measurement mode, range, module details, filter, resolution and head-height
 * correction. Initialize_Sense registers each pattern on the shared parser, and the handlers read
 * Params and HeaderInfo in the same way as the pressure handlers. Several setters read the current
 * setup first and send it back with one field changed, so unrelated settings keep their values.
 * Module queries use the numeric header suffix directly as the module index. The MEASure and
 * CALibration handlers elsewhere shift their suffix by one.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.Module;
using System;
using Obdalio.Core;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;

namespace IXVOTRA.Remote.Instruction.FLUKE6270
{
    partial class SCPICommonCommand
    {
        /// <summary>
        /// Registered after Initialize_Pressure. The SLEW:FAST patterns here are spelled "[SOURCE]"
        /// and not "[:SOURce]", and their setter answers an unknown word with SettingsConflict
        /// where SetControlFastMode answers DataTypeError.
        /// </summary>
        internal static void Initialize_Sense()
        {
            s_SCPIEntity?.Commands.AddCommands(new[]
            {
                new SCPICommand("SENSe:ATMosphere:MODule <n>",ReturnSuccess),
                new SCPICommand("SENSe:ATMosphere:MODule?",GetATMMODule),
                new SCPICommand("SENSe[:PRESsure]:FILTer <value>",SetSenseFilter),
                new SCPICommand("SENSe[:PRESsure]:FILTer?",GetSenseFilter),
                new SCPICommand("SENSe[:PRESsure]:MODE <mode>",SetSenseMode),
                new SCPICommand("SENSe[:PRESsure]:MODE?",GetSenseMode),
                new SCPICommand("SENSe[:PRESsure]:MODule <n>",SetSenseIndex),
                new SCPICommand("SENSe[:PRESsure]:MODule?",GetSenseIndex),
                new SCPICommand("SENSe[:PRESsure[1-5]]:MODule:LOWer?",GetSenseLower),
                new SCPICommand("SENSe[:PRESsure]:MODule[1-5]:NAME?",GetSenseSN),
                new SCPICommand("SENSe[:PRESsure]:MODule[1-5]:SERial?",GetSenseSN),
                new SCPICommand("SENSe[:PRESsure[1-5]]:MODule:UPPer?",GetSenseUpper),
                new SCPICommand("SENSe[:PRESsure]:MODule[1-5]:VERSion?",GetSenseVersion),
                new SCPICommand("SENSe[:PRESsure]:RANGe:LOWer?",GetPressureRangeLower),
                new SCPICommand("SENSe[:PRESsure]:RANGe:MODule?", GetSenseIndex),
                new SCPICommand("SENSe[:PRESsure]:RANGe[:UPPer] <UPPER>",ReturnSuccess),
                new SCPICommand("SENSe[:PRESsure]:RANGe[:UPPer]?",GetPressureRangeUpper),
                new SCPICommand("SENSe[:PRESsure]:REFerence:MEDium <med>",SetPressureHeightMedium),
                new SCPICommand("SENSe[:PRESsure]:REFerence:MEDium?",GetPressureMedium),
                new SCPICommand("SENSe[:PRESsure]:REFerence[:HEIGht] <num>",SetPressureHeight),
                new SCPICommand("SENSe[:PRESsure]:REFerence[:HEIGht]?",GetPressureHeight),
                new SCPICommand("SENSe[:PRESsure]:RESolution <num>",SetPressureResolution),
                new SCPICommand("SENSe[:PRESsure]:RESolution?",GetPressureResolution),
                new SCPICommand("SENSe[:PRESsure]:RESolution:AUTO",ReturnDefaultResolution),
                new SCPICommand("[SOURCE][:PRESsure]:SLEW:FAST <Boolean>",SetPressureSlewMode),
                new SCPICommand("[SOURCE][:PRESsure]:SLEW:FAST?",GetPressureSlewMode),
               
            });
        }

        static CommandResponse SetPressureHeightMedium(CommandRequest request)
        {
            var values = request.ParameterInfo.Params;
            bool success = false;
            var controlSetupInfo = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
            if (values.Length > 0)
            {
                // The height-correction metric flag decides which density constant is used, so
                // switching between metric and imperial changes the density that AIR or N2 stores.
                var heightCorrection = controlSetupInfo.HeightCorrection;
                double density = 0;
                if (values[0].Equals("N2", StringComparison.CurrentCultureIgnoreCase))
                {
                    density = heightCorrection.IsMetric ? ConstantDefine.NitrogenDensityInMetric : ConstantDefine.NitrogenDensityInImperial;
                }
                else if (values[0].Equals("AIR", StringComparison.CurrentCultureIgnoreCase))
                {
                    density = heightCorrection.IsMetric ? ConstantDefine.AirDensityInMetric : ConstantDefine.AirDensityInImperial;
                }
                else
                {
                    // Only N2 and AIR are accepted, in any letter case. Any other medium name
                    // gives DataTypeError before any setting is sent.
                    return new CommandResponse(CommandError.DataTypeError);
                }

                // The setup is read again here. Height, gravity and temperature come from this
                // second read, and the enable argument is always true, so setting a medium also
                // turns height correction on.
                var info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo().HeightCorrection;
                success = IXVOTRA.NngClient.API.ControllerAPI.SetHeightCorrection(true, info.IsMetric, info.Height,
                    density, info.Gravity, info.Temperature, info.TemperatureUnitId);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);

        }

        static CommandResponse ReturnDefaultResolution(CommandRequest request)
        {
            var success = false;
            var liveData = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            // Sets 5 as the resolution of the live range. SetPressureResolution passes a number of
            // decimal places to the same call, so 5 is taken in the same sense.
            success = IXVOTRA.NngClient.API.Module.ModuleAPI.SetRangeResolution(liveData.RangeId, 5);
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetPressureSlewMode(CommandRequest request)
        {
            // Fast answers "1"; Standard, Custom or any other mode answers "0".
            var mode = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().ControllerMode;
            string value = string.Empty;
            if(mode == ControlWorkingPattern.Fast)
            {
                value = "1";
            }
            else
            {
                value = "0";
            }
            return new CommandResponse(value);

        }

        static CommandResponse SetPressureSlewMode(CommandRequest request)
        {
            var values = request.ParameterInfo.Params;
            bool success = false;
            if (values.Length > 0)
            {
                // Accepts ON/OFF in any case and exact "1"/"0". Any other word leaves success
                // false and gives SettingsConflict.
                if (values[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) ||
                    values[0].Equals("1"))
                {
                    success = IXVOTRA.NngClient.API.ControllerAPI.SetControllerMode(ControlWorkingPattern.Fast);
                }
                else if (values[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase) ||
                    values[0].Equals("0"))
                {
                    success = IXVOTRA.NngClient.API.ControllerAPI.SetControllerMode(ControlWorkingPattern.Standard);

                }
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetPressureResolution(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            int radix = 10;

            // The resolution is ten to the minus Digits, written with Digits decimals in exponent
            // form. For example, Digits 3 gives 0.001 formatted as "1.000E-003".
            return new CommandResponse((1 / Math.Pow(radix, Convert.ToDouble(info.Digits))).ToString($"E{info.Digits}"));
        }

        static CommandResponse SetPressureResolution(CommandRequest request)
        {
            bool success = false;
            if (request.ParameterInfo.Params.Length > 0 && double.TryParse(request.ParameterInfo.Params[0], out var resolution))
            {
                // Reads the decimal's scale byte, which is the count of decimal places: GetBits[3]
                // is the flags word, and on a little-endian machine byte 2 of it holds the scale.
                // For example, "0.001" gives 3, "0.5" gives 1 and "5" gives 0. Because the text is
                // parsed as a double first, trailing zeros are lost, so "0.0100" also gives 2.
                byte decimalPlaceValue = (System.BitConverter.GetBytes(decimal.GetBits((decimal)resolution)[3])[2]);
                var liveData = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
                success = IXVOTRA.NngClient.API.Module.ModuleAPI.SetRangeResolution(liveData.RangeId, decimalPlaceValue);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetPressureHeight(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0 && double.TryParse(request.ParameterInfo.Params[0], out var height))
            {
                var info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo().HeightCorrection;
                // Allowed heights are -1000..1000 when metric and -394..394 otherwise, both
                // inclusive. A height outside those limits gives DataTypeError; text that is not a
                // number gives SettingsConflict.
                if ((info.IsMetric && (height < -1000 || height > 1000)) || 
                    (!info.IsMetric && (height < -394 || height> 394)))
                {
                    return new CommandResponse(CommandError.DataTypeError);
                }
                // The height is sent with correction enabled and the other correction fields
                // unchanged. The result of SetHeightCorrection is not looked at, so Success
                // follows as soon as the range check passes.
                info.Height= height;
                IXVOTRA.NngClient.API.ControllerAPI.SetHeightCorrection(true, info.IsMetric, height, info.Density, info.Gravity, info.Temperature, info.TemperatureUnitId);
                return CommandResponse.Success;

            }
            return new CommandResponse(ExecutionError.SettingsConflict);

        }

        static CommandResponse GetPressureHeight(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
            if (info == null || info.HeightCorrection == null)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }

            var value = info.HeightCorrection;
            // Returns the stored height as plain ToString text in the current metric or imperial
            // unit.
            return new CommandResponse(value.Height.ToString());
        }

        static CommandResponse GetPressureMedium(CommandRequest request)
        {
            var medium = IXVOTRA.NngClient.API.SystemAPI.GetPressureMedium();
            string result = string.Empty;
            // Maps the system medium code 0, 1 or 2 to AIR, Water or Oil. Any other code answers
            // an empty string. The setter accepts only N2 and AIR, and it stores a density, not
            // this code.
            if (medium == 0)
            {
                result = "AIR";
            }
            else if (medium == 1)
            {
                result = "Water";
            }
            else if (medium == 2)
            {
                result = "Oil";
            }
            return new CommandResponse(result);
        }

        static CommandResponse GetPressureRangeUpper(CommandRequest request)
        {
            // Upper range value of the live range as plain ToString text; LRV below uses the same
            // form.
            return new CommandResponse(IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().URV.ToString());
        }

        static CommandResponse GetPressureRangeLower(CommandRequest request)
        {
            return new CommandResponse(IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().LRV.ToString());

        }

        static CommandResponse GetSenseVersion(CommandRequest request)
        {
            // The MODule suffix is used as the module index unchanged, so MODule2 asks module 2. A
            // missing module gives DataTypeError.
            int index = request.HeaderInfo["MODule"];
            var info = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
            if(info != null)
            {
                return new CommandResponse(info.Version.ToString());
            }

            return new CommandResponse(CommandError.DataTypeError);
        }

        static CommandResponse GetSenseSN(CommandRequest request)
        {
            int index = request.HeaderInfo["MODule"];
            var info = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
            if (info != null)
            {
                // The same index rule as the version query; the NAME? pattern is mapped to this
                // handler as well, so both answer the serial number.
                return new CommandResponse(info.SN.ToString());
            }
            return new CommandResponse(CommandError.DataTypeError);
        }

        static CommandResponse GetSenseUpper(CommandRequest request)
        {
            // The PRESsure suffix is used unchanged here, unlike MEASure:PRESsure, which adds one.
            // A missing module gives DataTypeError.
            int index = request.HeaderInfo["PRESsure"];
            var info = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
            if(info != null)
            {
                return new CommandResponse(info.URV.ToString());
            }
            return new CommandResponse(CommandError.DataTypeError);
        }

        static CommandResponse GetSenseLower(CommandRequest request)
        {
            int index = request.HeaderInfo["PRESsure"];
            var info = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
            if (info != null)
            {
                return new CommandResponse(info.LRV.ToString());
            }
            return new CommandResponse(CommandError.DataTypeError);
        }

        static CommandResponse SetSenseIndex(CommandRequest request)
        {
            // Params[0] is read only after a length check.
            if(request.ParameterInfo.Params.Length > 0 && int.TryParse(request.ParameterInfo.Params[0], out var index) && index > 1 && index < 6)
            {
                // Only 2 through 5 pass the check. The range index sent is the module number times
                // ten plus one; for example, 3 becomes 31. Range selection is set to Manual before
                // the index is sent, and that mode call's result is not looked at.
                int active = index * 10 + 1;
                IXVOTRA.NngClient.API.ControllerAPI.SetRangeSelectionMode(RangeSelectionMode.Manual);
                return IXVOTRA.NngClient.API.ControllerAPI.SetRangeSelectedIndex(active)? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
            }
            return new CommandResponse(CommandError.DataTypeError);
        }

        static CommandResponse GetSenseIndex(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            if(info != null)
            {
                // Answers the numeric value of the ControllerPMType enum, not its name.
                // RANGe:MODule? shares this handler.
                return new CommandResponse(((int)info.ControllerPMType).ToString());
            }

            return new CommandResponse(ExecutionError.SettingsConflict);

        }

        static CommandResponse GetSenseMode(CommandRequest request)
        {
            var mode = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().PType;
            string result = string.Empty;
            // Only Absolute and Gauge have reply words. Any other pressure type gives
            // SettingsConflict.
            if (mode == PressureType.Absolute)
            {
                result = "ABSolute";
            }
            else if (mode == PressureType.Gauge)
            {
                result = "GAUGe";
            }

            return string.IsNullOrEmpty(result) ? new CommandResponse(ExecutionError.SettingsConflict) : new CommandResponse(result);
        }

        static CommandResponse SetSenseMode(CommandRequest request)
        {
            var values = request.ParameterInfo.Params;
            bool success = false;
            PressureType mode;
            if (values.Length > 0)
            {
                // The words must match "ABSolute" or "GAUGe" in full, in any letter case. Short
                // forms such as ABS give DataTypeError.
                if (values[0].Equals("ABSolute", StringComparison.CurrentCultureIgnoreCase))
                {
                    mode = PressureType.Absolute;
                }
                else if (values[0].Equals("GAUGe", StringComparison.CurrentCultureIgnoreCase))
                {
                    mode = PressureType.Gauge;
                }
                else
                {
                    return new CommandResponse(CommandError.DataTypeError);
                }

                success = IXVOTRA.NngClient.API.ControllerAPI.SetPressureType(mode);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetSenseFilter(CommandRequest request)
        {
            // The filter is always read from module index 1, whatever range is active.
            var info = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(1);
            if (info != null)
                return new CommandResponse(info.MeasureSetupInfo.Filter.FilterTime.ToString());
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetSenseFilter(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(1);
            if (request.ParameterInfo.Params.Length > 0 && info != null)
            {
                // The filter value must be an integer from 1 to 20 inclusive. It is sent with the
                // filter enabled, as FilterFactor type, keeping the stored first-order factor. A
                // missing module, a missing value or a number outside 1..20 all give OutOfRange.
                if (int.TryParse(request.ParameterInfo.Params[0], out var value) && value >= 1 && value <= 20)
                {
                    return IXVOTRA.NngClient.API.Module.ModuleAPI.SetRangeFilter(info.MeasureSetupInfo.Filter.RangeId, true, NngFilterType.FilterFactor, info.MeasureSetupInfo.Filter.FirstOrderFilterFactor, value) ?
                        CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
                }
            }
            return new CommandResponse(CommandError.OutOfRange);
        }

        static CommandResponse GetATMMODule(CommandRequest request)
        {
            // Always answers "4"; the matching setter is registered to ReturnSuccess.
            return new CommandResponse("4");
        }




    }
}
