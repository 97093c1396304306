/*
 * Holds the parser shared by every partial part of SCPICommonCommand and the entry point that
 * fills it with commands. Initialize stores the SCPI object, registers the common star commands
 * and the error query, and then calls the pressure, calibration, sense and system registration
 * methods in that order. This file also handles the CALCulate and CALibration commands: limits,
 * tare, vent pressure, atmospheric module and the user calibration points of each pressure module.
 * A user calibration needs an order of calls: VALue1 starts the session, further VALue commands
 * write points, and SAVE submits them with today's date.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;
using Obdalio.OS.Native;
using Obdalio.Core;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.Remote.Instruction.FLUKE6270
{
    static partial class SCPICommonCommand
    {
        /// <summary>
        /// Set by Initialize. The registration methods and the error-stack handlers reach it
        /// through ?., so they do nothing before Initialize has run.
        /// </summary>
        static SCPI s_SCPIEntity;
        /// <summary>
        /// On/off words that the setters compare case-insensitively, next to the exact digits "1"
        /// and "0".
        /// </summary>
        const string ON = "ON";
        const string OFF = "OFF";

        /// <summary>
        /// Registers the limit, tare, vent, atmospheric and calibration commands. DATA:VALue and
        /// ZERO:DATA answer with the access-denied text, and several ZERO commands are accepted
        /// with no effect.
        /// </summary>
        internal static void Initialize_CALCulate()
        {
            s_SCPIEntity?.Commands.AddCommands(new[]
            {
                new SCPICommand("CALCulate:ATMosphere <value>", CalculateATMModule),
                new SCPICommand("CALCulate:ATMosphere?", GetCalculateATMModuleValue),
                new SCPICommand("CALCulate:ATMosphere:UNCertainty <value>", ReturnSuccess),
                new SCPICommand("CALCulate:ATMosphere:UNCertainty?", ReturnSuccess),
                new SCPICommand("CALCulate:LIMit:LOWer <num>", SetLimitLower),
                new SCPICommand("CALCulate:LIMit:LOWer?", GetLimitLower),
                new SCPICommand("CALCulate:LIMit:UPPer?", GetLimitUpper),
                new SCPICommand("CALCulate:LIMit:UPPer <num>", SetLimitUpper),
                new SCPICommand("CALCulate:LIMit:VENT?", GetVentPressure),
                new SCPICommand("CALCulate:LIMit:VENT <num>", SetVentPressure),
                new SCPICommand("CALCulate:TARE:STATe <boolean>", SetTareState),
                new SCPICommand("CALCulate:TARE:STATe?", GetTareState),
                new SCPICommand("CALCulate:TARE:VALue <num>", SetTareValue),
                new SCPICommand("CALCulate:TARE:VALue?", GetTareValue),
                new SCPICommand("CALibration:MODE <num>", ReturnSuccess),
                new SCPICommand("CALibration:MODE?", GetCalEnable),
                new SCPICommand("CALibration[:PRESsure[1-5]]:CALibration:POINts?", GetCalPressurePoints),
                new SCPICommand("CALibration[:PRESsure[1-5]]:CALibration:VALue[1-5]?", GetCalPressurePointsValue),
                new SCPICommand("CALibration[:PRESsure[1-5]]:DATA:POINts[1-12]?", GetCalPressurePoints),
                new SCPICommand("CALibration[:PRESsure[1-5]]:DATA:VALue[1-12] <num>", ReturnAccessNoAllowed),
                new SCPICommand("CALibration[:PRESsure[1-5]]:DATE?", GetCalPressureDate),
                new SCPICommand("CALibration[:PRESsure[1-5]]:SAVE", SaveCalPressure),
                new SCPICommand("CALibration[:PRESsure[1-5]]:VALue[1-5]", SetCalPressure),
                new SCPICommand("CALibration[:PRESsure[1-5]]:VALue[1-5]?", GetCalPressure),
                new SCPICommand("CALibration[:PRESsure]:ZERO:AUTO <boolean>", SetPressureAutoZero),
                new SCPICommand("CALibration[:PRESsure]:ZERO:AUTO?", GetPressureAutoZero),
                new SCPICommand("CALibration[:PRESsure]:ZERO:BARometer", CancelATMZeroCalibration),
                new SCPICommand("CALibration[:PRESsure]:ZERO:BARometer?", ReturnAccessNoAllowed),
                new SCPICommand("CALibration[:PRESsure[1-5]]:ZERO:DATA <value>", ReturnAccessNoAllowed),
                new SCPICommand("CALibration[:PRESsure[1-5]]:ZERO:DATA?", ReturnAccessNoAllowed),
                new SCPICommand("CALibration[:PRESsure[1-5]]:ZERO:INITiate", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure]:ZERO:RUN", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure]:ZERO:STOP", ReturnSuccess),
                new SCPICommand("CALibration[:PRESsure]:ZERO:MODule:NAME?", GetPressureZeroMOduleName),
                new SCPICommand("CALibration[:PRESsure]:ZERO:MODule:SERial?", GetPressureZeroMOduleSerial),
            });
        }

        static CommandResponse SetVentPressure(CommandRequest request)
        {
            bool success = false;
            var liveData = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            // The vent pressure is parsed as a float. A missing or non-numeric value, or one
            // outside VentPressureLower..VentPressureUpper inclusive, ends as SettingsConflict.
            if (request.ParameterInfo.Params.Length > 0 && float.TryParse(request.ParameterInfo.Params[0], out var value))
            {
                var nngControlSetupInfo = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
                if (value >= nngControlSetupInfo.VentPressure.VentPressureLower && 
                    value <= nngControlSetupInfo.VentPressure.VentPressureUpper)
                {
                    // The value is stored in the live unit and pressure type, so it is read in
                    // whatever unit and gauge or absolute mode the controller shows at that
                    // moment.
                    success = IXVOTRA.NngClient.API.ControllerAPI.SetVentPressure(value, liveData.UnitID, liveData.PType);
                }
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }


        static CommandResponse GetVentPressure(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
            if(info != null)
            {
                return new CommandResponse(info.VentPressure.VentPressureValueText);
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }


        static CommandResponse GetPressureZeroMOduleSerial(CommandRequest request)
        {
            var liveData = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            if (liveData != null && liveData.ATMIsOnline)
            {
                // The atmospheric module is read from module index 6, or from index 7 when ATMType
                // is RPM7. The name, zero and CALCulate:ATMosphere handlers use the same choice of
                // index.
                int index = 6;
                if (liveData.ATMType == BoardPMType.RPM7)
                {
                    index = 7;
                }
                var moduleInfo = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
                if (moduleInfo != null)
                {
                    return new CommandResponse(moduleInfo.SN);
                }
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetPressureZeroMOduleName(CommandRequest request)
        {
            var liveData = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            if (liveData != null && liveData.ATMIsOnline)
            {
                int index = 6;
                if (liveData.ATMType == BoardPMType.RPM7) 
                {
                    // For RPM7 the name is the fixed text "BPM". Otherwise the name query answers
                    // module 6's serial number, the same value the serial query gives.
                    return new CommandResponse("BPM");
                }
                var moduleInfo = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
                if(moduleInfo != null)
                {
                    return new CommandResponse(moduleInfo.SN);
                }
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse CancelATMZeroCalibration(CommandRequest request)
        {
            bool success = false;
            var liveDate = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            if (liveDate != null && liveDate.ATMIsOnline)
            {
                int index = 6;
                if (liveDate.ATMType == BoardPMType.RPM7)
                {
                    index = 7;
                }
                // Restores the user calibration of the chosen atmospheric module. Offline or
                // missing live data gives SettingsConflict.
                success = IXVOTRA.NngClient.API.Module.ModuleAPI.Restore(index, CalibrationRole.User);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetPressureAutoZero(CommandRequest request)
        {
            bool success = false;
            if (request.ParameterInfo.Params.Length > 0)
            {
                var values = request.ParameterInfo.Params;
                bool enable = false;
                // ON/OFF match in any case and "1"/"0" exactly. Any other word gives DataTypeError
                // before the controller is called.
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
                else
                {
                    return new CommandResponse(CommandError.DataTypeError);
                }

                success = IXVOTRA.NngClient.API.ControllerAPI.SetAutoZero(enable);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetPressureAutoZero(CommandRequest request)
        {
            var autoZeroEnable = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().AutoZeroEnable ? "1" : "0";
            return new CommandResponse(autoZeroEnable);

        }

        static CommandResponse GetCalPressure(CommandRequest request)
        {
            // The PRESsure suffix is shifted up by one and VALue down by one.
            // CALibration:PRESsure1:VALue3? reads point 2 of module index 2.
            int index = request.HeaderInfo["PRESsure"] + 1;
            var moduleInfo = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
            int pointIndex = request.HeaderInfo["VALue"] - 1;
            var pointList = IXVOTRA.NngClient.API.Module.ModuleAPI.ReadCalPointList(index, CalibrationRole.User, moduleInfo.IsMultirange);
            if (pointList != null && pointIndex < pointList.PointList.Count)
            {
                // The query returns the point's reference value. CALibration:VALue? returns
                // CalValue from the same list.
                return new CommandResponse(pointList.PointList[pointIndex].RefValue);
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetCalPressure(CommandRequest request)
        {
            int index = request.HeaderInfo["PRESsure"] + 1;
            int pointIndex = request.HeaderInfo["VALue"] - 1;
            bool success = false;
            var moduleInfo = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
            var calState = IXVOTRA.NngClient.API.Module.ModuleAPI.GetCalState(index, CalibrationRole.User, false);
            var modulePointList = IXVOTRA.NngClient.API.Module.ModuleAPI.ReadModuleCalPointList(index, CalibrationRole.User);
            var pointList = IXVOTRA.NngClient.API.Module.ModuleAPI.ReadCalPointList(index, CalibrationRole.User, moduleInfo.IsMultirange);
            // Writing needs the module's point lists and calibration state, a point index below
            // CalPointCount and a float-parsable value. If any is missing, the reply is
            // SettingsConflict.
            if (pointList != null && 
                modulePointList != null && 
                calState != null &&
                pointIndex < calState.CalPointCount &&
                request.ParameterInfo.Params.Length > 0 && float.TryParse(request.ParameterInfo.Params[0], out var value))
            {
                // Writing VALue1 starts the calibration session, so a calibration has to begin
                // with VALue1 before later points are written. The 0.05 and 15 are passed as
                // given.
                if (pointIndex == 0)
                    IXVOTRA.NngClient.API.Module.ModuleAPI.CalStart(index, CalibrationRole.User, false, moduleInfo.IsMultirange, 0.05, 15);

                // The written point pairs the module's own reading at that position with the
                // reference text as received. PointIndex is sent 1-based again, so VALue1 writes
                // point 1.
                var writePoint = new IXVOTRA.NngComm.BusinessModel.Module.NngWritePoint()
                {
                    CalValue = modulePointList.PointList[pointIndex],
                    RefValue = request.ParameterInfo.Params[0],
                    PointsCount = calState.CalPointCount,
                    PointIndex = pointIndex + 1,
                    Role = CalibrationRole.User,
                    ModuleIndex = index
                };

                success = IXVOTRA.NngClient.API.Module.ModuleAPI.WriteCalPoint(writePoint, moduleInfo.IsMultirange);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SaveCalPressure(CommandRequest request)
        {
            int index = request.HeaderInfo["PRESsure"] + 1;
            var moduleInfo = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
            // Submits the user calibration with today's local date as yyyy-MM-dd. This ends the
            // VALue1..VALueN sequence.
            return IXVOTRA.NngClient.API.Module.ModuleAPI.CalSubmitWithDate(index, CalibrationRole.User,
                DateTime.Now.ToString("yyyy-MM-dd"), moduleInfo.IsMultirange) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetCalPressureDate(CommandRequest request)
        {
            int index = request.HeaderInfo["PRESsure"] + 1;
            var moduleInfo = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
            var value = string.Empty;
            if(moduleInfo != null)
            {
                var pointList = IXVOTRA.NngClient.API.Module.ModuleAPI.ReadCalPointList(index, CalibrationRole.User, moduleInfo.IsMultirange);
                if (pointList != null && pointList.PointList.Count > 0)
                {
                    // If the module exists but has no points, the date is an empty string and not
                    // an error.
                    value = pointList.CalDate;
                }
                return new CommandResponse(value);
            }

            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetCalPressurePointsValue(CommandRequest request)
        {
            int index = request.HeaderInfo["PRESsure"] + 1;
            var moduleInfo = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
            int pointIndex = request.HeaderInfo["VALue"] - 1;
            var pointList = IXVOTRA.NngClient.API.Module.ModuleAPI.ReadCalPointList(index, CalibrationRole.User, moduleInfo.IsMultirange);
            if (pointList != null && pointIndex < pointList.PointList.Count)
            {
                // Returns the module's CalValue for the point; the VALue? query returns RefValue
                // instead.
                return new CommandResponse(pointList.PointList[pointIndex].CalValue);
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetCalPressurePoints(CommandRequest request)
        {
            int index = request.HeaderInfo["PRESsure"] + 1;
            var moduleInfo = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(index);
            var calState = IXVOTRA.NngClient.API.Module.ModuleAPI.GetCalState(index, CalibrationRole.User, moduleInfo.IsMultirange);
            if (calState != null)
            {
                // Answers the point count from the calibration state; the DATA:POINts pattern
                // shares this handler.
                return new CommandResponse(calState.CalPointCount.ToString());
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetCalEnable(CommandRequest request)
        {
            // Always answers "1"; CALibration:MODE set is registered to ReturnSuccess.
            return new CommandResponse("1");
        }

        static CommandResponse GetTareValue(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
            if(info != null)
            {
                return new CommandResponse(info.Tare.TareValueText);
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetTareValue(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
            bool success = false;
            if (request.ParameterInfo.Params.Length > 0 && float.TryParse(request.ParameterInfo.Params[0], out var value) && info != null)
            {
                // The tare must lie within -999999..999999 inclusive. It is stored with the
                // current enabled flag and unit unchanged.
                if(value >= -999999 && value <= 999999)
                {
                    success = IXVOTRA.NngClient.API.ControllerAPI.SetTare(info.Tare.Enabled, value, info.Tare.TareUnitId);
                }
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetTareState(CommandRequest request)
        {
            var tare = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().TareEnable ? "1" : "0";
            return new CommandResponse(tare);
        }

        static CommandResponse SetTareState(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
            bool success = false;
            if (request.ParameterInfo.Params.Length > 0 && info != null)
            {
                var value = request.ParameterInfo.Params; 
                bool enable = false;
                if (value[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) ||
                    value[0].Equals("1"))     
                {
                    enable = true;
                }
                else if (value[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase) ||
                    value[0].Equals("0"))
                {
                    enable = false;
                }
                else
                {
                    return new CommandResponse(CommandError.DataTypeError);
                }
                // Only the enabled flag changes; the stored tare value and unit are sent back.
                success = IXVOTRA.NngClient.API.ControllerAPI.SetTare(enable, info.Tare.TareValue, info.Tare.TareUnitId);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }


        static CommandResponse GetLimitUpper(CommandRequest request)
        {
            var limit = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo().TargetLimit;
            // Answers the upper limit as the service's text; the lower limit query does the same.
            return new CommandResponse(limit.UrvText);
        }

        static CommandResponse SetLimitUpper(CommandRequest request)
        {
            var limit = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo().TargetLimit;

            if (request.ParameterInfo.Params.Length > 0 && double.TryParse(request.ParameterInfo.Params[0], out var value))
            {
                var controlSetupInfo = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
                // The new upper limit must lie within LowerLimit..UpperLimit and must not fall
                // below the current Lrv. For example, with limits 0..100 and Lrv 10, the value 5
                // gives OutOfRange and 50 is stored.
                if ((value >= controlSetupInfo.TargetLimit.LowerLimit && value <= controlSetupInfo.TargetLimit.UpperLimit) && 
                    (value >= controlSetupInfo.TargetLimit.Lrv))
                {
                    // A new upper limit also switches the target limit on. The object sent is the
                    // one from the first setup read, with only these two fields changed.
                    limit.Enabled = true;
                    limit.Urv = value;

                    return IXVOTRA.NngClient.API.ControllerAPI.SetTargetLimit(limit) ?
                        CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
                }
                else
                {
                    return new CommandResponse(ExecutionError.OutOfRange);
                }

            }
            // A missing or non-numeric value gives DataTypeError. In SetLimitLower the same input
            // gives SettingsConflict.
            return new CommandResponse(CommandError.DataTypeError);
        }

        static CommandResponse GetLimitLower(CommandRequest request)
        {
            var limit = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo().TargetLimit;
            return new CommandResponse(limit.LrvText);

        }

        static CommandResponse SetLimitLower(CommandRequest request)
        {
            bool success = false;
            var limit = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo().TargetLimit;

            if (request.ParameterInfo.Params.Length > 0 && double.TryParse(request.ParameterInfo.Params[0], out var value))
            {
                var controlSetupInfo = IXVOTRA.NngClient.API.ControllerAPI.GetControlSetupInfo();
                // The new lower limit must lie within LowerLimit..UpperLimit and must not exceed
                // the current Urv. Like the upper setter, it also sets Enabled.
                if ((value >= controlSetupInfo.TargetLimit.LowerLimit && value <= controlSetupInfo.TargetLimit.UpperLimit) &&
                    (value <= controlSetupInfo.TargetLimit.Urv))
                {
                    limit.Lrv = value;
                    limit.Enabled = true;
                    success = IXVOTRA.NngClient.API.ControllerAPI.SetTargetLimit(limit);
                }
                else
                {
                    return new CommandResponse(ExecutionError.OutOfRange);
                }
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetCalculateATMModuleValue(CommandRequest request)
        {
            var value = string.Empty;
            var liveData = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            // Offline atmospheric module answers an empty string rather than an error.
            if(liveData.ATMIsOnline)
                value = liveData.ATMPM_PValueText;
            return new CommandResponse(value);


        }

        static CommandResponse CalculateATMModule(CommandRequest request)
        {
            bool success = false;
            if (request.ParameterInfo.Params.Length > 0 && float.TryParse(request.ParameterInfo.Params[0], out var value))
            {
                var liveData = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
                if (liveData != null && liveData.ATMIsOnline)
                {
                    int index = 6;
                    if(liveData.ATMType == BoardPMType.RPM7)
                    {
                        index = 7;
                    }
                    // Sends the value to the atmospheric module at index 6, or 7 for RPM7. Offline
                    // module, missing live data or non-numeric text give SettingsConflict.
                    success = IXVOTRA.NngClient.API.Module.ModuleAPI.AbsZero_kp(index, value);

                }
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);

        }

        /// <summary>
        /// Initialize must run once before any command is parsed. It stores the parser for the
        /// other handlers, then registers the common commands and the four command groups in order.
        /// </summary>
        public static void Initialize(SCPI scpi)
        {
            s_SCPIEntity = scpi;
            scpi.Commands.AddCommands(new[] {
                new SCPICommand("*IDN?", QueryIdentification),
                new SCPICommand("*RST", Reset),
                new SCPICommand("*CLS", ClearStatus),
                new SCPICommand("SYSTem:ERRor[:NEXT]?", QueryErrorMessage),
                
            });

            Initialize_Pressure();
            Initialize_CALCulate();
            Initialize_Sense();
            Initialize_System();
        }

        static CommandResponse QueryIdentification(CommandRequest req)
        {
            // Fixed identification text.
            return new CommandResponse("FLUKE,6270A,12345678,1.00");
        }

        static CommandResponse Reset(CommandRequest req)
        { 
            // The reboot runs on a background task after a one-second wait, and Success is
            // returned right away, so the reply to *RST is produced before the reboot starts.
            Task.Run(() =>
            {
                Task.Delay(1000).Wait();
                ExitWindows.Reboot();
            });
            return CommandResponse.Success;
        }
        static CommandResponse ClearStatus(CommandRequest req)
        {
            // *CLS empties the parser's error stack. SYSTem:ERRor? below pops one entry per query.
            s_SCPIEntity?.ErrorMgr.ClearErrorStack();
            return CommandResponse.Success;
        }

        static CommandResponse QueryErrorMessage(CommandRequest req)
        {
            var message = s_SCPIEntity?.ErrorMgr.PopErrorStack();
            return new CommandResponse(message);
        }
    }
}
