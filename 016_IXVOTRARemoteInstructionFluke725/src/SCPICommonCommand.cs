/*
 * Registers SCPI command patterns on a shared parser object and answers each one with a handler
 * that reads or changes controller, module and system settings through the Nng client APIs.
 * Initialize must run first: it stores the parser in a static field and then calls the pressure,
 * calibration and system registration methods, which add their patterns through that field. When a
 * command arrives, its handler reads the request parameters and usually fetches fresh live data or
 * setup info. Setters check the value against that setup, call an API setter and turn its result
 * into Success or an error. Queries format live values as text, two of them in signed scientific
 * notation. Many patterns, including every calibration one, just answer Success and change
 * nothing.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.APP;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Obdalio.Core;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;

namespace IXVOTRA.Remote.Instruction.Fluke7250
{
    /// <summary>
    /// Static holder for every command handler, so all handlers share one parser reference and no
    /// per-instance state.
    /// </summary>
    static class SCPICommonCommand
    {
        /// <summary>
        /// Parser that the registration methods add patterns to and whose error stack the status
        /// and error handlers use. It stays null until Initialize assigns it, so registration or
        /// clear calls made before then do nothing.
        /// </summary>
        static SCPI? s_SCPIEntity;
        const string ON = "ON";
        const string OFF = "OFF";

        #region 校准
        /// <summary>
        /// Adds the calibration command set. Each pattern maps to ReturnSuccess, so the command is
        /// parsed and acknowledged but no calibration value is read or stored.
        /// </summary>
        internal static void Initialize_Calibration()
        {
            // Brackets mark optional header parts and a [1-3] suffix allows a numbered form. For
            // example, CAL:VAL2 and CALibration:PRESsure1:VALue2 both match the first pattern.
            s_SCPIEntity?.Commands.AddCommands(
                new SCPICommand("CALibration[:PRESsure[1-3]]:VALue[1-3] <number>", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure[1-3]]:DATA:POINts?", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure[1-3]]:DATA:VALue[1-3]?", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure[1-3]]:DATA:VALue[1-3] <number>", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure[1-3]]:CALibration:POINts?", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure[1-3]]:CALibration:VALue?", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure]:CALibration:DATE?", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure]:CALibration:TIME?", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure[1-3]]:ZERO:VALUE <number>", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure]:ZERO:INITiate", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure]:ZERO:INITiate?", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure]:ZERO:RUN", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure]:ZERO:DATE?", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure]:ZERO:TIME?", ReturnSuccess),
                new SCPICommand("CALibration:MODE?", ReturnSuccess),
                new SCPICommand("CALibration:MODE <code>", ReturnSuccess)
                );
        }
        #endregion

        #region 通用
        /// <summary>
        /// Entry point that must be called before any command is handled. It stores the parser and
        /// then registers the common, pressure, calibration and system commands in that order.
        /// </summary>
        public static void Initialize(SCPI scpi)//这里初始化SCPI命令
        {
            // Assigned before the Initialize_* calls below, because those methods reach the parser
            // only through this field and would register nothing while it is null.
            s_SCPIEntity = scpi;

            scpi.Commands.AddCommands(
                new SCPICommand("*IDN?", QueryIdentification),
                new SCPICommand("*RST", Reset),
                new SCPICommand("*CLS", ClearStatus),
                new SCPICommand("SYSTem:ERRor[:NEXT]?", QueryErrorMessage)
                );

            // The three group registrations each add to the same command collection, so together
            // with the four common patterns above they make up the full command table.
            Initialize_Pressure();
            Initialize_Calibration();
            Initialize_System();
        }

        /// <summary>
        /// Returns a fixed identification string and reads no device data.
        /// </summary>
        static CommandResponse QueryIdentification(CommandRequest req)
        {
            return new CommandResponse("FLUKE,7250,12345678,1.00");
        }
        /// <summary>
        /// Acknowledges a reset without changing any controller or module state.
        /// </summary>
        static CommandResponse Reset(CommandRequest req)
        {
            return CommandResponse.Success;
        }
        /// <summary>
        /// Empties the parser's error stack so that the next SYSTem:ERRor? query starts from a
        /// clean queue.
        /// </summary>
        static CommandResponse ClearStatus(CommandRequest req)
        {
            s_SCPIEntity?.ErrorMgr.ClearErrorStack();
            return CommandResponse.Success;
        }
        /// <summary>
        /// Pops one entry per query, so repeated SYSTem:ERRor? calls walk down the stack one error
        /// at a time.
        /// </summary>
        static CommandResponse QueryErrorMessage(CommandRequest req)
        {
            var ef = s_SCPIEntity?.ErrorMgr.PopErrorStack();
            return new CommandResponse(ef);
        }
        #endregion

        #region 压力相关
        /// <summary>
        /// Registers the measurement, limit, tare, output, sense, source and status commands.
        /// Entries mapped to ReturnSuccess are accepted without any effect on the controller.
        /// </summary>
        internal static void Initialize_Pressure()
        {
            s_SCPIEntity?.Commands.AddCommands(
                new SCPICommand("MEASure[:PRESsure]?", GetPrerssure),
                new SCPICommand("MEASure:TEMPerature2?", ReturnSuccess),
                new SCPICommand("MEASure:TEMPerature3?", ReturnSuccess),
                new SCPICommand("MEASure:PRESsure2?", ReturnSuccess),
                new SCPICommand("MEASure:PRESsure3?", GetATMPressure),
                new SCPICommand("MEASure:SLEW?", GetPrerssureSlew),
                new SCPICommand("CALCulate:LIMit:LOWer <number>", SetLimitLower),
                new SCPICommand("CALCulate:LIMit:LOWer?", GetLimitLower),
                new SCPICommand("CALCulate:LIMit:SLEW <number>", SetSlewLimit),
                new SCPICommand("CALCulate:LIMit:SLEW?", GetMaxSlewLimit),
                new SCPICommand("CALCulate:LIMit:UPPer <number>", SetLimitUpper),
                new SCPICommand("CALCulate:LIMit:UPPer?", GetLimitUpper),
                 new SCPICommand("CALCulate:TARE:VALUE <number>", SetTareValue),
                new SCPICommand("CALCulate:TARE:VALUE?", GetTareValue),
                new SCPICommand("CALCulate:TARE:STATe <number>", SetTareState),
                new SCPICommand("OUTPut:STATe <number>", SetControllerOn),
                new SCPICommand("OUTPut:STATe?", QueryControllerIsControl),
                new SCPICommand("OUTPut:MODE <number>", SetOutputState),
                new SCPICommand("OUTPut:MODE?", GetOutputState),
                new SCPICommand("SENSE[:PRESSure][:RESolution]?", GetPressureResolution),
                new SCPICommand("SENSE[:PRESSure][:RESolution] <number>", SetPressureResolution),
                new SCPICommand("SENSE[:PRESSure][:RESolution]:AUTO <boolean>", ReturnDefaultResolution),
                new SCPICommand("SENSE[:PRESSure]:MODE <number>", SetSenseMode),
                new SCPICommand("SENSE[:PRESSure]:MODE?", GetSenseMode),
                new SCPICommand("SENSE[:PRESSure]:RANGE[:UPPer]?", GetPressureRangeUpper),
                new SCPICommand("SENSE[:PRESSure]:RANGE:LOWer?", GetPressureRangeLower),
                new SCPICommand("SENSE[:PRESSure]:REFerence[:HEIGht] <number>", SetPressureHeight),
                new SCPICommand("SENSE[:PRESSure]:REFerence:MEDium <number>", SetPressureHeightMedium),
                new SCPICommand("[:SOURce]:PRESsure[:LEVel][:IMMediate][:AMPLitude] <num>", SetPressureTarget),
                new SCPICommand("[:SOURce]:PRESsure[:LEVel][:IMMediate][:AMPLitude]?", GetPressureTarget),
                new SCPICommand("[:SOURce][:PRESsure]:MODE <number>", ReturnSuccess),
                new SCPICommand("[:SOURce][:PRESsure]:TOLerance <num>", SetPressureStability),
                new SCPICommand("[:SOURce][:PRESsure]:TOLerance?", GetPressureStability),
                new SCPICommand("[:SOURce][:PRESsure]:SLEW <number>", SetPressureSlew),
                new SCPICommand("[:SOURce][:PRESsure]:CONTrol:OFF <num>", ReturnSuccess),
                new SCPICommand("[:SOURce][:PRESsure]:CONTrol:ON <num>", ReturnSuccess),
                new SCPICommand("[:SOURce][:PRESsure]:OVERshoot <num>", SetControlFastMode),
                new SCPICommand("STATus:OPERation[:EVENT]?", ReturnSuccess),
                new SCPICommand("STATus:OPERation:CONDition?", GetOperationStatus),
                new SCPICommand("STATus:OPERation:ENABle <num>", ReturnSuccess),
                new SCPICommand("STATus:QUEStionable[:EVENT]?", ReturnSuccess),
                new SCPICommand("STATus:QUEStionable:CONDition?", ReturnSuccess),
                new SCPICommand("STATus:QUEStionable:ENABle <num>", ReturnSuccess),
                new SCPICommand("STATus:PRESet", ReturnSuccess)
                );
        }

        /// <summary>
        /// Sets the control slew rate, given per second in the controller's current slew units,
        /// after a range check. The value must lie between the lower and upper per-second limits
        /// from the control setup. For example, with limits 0.1 and 10, "5" is accepted and "20" is
        /// rejected.
        /// </summary>
        private static CommandResponse SetPressureSlew(CommandRequest request)
        {
            bool isSuccess = false;

            NngControlSetupInfo? nngControlSetupInfo =
                    ControllerAPI.GetControlSetupInfo();

            var pPerMsList = request.ParameterInfo.Params;
            // A call with no parameter is refused before any API call is made.
            if (pPerMsList.Length == 0)
                return new CommandResponse(CommandError.ParameterNotAllowed);

            if (double.TryParse(pPerMsList[0], out double pSec) &&
                nngControlSetupInfo is not null &&
                pSec <= nngControlSetupInfo.ControlSlewRate.ControlPressureRateUpperPerSecond &&
                pSec >= nngControlSetupInfo.ControlSlewRate.ControlPressureRateLowerPerSecond
                )
            {
                // The controller is switched to the Custom pattern first, and the rate is written
                // only if that switch succeeded. A failed switch leaves isSuccess false and the
                // request is reported as ParameterNotAllowed.
                isSuccess = ControllerAPI.SetControllerMode(ControlWorkingPattern.Custom);
                if (isSuccess)
                {
                    // The pressure unit and rate unit are copied from the current slew setup, so
                    // only the numeric rate changes.
                    isSuccess = ControllerAPI.SetSlewRate(1, pSec, nngControlSetupInfo.ControlSlewRate.PressureUnitId, nngControlSetupInfo.ControlSlewRate.RateUnitId);
                }
            }

            if (isSuccess) return CommandResponse.Success;
            else return new CommandResponse(CommandError.ParameterNotAllowed);
        }
        /// <summary>
        /// Handles RESolution:AUTO. The boolean argument is not read; the current range's
        /// resolution is always set to 5 digits.
        /// </summary>
        private static CommandResponse ReturnDefaultResolution(CommandRequest request)
        {
            bool isSuccess = false;
            var liveData = ControllerAPI.GetLiveData();
            isSuccess = ModuleAPI.SetRangeResolution(liveData.RangeId, 5);
            if (isSuccess) return CommandResponse.Success;
            else return new CommandResponse(ExecutionError.General);
        }
        /// <summary>
        /// Maps overshoot ON or 1 to the Fast pattern and OFF or 0 to Standard. The words are
        /// matched without regard to case, but the digits must match exactly; anything else gives
        /// InvalidCharacter.
        /// </summary>
        private static CommandResponse SetControlFastMode(CommandRequest request)
        {
            var shoot = request.ParameterInfo.Params;
            bool isSucess = false;
            if (shoot.Length != 0)
            {
                ControlWorkingPattern state = ControlWorkingPattern.Standard;
                if (shoot[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) || shoot[0].Equals("1"))
                    state = ControlWorkingPattern.Fast;
                else if (shoot[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase) || shoot[0].Equals("0"))
                    state = ControlWorkingPattern.Standard;
                else
                    return new CommandResponse(CommandError.InvalidCharacter);
                // Reached only with a recognised value. With no parameter, isSucess stays false
                // and the caller gets ExecutionError.General.
                isSucess = ControllerAPI.SetControllerMode(state);
            }
            if (isSucess) return CommandResponse.Success;
            else return new CommandResponse(ExecutionError.General);
        }
        /// <summary>
        /// Picks a reference medium for height correction. "N2" or "AIR", compared without regard
        /// to case, selects that gas's density, in metric or imperial form to match the current
        /// height-correction units. Any other word gives InvalidCharacter.
        /// </summary>
        private static CommandResponse SetPressureHeightMedium(CommandRequest request)
        {
            var modeParams = request.ParameterInfo.Params;
            bool isSucess = false;
            var cInfo = ControllerAPI.GetControlSetupInfo();
            if (modeParams.Length != 0)
            {
                NngHeightCorrection hInfo = cInfo.HeightCorrection;
                double density = 0.0;
                if (modeParams[0].Equals("N2", StringComparison.CurrentCultureIgnoreCase))
                {
                    density = hInfo.IsMetric ? ConstantDefine.NitrogenDensityInMetric : ConstantDefine.NitrogenDensityInImperial;
                }
                else if (modeParams[0].Equals("AIR", StringComparison.CurrentCultureIgnoreCase))
                {
                    density = hInfo.IsMetric ? ConstantDefine.AirDensityInMetric : ConstantDefine.AirDensityInImperial;
                }
                else
                    return new CommandResponse(CommandError.InvalidCharacter);

                // Setup is fetched again here, and the height, gravity and temperature sent come
                // from this second read. Only the density is replaced, and correction is always
                // switched on.
                NngHeightCorrection nngHeight = ControllerAPI.GetControlSetupInfo().HeightCorrection;
                isSucess = ControllerAPI.SetHeightCorrection(
                    true, nngHeight.IsMetric, nngHeight.Height, density,
                    nngHeight.Gravity, nngHeight.Temperature, nngHeight.TemperatureUnitId);
            }
            if (isSucess) return CommandResponse.Success;
            else return new CommandResponse(ExecutionError.General);
        }
        /// <summary>
        /// Sets the reference height and turns height correction on. Limits depend on the unit
        /// system: ±1000 when metric, ±394 otherwise. For example, 500 passes in metric but fails
        /// in imperial. A missing or unparsable value gives ExecutionError.General.
        /// </summary>
        private static CommandResponse SetPressureHeight(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 0 &&
                double.TryParse(request.ParameterInfo.Params[0], out double value))
            {
                var setup = ControllerAPI.GetControlSetupInfo();
                NngHeightCorrection nngInfo = setup.HeightCorrection;
                if (
                    (nngInfo.IsMetric && (value < -1000 ||
                    value > 1000)) ||
                    (!nngInfo.IsMetric && (value < -394 ||
                    value > 394))


                    ) return new CommandResponse(CommandError.InvalidCharacter);

                // The fetched correction object is updated here, but the setter below receives
                // each field as a separate argument, with value passed directly as the height.
                nngInfo.Height = value;
                nngInfo.Enabled = true;
                ControllerAPI.SetHeightCorrection(nngInfo.Enabled,nngInfo.IsMetric,value, nngInfo.Density, nngInfo.Gravity, nngInfo.Temperature, nngInfo.TemperatureUnitId);

                // Success is returned once the setter has been called; its return value is not
                // checked.
                return CommandResponse.Success;
            }
            else
                return new CommandResponse(ExecutionError.General);
    }
    /// <summary>
    /// Reports the current range's upper value as given by live data, formatted with the default
    /// ToString of the current culture.
    /// </summary>
    private static CommandResponse GetPressureRangeUpper(CommandRequest request)
    {
        return new CommandResponse(ControllerAPI.GetLiveData().URV.ToString());
    }

    /// <summary>
    /// Same as the upper-range query but for the lower range value.
    /// </summary>
    private static CommandResponse GetPressureRangeLower(CommandRequest request)
    {
        return new CommandResponse(ControllerAPI.GetLiveData().LRV.ToString());
    }
    /// <summary>
    /// Maps the live pressure type to its SCPI word. Any type other than Absolute or Gauge leaves
    /// the string empty and yields ExecutionError.General.
    /// </summary>
    private static CommandResponse GetSenseMode(CommandRequest request)
    {
        var pSenseMode = ControllerAPI.GetLiveData().PType;
        string stringSenseMode = string.Empty;
        if (pSenseMode == PressureType.Absolute) stringSenseMode = "ABSolute";
        else if (pSenseMode == PressureType.Gauge) stringSenseMode = "GAUGe";
        if (string.IsNullOrEmpty(stringSenseMode))
        { return new CommandResponse(ExecutionError.General); }
        else
        {
            return new CommandResponse(stringSenseMode);
        }
    }

    /// <summary>
    /// Only the full spellings "ABSolute" and "GAUGe" match, compared without regard to case, so a
    /// short form such as "ABS" is rejected with InvalidCharacter.
    /// </summary>
    private static CommandResponse SetSenseMode(CommandRequest request)
    {
        var modeParams = request.ParameterInfo.Params;
        bool isSucess = false;
        PressureType encoding;
        if (modeParams.Length != 0)
        {
            if (modeParams[0].Equals("ABSolute", StringComparison.CurrentCultureIgnoreCase))
                encoding = PressureType.Absolute;
            else if (modeParams[0].Equals("GAUGe", StringComparison.CurrentCultureIgnoreCase))
                encoding = PressureType.Gauge;
            else
                return new CommandResponse(CommandError.InvalidCharacter);

            isSucess = ControllerAPI.SetPressureType(encoding);
        }
        if (isSucess) return CommandResponse.Success;
        else return new CommandResponse(ExecutionError.General);
    }

    /// <summary>
    /// Builds the resolution as 10 raised to minus the live digit count, then prints it in exponent
    /// form with that many decimals. For example, Digits 3 gives 0.001, formatted as "1.000E-003".
    /// </summary>
    private static CommandResponse GetPressureResolution(CommandRequest request)
    {
        var liveData = ControllerAPI.GetLiveData();

        int decimalDigits = 10;
        return new CommandResponse(
            (1.0D /
            Math.Pow(decimalDigits, Convert.ToDouble(liveData.Digits))
            ).ToString($"E{liveData.Digits}"));
    }

    /// <summary>
    /// Turns the requested resolution into a digit count by reading the decimal scale of the parsed
    /// number, then writes that count to the current range.
    /// </summary>
    private static CommandResponse SetPressureResolution(CommandRequest request)
    {
        bool isSucess = false;
        if (request.ParameterInfo.Params.Length != 0 && double.TryParse(request.ParameterInfo.Params[0], out double value))
        {
            // The scale of a decimal sits in bits 16 to 23 of its fourth int, which is byte 2 of
            // that int. For "0.001" the scale is 3. Because the value passes through double first,
            // trailing zeros are lost, so "0.0010" also gives 3.
            int[] bits = decimal.GetBits((decimal)value);
            var valueDecimalDigits = BitConverter.GetBytes(bits[3])[2];
            var liveData = ControllerAPI.GetLiveData();

            isSucess = ModuleAPI.SetRangeResolution(liveData.RangeId, valueDecimalDigits);
        }
        if (isSucess) return CommandResponse.Success;
        else return new CommandResponse(ExecutionError.General);
    }

    /// <summary>
    /// ON or 1 starts control and OFF or 0 returns to measure. Any other word leaves isSuccess
    /// false, so it is reported as ExecutionError.General, not as InvalidCharacter.
    /// </summary>
    private static CommandResponse SetControllerOn(CommandRequest request)
    {
        var outParams = request.ParameterInfo.Params;
        bool isSuccess = false;
        if (outParams.Length != 0)
        {
            if (outParams[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) || outParams[0].Equals("1"))
                isSuccess = ControllerAPI.SetControl().IsSuccess;
            else if (outParams[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase) || outParams[0].Equals("0"))
                isSuccess = ControllerAPI.SetMeasure();
        }
        if (isSuccess) return CommandResponse.Success;
        else
            return new CommandResponse(ExecutionError.General);
    }
    /// <summary>
    /// Answers 1 only while live data reports the Control status, and 0 for every other status,
    /// including vent.
    /// </summary>
    private static CommandResponse QueryControllerIsControl(CommandRequest request)
    {
        var liveData = ControllerAPI.GetLiveData();
        if (liveData.ControlStatus == ControllerRunningStatus.Control)
            return new CommandResponse(1.ToString());
        else
            return new CommandResponse(0.ToString());
    }
    /// <summary>
    /// Returns the running status as its enum name text, so the reply follows the enum member
    /// names, not SCPI words.
    /// </summary>
    private static CommandResponse GetOutputState(CommandRequest request)
    {
        var liveData = ControllerAPI.GetLiveData();
        return new CommandResponse(liveData.ControlStatus.ToString());
    }
    /// <summary>
    /// Accepts Measure, Control or Vent without regard to case and calls the matching controller
    /// action. An unknown word or an empty parameter list gives ExecutionError.General.
    /// </summary>
    private static CommandResponse SetOutputState(CommandRequest request)
    {
        var outputMode = request.ParameterInfo.Params;
        bool isSucess = false;
        var controlStatus = ControllerAPI.GetLiveData().ControlStatus;
        if (outputMode.Length != 0)
        {
            if (outputMode[0].Equals("Measure", StringComparison.CurrentCultureIgnoreCase))
            {
                isSucess = ControllerAPI.SetMeasure();
            }
            else if (outputMode[0].Equals("Control", StringComparison.CurrentCultureIgnoreCase))
            {
                isSucess = ControllerAPI.SetControl().IsSuccess;
            }
            else if (outputMode[0].Equals("Vent", StringComparison.CurrentCultureIgnoreCase))
            {
                isSucess = ControllerAPI.SetVent();
            }
            else
            {
                return new CommandResponse(ExecutionError.General);
            }

        }
        if (isSucess) return CommandResponse.Success;
        else return new CommandResponse(ExecutionError.General);
    }



    /// <summary>
    /// Reports the upper per-second slew limit from the control setup, not the slew rate currently
    /// in use.
    /// </summary>
    private static CommandResponse GetMaxSlewLimit(CommandRequest request)
    {
        NngSlewRate? nngSlewRate = ControllerAPI.GetControlSetupInfo().ControlSlewRate;
        if (nngSlewRate is not null)
        {
            return new CommandResponse(nngSlewRate.ControlPressureRateUpperPerSecond.ToString());
        }
        else
            return new CommandResponse(ExecutionError.General);
    }

    /// <summary>
    /// Sets the slew rate with no range check and without changing the controller pattern, unlike
    /// SOURce:SLEW. It keeps the setup's pressure unit and always uses the per-second rate unit.
    /// </summary>
    private static CommandResponse SetSlewLimit(CommandRequest request)
    {
        NngControlSetupInfo? nngInfo = ControllerAPI.GetControlSetupInfo();
        if (nngInfo is null)
        {
            return new CommandResponse(ExecutionError.General);
        }

        // A missing or unparsable value is reported as ParameterError. A missing setup was already
        // reported above as a general error.
        if (request.ParameterInfo.Params.Length < 1 ||
            !double.TryParse(request.ParameterInfo.Params[0], out double pValue)
            )
        {
            return new CommandResponse(ExecutionError.ParameterError);
        }

        NngSlewRate nngSlewRate = nngInfo.ControlSlewRate;
        bool isSucces = ControllerAPI.SetSlewRate(1, pValue, nngSlewRate.PressureUnitId, RateUnit._1_s.Id);
        if (!isSucces) return new CommandResponse(ExecutionError.General);

        return CommandResponse.Success;
    }

    /// <summary>
    /// Returns the tare value as the preformatted text held in the setup, so its formatting and
    /// unit come from there.
    /// </summary>
    private static CommandResponse GetTareValue(CommandRequest request)
    {
        NngControlSetupInfo? nngInfo = ControllerAPI.GetControlSetupInfo();
        if (nngInfo is not null)
        {
            return new CommandResponse(nngInfo.Tare.TareValueText);
        }
        else
            return new CommandResponse(ExecutionError.General);
    }

    /// <summary>
    /// Writes a new tare value within ±999999 while keeping the current tare on/off state and unit.
    /// A value out of range, unparsable or missing, or a null setup, all give
    /// ExecutionError.General.
    /// </summary>
    private static CommandResponse SetTareValue(CommandRequest request)
    {
        NngControlSetupInfo? nngInfo = ControllerAPI.GetControlSetupInfo();
        bool isSucces = false;
        if (request.ParameterInfo.Params.Length != 0 && float.TryParse(request.ParameterInfo.Params[0], out float pValue) &&
            nngInfo is not null && pValue <= 999999.0f && pValue >= -999999.0f)
        {
            isSucces = ControllerAPI.SetTare(nngInfo.Tare.Enabled, pValue, nngInfo.Tare.TareUnitId);
        }
        if (isSucces) return CommandResponse.Success;
        else
            return new CommandResponse(ExecutionError.General);
    }

    /// <summary>
    /// Switches tare on (ON or 1) or off (OFF or 0) while keeping the stored tare value and unit.
    /// Unknown words give InvalidCharacter.
    /// </summary>
    private static CommandResponse SetTareState(CommandRequest request)
    {
        NngControlSetupInfo? nngInfo = ControllerAPI.GetControlSetupInfo();
        bool isSucces = false;
        if (request.ParameterInfo.Params.Length != 0 && nngInfo is not null)
        {
            var tareParams = request.ParameterInfo.Params;
            bool tareStatus = false;
            if (tareParams[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) || tareParams[0].Equals("1"))
            {
                tareStatus = true;
            }
            else if (tareParams[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase) || tareParams[0].Equals("0"))
            {
                tareStatus = false;
            }
            else
            {
                return new CommandResponse(CommandError.InvalidCharacter);
            }

            isSucces = ControllerAPI.SetTare(tareStatus, nngInfo.Tare.TareValue, nngInfo.Tare.TareUnitId);
        }
        if (isSucces) return CommandResponse.Success;
        else
            return new CommandResponse(ExecutionError.General);
    }

    /// <summary>
    /// Reads the target upper limit as its preformatted text from the setup.
    /// </summary>
    private static CommandResponse GetLimitUpper(CommandRequest request)
    {
        NngTargetLimit nngTarget = ControllerAPI.GetControlSetupInfo().TargetLimit;
        return new CommandResponse(nngTarget.UrvText);
    }

    /// <summary>
    /// Sets the upper target limit and enables limiting. The value must lie within the setup's
    /// LowerLimit..UpperLimit and must not fall below the current Lrv. For example, with bounds 0
    /// to 100 and Lrv 10, "5" is rejected and "50" is accepted.
    /// </summary>
    private static CommandResponse SetLimitUpper(CommandRequest request)
    {
        NngTargetLimit nngLimit = ControllerAPI.GetControlSetupInfo().TargetLimit;
        bool isSucess = false;
        if (request.ParameterInfo.Params.Length != 0 && double.TryParse(request.ParameterInfo.Params[0], out double value))
        {
            // A second setup read is used for the checks, while the object from the first read is
            // modified and sent.
            var info = ControllerAPI.GetControlSetupInfo();
            if (value < info.TargetLimit.LowerLimit || value > info.TargetLimit.UpperLimit || value < info.TargetLimit.Lrv)
                return new CommandResponse(ExecutionError.ParameterError);

            nngLimit.Enabled = true;
            nngLimit.Urv = value;

            isSucess = ControllerAPI.SetTargetLimit(nngLimit);
        }
        else return new CommandResponse(CommandError.InvalidCharacter);

        if (isSucess) return CommandResponse.Success;
        else return new CommandResponse(ExecutionError.General);
    }

    /// <summary>
    /// Reads the target lower limit as its preformatted text.
    /// </summary>
    private static CommandResponse GetLimitLower(CommandRequest request)
    {
        NngTargetLimit nngTarget = ControllerAPI.GetControlSetupInfo().TargetLimit;
        return new CommandResponse(nngTarget.LrvText);
    }

    /// <summary>
    /// Sets the lower target limit. It mirrors the upper setter: the value must lie within the
    /// setup bounds and must not exceed the current Urv, and limiting is enabled when the value is
    /// written.
    /// </summary>
    private static CommandResponse SetLimitLower(CommandRequest request)
    {
        bool isSucess = false;
        var nngLimit = ControllerAPI.GetControlSetupInfo().TargetLimit;
        if (request.ParameterInfo.Params.Length != 0 && double.TryParse(request.ParameterInfo.Params[0], out double value))
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (value < info.TargetLimit.LowerLimit || value > info.TargetLimit.UpperLimit || value > info.TargetLimit.Urv)
                return new CommandResponse(ExecutionError.ParameterError);

            nngLimit.Lrv = value;
            nngLimit.Enabled = true;
            isSucess = ControllerAPI.SetTargetLimit(nngLimit);
        }
        if (isSucess) return CommandResponse.Success;
        else return new CommandResponse(ExecutionError.General);
    }
    /// <summary>
    /// 获取当前压力斜率
    /// </summary>
    private static CommandResponse GetPrerssureSlew(CommandRequest request)
    {
        // The slew is taken from the ChangeRate entry in the live statistics and multiplied by 60.
        // For example, a stored rate of 0.5 is reported as "30".
        var liveData = ControllerAPI.GetLiveData();

        if (liveData is not null)
        {
            return new CommandResponse((liveData.StatisticsInfo.FirstOrDefault(o => o.Type == ExtendInfoType.ChangeRate).Value * 60).ToString());
        }
        else
            return new CommandResponse(ExecutionError.General);


    }
    /// <summary>
    /// Reads the atmospheric module's pressure text only while that module is online. Otherwise it
    /// answers HardwareMissing.
    /// </summary>
    private static CommandResponse GetATMPressure(CommandRequest request)
    {
        var liveData = ControllerAPI.GetLiveData();
        if (liveData is not null && liveData.ATMIsOnline)
        {
            return new CommandResponse(liveData.ATMPM_PValueText);
        }

        return new CommandResponse(ExecutionError.HardwareMissing);
    }
    /// <summary>
    /// Formats the live pressure with a forced sign and seven decimal places; see
    /// GetScientificNotation.
    /// </summary>
    private static CommandResponse GetPrerssure(CommandRequest request)
    {
        var liveData = ControllerAPI.GetLiveData();
        return new CommandResponse(GetScientificNotation(liveData.Value));
    }
    /// <summary>
    /// Shared handler for commands that are accepted but have no effect.
    /// </summary>
    private static CommandResponse ReturnSuccess(CommandRequest request)
    {
        return CommandResponse.Success;
    }

    /// <summary>
    /// Requires exactly one parameter, which must parse as a number within the target info's
    /// Lrv..Urv. It is sent in the target's own unit. Every rejected case, including a wrong
    /// parameter count, gives ParameterError; only a failed SetTarget gives ExecutionError.General.
    /// </summary>
    private static CommandResponse SetPressureTarget(CommandRequest request)
    {
        if (request.ParameterInfo.Params.Length == 1)
        {
            NngTargetInfo nngTargetInfo = ControllerAPI.GetTargetInfo();
            if (double.TryParse(request.ParameterInfo.Params[0], out double P))
            {
                if (P >= nngTargetInfo.Lrv && P <= nngTargetInfo.Urv)
                {
                    NngResultModel nngModel = ControllerAPI.SetTarget(P, nngTargetInfo.UnitId, false);
                    return nngModel.IsSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.General);
                }
            }
        }
        return new CommandResponse(ExecutionError.ParameterError);
    }
    private static CommandResponse GetPressureTarget(CommandRequest request)
    {
        var liveData = ControllerAPI.GetLiveData();
        return new CommandResponse(liveData.TargetValueText);
    }
    /// <summary>
    /// Sets the stability tolerance within the setup's lower and upper bounds. It first switches
    /// the controller to Custom; because of &amp;&amp;, SetStability runs only if that switch
    /// succeeded. The percent value, unit and time are passed on unchanged from the current setup.
    /// </summary>
    private static CommandResponse SetPressureStability(CommandRequest request)
    {
        bool isSuccess = false;
        var stability = request.ParameterInfo.Params;
        NngControlSetupInfo? nngControlSetupInfo =
            ControllerAPI.GetControlSetupInfo();
        if (stability.Length != 0 && nngControlSetupInfo is not null)
        {
            var nngControlStability =
                nngControlSetupInfo.Stability;
            if (double.TryParse(stability[0], out double value))
            {
                if (value >= nngControlStability.StabilityValueLower && value <= nngControlStability.StabilityValueUpper)
                {
                    isSuccess = ControllerAPI.SetControllerMode(ControlWorkingPattern.Custom)
                        && ControllerAPI.SetStability(false, nngControlStability.StabilityValueInPercent, value, nngControlStability.StabilityUnitId, nngControlStability.StabilityTime);
                }
            }
        }

        if (isSuccess)
            return CommandResponse.Success;
        else
            return new CommandResponse(ExecutionError.General);

    }
    /// <summary>
    /// Reports the current stability value in signed scientific notation.
    /// </summary>
    private static CommandResponse GetPressureStability(CommandRequest request)
    {
        var nngControlStability =
            ControllerAPI.GetControlSetupInfo().Stability;
        if (nngControlStability is not null)
        {
            return new CommandResponse(GetScientificNotation(nngControlStability.StabilityValue));
        }
        else
            return new CommandResponse(ExecutionError.General);
    }
    #endregion

    #region 通用(续)
    /// <summary>
    /// Puts an explicit sign in front of the absolute value printed with seven decimals. For
    /// example, 12.5 gives "+1.2500000E+001" and -0.5 gives "-5.0000000E-001". Zero counts as
    /// non-negative and gets "+". The mantissa uses the current culture's decimal separator.
    /// </summary>
    private static string GetScientificNotation(double value)
    {
        string silg = value >= 0 ? "+" : "-";
        return String.Format("{0}{1}", silg, Math.Abs(value).ToString("E7"));
    }

    /// <summary>
    /// Registers the display, date/time, version, key-lock and unit commands. The display and
    /// language settings are acknowledged without effect.
    /// </summary>
    internal static void Initialize_System()
    {
        s_SCPIEntity?.Commands.AddCommands(
            new SCPICommand("DISP:ENABle <number>", ReturnSuccess),
            new SCPICommand("DISPlay:ENABle?", ReturnEnable),
            new SCPICommand("DISP:TEXT <number>", ReturnSuccess),
            new SCPICommand("DISP:BGRaph <number>", ReturnSuccess),
            new SCPICommand("SYSTem:DATE <Year>,<Month>,<Day>", SetDate),
            new SCPICommand("SYSTem:DATE?", QueryDate),
            new SCPICommand("SYSTem:TIME?", GetSystemTime),
            new SCPICommand("SYSTem:TIME <Hour>,<Minute>,<Second>", SetSystemTime),
            new SCPICommand("SYStem:VERSion?", QuerySCPIVersion),
            new SCPICommand("SYSTem:LANGuage <para>", ReturnSuccess),
            new SCPICommand("SYSTem:KLOCk <number>", SetDisplayLock),
            new SCPICommand("SYSTem:KLOCk?", GetDisplayEnable),

            new SCPICommand("UNIT:DEFine[1-5] <name>,<n>", SetCustomUnits),
            new SCPICommand("UNIT:DEFine[1-5]?", GetCustomUnits),
            new SCPICommand("UNIT:LENGth <n>", ReturnSuccess),
            new SCPICommand("UNIT:LENGth?", GetLengthUnit),
            new SCPICommand("UNIT[:PRESsure] <n>", SetPressureUnit),
            new SCPICommand("UNIT[:PRESsure]?", GetPressureUnit)
            );
    }
    /// <summary>
    /// Builds a condition word from two bits that start cleared. Bit 1 (value 2) is set while
    /// pressure is not stable, and bit 4 (value 16) is set while in Measure. For example, unstable
    /// while measuring gives 18, and stable while controlling gives 0.
    /// </summary>
    private static CommandResponse GetOperationStatus(CommandRequest request)
    {
        var liveData = ControllerAPI.GetLiveData();
        uint status = 0;
        status = (liveData.IsStabled ? status & (uint.MaxValue - (1 << 1)) : status | (1 << 1));
        status = (liveData.ControlStatus == ControllerRunningStatus.Measure ? status | (1 << 4) : status & (uint.MaxValue - (1 << 4)));

        return new CommandResponse(status.ToString());
    }
    /// <summary>
    /// Always reports the display as enabled, since the DISP:ENABle setter is only acknowledged.
    /// </summary>
    private static CommandResponse ReturnEnable(CommandRequest request)
    {
        return new CommandResponse("1");
    }

    /// <summary>
    /// Answers the key-lock query with the system lock-screen state as 1 or 0.
    /// </summary>
    private static CommandResponse GetDisplayEnable(CommandRequest request)
    {
        return new CommandResponse((SystemAPI.GetLockScreenState() ? 1 : 0).ToString());
    }
    /// <summary>
    /// Maps 0 or OFF to unlocked and 1 or ON to locked, with the words compared without regard to
    /// case. Other values give InvalidCharacter. The chosen state goes to the system lock setter
    /// with its second argument set to true.
    /// </summary>
    private static CommandResponse SetDisplayLock(CommandRequest request)
    {
        string lockString = request.ParameterInfo.Params[0];
        bool isLock = false;
        if (lockString.Equals("0") ||
            lockString.Equals(OFF, StringComparison.CurrentCultureIgnoreCase))
            isLock = false;
        else if (lockString.Equals("1") ||
            lockString.Equals(ON, StringComparison.CurrentCultureIgnoreCase))
            isLock = true;
        else
            return new CommandResponse(CommandError.InvalidCharacter);
        if (SystemAPI.SetLockScreenState(isLock, true))
            return CommandResponse.Success;
        else
            return new CommandResponse(ExecutionError.General);
    }
    /// <summary>
    /// Returns the live unit text, which is the display name of the current range's unit.
    /// </summary>
    private static CommandResponse GetPressureUnit(CommandRequest request)
    {
        return new CommandResponse(ControllerAPI.GetLiveData().UnitText);
    }
    /// <summary>
    /// Looks the name up in the unit catalogue and accepts it only if it resolves to a
    /// PressureUnit. A non-pressure unit or an unknown name gives ExecutionError.General.
    /// </summary>
    private static CommandResponse SetPressureUnit(CommandRequest request)
    {
        bool isSucess = false;
        if (request.ParameterInfo.Params.Length != 0)
        {
            if (Units.GetUnitByName(request.ParameterInfo.Params[0]) is PressureUnit pUnit)
            {
                isSucess = ModuleAPI.SetCurrentRangeUnit(pUnit.Id);
            }
        }

        if (isSucess) return CommandResponse.Success;
        else return new CommandResponse(ExecutionError.General);
    }

    private static CommandResponse QuerySCPIVersion(CommandRequest request)
    {
        return new CommandResponse("1995.0");
    }
    /// <summary>
    /// Expects exactly hour, minute and second and sends them to the system clock. Any other
    /// parameter count gives ExecutionError.General without parsing anything.
    /// </summary>
    private static CommandResponse SetSystemTime(CommandRequest request)
    {
        NngSystemTime nngTime = new NngSystemTime();
        bool isSuccess = false;
        if (request.ParameterInfo.Params.Length == 3)
        {
            nngTime.Hour = Int32.Parse(request.ParameterInfo.Params[0]);
            nngTime.Minute = Int32.Parse(request.ParameterInfo.Params[1]);
            nngTime.Second = Int32.Parse(request.ParameterInfo.Params[2]);
            isSuccess = PersonalizationAPI.SetSystemTime(nngTime);
        }
        if (isSuccess)
            return CommandResponse.Success;
        else
            return new CommandResponse(ExecutionError.General);

    }
    /// <summary>
    /// Formats the current time with the configured time format and the en-US culture, splits it on
    /// ':' and joins the first three parts with commas. For example, "14:05:09" becomes "14,05,09".
    /// A format that yields fewer than three parts, or a missing time or format, gives
    /// ExecutionError.General.
    /// </summary>
    private static CommandResponse GetSystemTime(CommandRequest request)
    {
        NngDateTimeInfo? nngInfo = SystemAPI.GetDateTime();
        NngDateTimeFormat? nngDateTimeFormat = PersonalizationAPI.GetDateTimeFormat();

        if (nngDateTimeFormat is not null && nngInfo is not null)
        {
            var nngString = nngInfo.DateTimeNow.ToString(nngDateTimeFormat.TimeFormat, CultureInfo.GetCultureInfo("en-US"));
            var nngSplit = nngString.Split(':');
            if (nngSplit.Length >= 3)
            {
                return new CommandResponse($"{nngSplit[0]},{nngSplit[1]},{nngSplit[2]}");
            }
        }
        return new CommandResponse(ExecutionError.General);
    }
    /// <summary>
    /// Expects exactly year, month and day; the other rules match SetSystemTime.
    /// </summary>
    private static CommandResponse SetDate(CommandRequest request)
    {
        NngSystemDate nngDate = new NngSystemDate();
        bool isSucess = false;
        if (request.ParameterInfo.Params.Length == 3)
        {
            nngDate.Year = Int32.Parse(request.ParameterInfo.Params[0]);
            nngDate.Month = Int32.Parse(request.ParameterInfo.Params[1]);
            nngDate.Day = Int32.Parse(request.ParameterInfo.Params[2]);
            isSucess = PersonalizationAPI.SetSystemDate(nngDate);
        }
        if (isSucess)
            return CommandResponse.Success;
        else
            return new CommandResponse(ExecutionError.General);
    }
    /// <summary>
    /// Replies with year, month and day joined by commas, with no zero padding, so month 3 and day
    /// 7 appear as "3" and "7".
    /// </summary>
    private static CommandResponse QueryDate(CommandRequest request)
    {
        NngDateTimeInfo? nngInfo = SystemAPI.GetDateTime();
        return new CommandResponse($"{nngInfo.DateTimeNow.Year},{nngInfo.DateTimeNow.Month},{nngInfo.DateTimeNow.Day}");
    }

    /// <summary>
    /// Reports the height unit as "cm" for metric height correction and "inches" otherwise. A
    /// missing setup or missing height correction gives ExecutionError.General.
    /// </summary>
    static CommandResponse GetLengthUnit(CommandRequest request)
    {
        NngControlSetupInfo? nngControlSetupInfo =
            ControllerAPI.GetControlSetupInfo();
        if (nngControlSetupInfo is null || nngControlSetupInfo.HeightCorrection is null)
        {
            return new CommandResponse(ExecutionError.General);
        }
        NngHeightCorrection nngHeightCorrection = nngControlSetupInfo.HeightCorrection;
        return nngHeightCorrection.IsMetric
            ? new CommandResponse("cm")
            : new CommandResponse("inches");
    }

    /// <summary>
    /// Returns "name,coefficient" for one custom pressure unit. The header number is 1-based, so
    /// DEFine3 reads list index 2.
    /// </summary>
    static CommandResponse GetCustomUnits(CommandRequest request)
    {
        string unitInfoString = string.Empty;
        int unitIndex = request.HeaderInfo["DEFine"] - 1;
        NngCustomPressureUnitList? nngCustomPressureUnitList =
            ModuleAPI.GetCustomPressurUnitList();
        if (nngCustomPressureUnitList is not null)
        {
            var info = nngCustomPressureUnitList.List[unitIndex];

            // The custom unit is converted against kPa with a reference coefficient of 1.0, so the
            // coefficient returned is this unit's factor relative to kPa.
            var nngPressUnitConvert = new NngPressureUnitConvert()
            {
                Units = new()
                    {
                        new NngConvertPUnitInfo(){UnitId = info.Id, }
                    },
                RefUnit = new NngConvertPUnitInfo() { UnitId = PressureUnit.kPa.Id, Coefficient = 1.0, }
            };
            nngPressUnitConvert = APPAPI.GetNngPressureUnitConvert(nngPressUnitConvert);

            var infomation = nngPressUnitConvert.Units.FirstOrDefault();
            if (infomation is not null)
            {
                unitInfoString = $"{infomation.UnitName},{infomation.Coefficient}";
            }

        }
        // If the unit list or the converted result is missing, the reply is an empty string rather
        // than an error.
        return new CommandResponse(unitInfoString);
    }

    /// <summary>
    /// Renames a custom pressure unit and sets its factor relative to kPa, using the same 1-based
    /// DEFine index as the query. Fewer than two parameters give MissingParameter.
    /// </summary>
    static CommandResponse SetCustomUnits(CommandRequest request)
    {
        var unitParam = request.ParameterInfo.Params;
        int unitIndex = request.HeaderInfo["DEFine"] - 1;

        if (unitParam.Length > 1)
        {
            string unitName = unitParam[0];
            // The coefficient text is trimmed before parsing, so a space after the comma, as in
            // "psiX, 6.9", is accepted.
            double unitCoefficient = Double.Parse(unitParam[1].Trim());
            var nngCustomPressureUnitList = ModuleAPI.GetCustomPressurUnitList();

            var customPressureUnit = nngCustomPressureUnitList.List[unitIndex];
            // The unit's existing Id is reused with kPa as reference and 1.0 as the last argument,
            // so only the name and coefficient change.
            var isSucess = ModuleAPI.SetCustomPressurUnit(customPressureUnit.Id, PressureUnit.kPa.Id, unitName, unitCoefficient, 1.0);
            if (isSucess.IsSuccess)
                return CommandResponse.Success;
            else
                return new CommandResponse(ExecutionError.General);
        }

        else
            return new CommandResponse(CommandError.MissingParameter);
    }

    #endregion

}
}
