/*
 * Serves a SCPI command set over a pressure controller. InitializeSelreno keeps the SCPI entity in
 * a static field and registers a table that maps each command pattern to a handler;
 * UnInitializeSelreno clears that table. Each handler reads its parameters from the
 * CommandRequest, calls the controller, module, system or personalization APIs, and returns a text
 * reply, CommandResponse.Success or an error code (E101, E108, E200 or CHK13). The fields are
 * static, so every instance shares them. A static cancellation source links the calibration
 * ZERO/RUN, STOP and INITiate? handlers around one background zeroing loop. InitializeSelreno has
 * to run before any command is dispatched.
 */
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Common.Enum;
using IXVOTRA.Remote.Instruction.RenraRex;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;

namespace IXVOTRA.Remote.Instruction.SELRENO
{
    /// <summary>
    /// Holds no per-instance state. The handlers are private or internal and are reached only
    /// through the command table that InitializeSelreno registers.
    /// </summary>
    public class SelreTiaCommonCommandBase
    {
        private const string YES = "YES";
        private const string NO = "NO";
        private const string ON = "ON";
        private const string OFF = "OFF";
        /// <summary>
        /// Stays null until InitializeSelreno runs. QueryErrorMessage reads it with ?., so before
        /// initialisation the error text it passes on is null. UnInitializeSelreno clears commands
        /// through it.
        /// </summary>
        protected static SCPI s_SCPIEntity = null;

        /// <summary>
        /// Non-null while a zeroing loop started by CALibration ZERO or RUN is pending. The loop
        /// sets it back to null when it ends. GetPressureZero reports "1" or "0" from whether it is
        /// null, and AbortAutozero cancels it.
        /// </summary>
        private static CancellationTokenSource _CancelTokenSource;
        private static int AutozeroState = 2;
        /// <summary>
        /// Backing value for OutputFormat, which starts at 1. It is static, so a value set through
        /// one instance is seen by all of them.
        /// </summary>
        private static int _OutputFormat=1;

        public static int OutputFormat
        {
            get { return _OutputFormat; }
            set { _OutputFormat = value; }
        }
        /// <summary>
        /// Stores the entity before registering commands, so the handlers that read s_SCPIEntity
        /// can reach it. In the patterns, square brackets mark optional nodes, [1-2] and [1-3]
        /// allow a numeric suffix, and &lt;...&gt; marks a parameter. Some handlers serve more than
        /// one pattern: SetSetpoint serves both setpoint forms, and SetQuerySingleCalibrationPoint
        /// serves both ZERO &lt;n&gt; and RUN. Patterns wired to NotAllowed are recognised but
        /// answered with CHK13. The method is virtual, so a derived class can replace or extend
        /// this registration.
        /// </summary>
        public virtual void InitializeSelreno(SCPI scpi)
        {
            s_SCPIEntity = scpi;

            // The whole table is handed over in a single AddCommands call, in the order listed.
            scpi.Commands.AddCommands(new SCPICommand[]
            {
                new SCPICommand("*IDN?",QueryIdentification),   // Identification of instrument.
                new SCPICommand("MEASure[:PRESsure[1-2]]?",QueryPressure), // QUERY PRESSURE Primary Pressure
                new SCPICommand("MEASure:TEMPerature[1-2]?",NotAllowed), // Query temperature of primary sensor module.
                new SCPICommand("MEASure:RATE[1-2]?",QueryRate), // Query measured data
                new SCPICommand("MEASure:BAROmetric? ",QueryBaroOnline),        // Query measured barometric pressure.
                new SCPICommand("CALibration[:PRESsure[1-2]]:MODE?",QueryCalibrationMode), // Get the Calibration Mode Type
                new SCPICommand("CALibration[:PRESsure[1-2]]:DATE?",QueryCalibrationDate), // Get the Calibration Date
                new SCPICommand("CALibration[:PRESsure[1-2]]:DATE <YY>,<MM>,<DD>",NotAllowed),// Sets Calibration Date
                new SCPICommand("CALibration[:PRESsure[1-2]]:ZERO? ",QuerySingleCalibrationPoint),     //Query Single Calibration Point.
                new SCPICommand("CALibration[:PRESsure[1-2]]:ZERO <n>",SetQuerySingleCalibrationPoint),//Set Single Calibration Point
                new SCPICommand("CALibration[:PRESsure[1-2]]:RUN",SetQuerySingleCalibrationPoint),  // To Perform A Single Calibration Point Adjustment"
                new SCPICommand("CALibration[:PRESsure[1-2]]:STOP",AbortAutozero),                  // To Abort The Single Calibration Point Adjustment"
                new SCPICommand("CALibration[:PRESsure[1-2]]:INITiate? ",GetPressureZero),                  // ToAsk if the zeroing the primary sensor has been initiated.
                new SCPICommand("CALibration[:PRESsure[1-2]]:INITiate",SetPressureZero),                  // To Inititate A Zero Adjustment
                new SCPICommand("SENSe[:PRESsure[1-2]]:NAME?",QuerySensorName),                     // QueryingThe Primary Sensor`s Name
                new SCPICommand("SENSe[:PRESsure[1-2]]:MODE?",QueryModuleType),                     // Query controller Module Type Mode
                new SCPICommand("SENSe[:PRESsure[1-2]]:MODE <mode>",SetModuleType),                 // Set Controller Module Type Mode
                new SCPICommand("SENSe[:PRESsure[1-2]]:ABS?",QueryIsABS),                         // Query Absolute modules' is ABS
                new SCPICommand("SENSe[:PRESsure[1-2]]:RESolution?",QueryResolution),                 // Read instrument resolution
                new SCPICommand("SENSe[:PRESsure[1-2]]:RANGe[:UPPer]?",QueryRangeUpper),           // Query primary sensors URV
                new SCPICommand("SENSe[:PRESsure[1-2]]:RANGe[:LOWer]?",QueryRangeLower),           // Query primary sensors LRV.
                new SCPICommand("SENSe[:PRESsure[1-2]]:UNIT[:NAME]?",QueryUnitName),               // Query primary sensors engineering units.
                new SCPICommand("SENSe[:PRESsure[1-2]]:UNIT[:VALue]?",QueryUnitsFactor),            // Report conversion from selected unit to selected unit
                new SCPICommand("SENSe[:PRESsure[1-2]]:REFerence[:HEIGht] <n>",SetHeight),           //Set the height difference between instrument pressure port and reference level.
                new SCPICommand("SENSe[:PRESsure[1-2]]:REFerence:HEIGht?",QueryHeight),              //Query the height difference between instrument pressure port and reference level.
                new SCPICommand("SENSe[:PRESsure[1-2]]:REFerence:MEDium <n>",NotAllowed),
                new SCPICommand("SENSe[:PRESsure[1-2]]:REFerence:MEDium?",QueryMedium),              //Query the Pressure Medium.
                new SCPICommand("SENSe[:PRESsure[1-2]]:REFerence:MODE <n>",NotAllowed),
                new SCPICommand("SENSe[:PRESsure[1-2]]:REFerence:MODE?",NotAllowed),
                new SCPICommand("SENSe:ACTive <n>",SetActiveSensor),                                //Set Active Module Type
                new SCPICommand("SENSe:ACTive?",QuerySensorActiveSensor),                                //Check Active Module Type
                new SCPICommand("SYSTem:DATE?",GetDate),                        // Get system date of the SELRENO pressure source.
                new SCPICommand("SYSTem:DATE <i,i,i>",SetDate),                 // Set system date of the SELRENO pressure source.
                new SCPICommand("SYSTem:TIME?",GetSystemTime),                  // Get system time of the SELRENO pressure source.
                new SCPICommand("SYSTem:TIME <i,i,i>",SetSystemTime),           // Set system time of the SELRENO pressure source.
                new SCPICommand("SYSTem:ERRor[:NEXT]?",QueryErrorMessage),      // Report and clear the next error message number.
                new SCPICommand("SYSTem:KLOCk <lock>",SetSystemLockState),      // Locks or unlocks the keyboard.
                new SCPICommand("SYSTem:PRESet",NotAllowed),                    // Loads a factory default.
                new SCPICommand("SYSTem:SAVe",NotAllowed),                      // Saves an instrument setup.
                new SCPICommand("SYSTem:VERSion?",QuerySCPIVersion),            // Get implementation version of SCPI.

                new SCPICommand("TEST:ELECtronic?",ResponseOK),                    // Tests AF2XXC electronics (firmware).
                new SCPICommand("TEST:RELay[1-3]?",QueryDIOState),                 // Query the state of any Digital Output (DO).
                new SCPICommand("TEST:RELay[1-3] <ONOFF>",SetDIOState),            // Set state of any Digital Output (DO).
                
                new SCPICommand("UNIT[:PRESsure]?",QueryUnit),                         // Query available pressure measurement units.
                new SCPICommand("UNIT[:PRESsure] <unit>",SetSelrenoUnit),                         // Select pressure measurement units.
                new SCPICommand("UNIT:NAME? <unit>",QueryUnitNameWithIndex),                        // Query unit by index.
                new SCPICommand("UNIT:FACTor? <unit> ",QueryUnitFactorBaseBar),                       // Query conversion factor between pressure units.
                new SCPICommand("UNIT:INDEX <n>",SetSelrenoUnitViaIndex),                         // Select pressure measurement units by index.
                new SCPICommand("UNIT:INDEX?",QueryUnitIndex),                         // Report the index of the currently selected pressure unit.

                new SCPICommand("[OUTPut]:STATe <state>",SetControllerOn),                    // Enable or disable controller.
                new SCPICommand("[OUTPut]:STATe?",QueryControllerIsControl),                       // Check controller state.
                new SCPICommand("[OUTPut]:MODE <state>",SetControllerState),                                  // Set controller state (measure, vent, control).
                new SCPICommand("[OUTPut]:MODE?",QueryControllerStatus),                                  // Query controller state (measure, vent, control, vent-error, leak-check, leak-error)
                new SCPICommand("[OUTPut]:AUTOvent <state>",SetAutoVent),                                  // Disables or enables the conditional venting after control.
                new SCPICommand("[OUTPut]:AUTOvent?",QueryAutoVent),                                  // Reports the state of the conditional venting after control.
                new SCPICommand("[OUTPut]:AUTORange <state>",SetAutoRange),                       // Set the state of Automatic Range Selection.
                new SCPICommand("[OUTPut]:AUTORange?",QueryAutoRange),                       // Query the state of Automatic Range Selection.
                new SCPICommand("[OUTPut]:STABle?",QuerySelrenoStable),                            // Query Pressure Controlling Stable
                new SCPICommand("SOURce <n>",SetSetpoint),                                 // will cause control of the output to go on.
                new SCPICommand("[SOURce]:PRESsure[:LEVel][:IMMediate][:AMPLitude] <n>",SetSetpoint),                 // Setpoint (will cause control to go on)
                new SCPICommand("[SOURce]:PRESsure[:LEVel][:IMMediate][:AMPLitude]?",QuerySetpoint),
                new SCPICommand("[SOURce]:PRESsure:SLEW <n>",SetControlSlewRate),                  // Rate (will cause control to go on)
                new SCPICommand("[SOURce]:PRESsure:SLEW?",QueryControlSlewRate),
                new SCPICommand("[SOURce]:PRESsure:TOLerance <n>",SetStableWin),           // Stable window 0.0001% FS
                new SCPICommand("[SOURce]:PRESsure:TOLerance?",QueryStableWin),           //stable window
                new SCPICommand("CALCulate:LIMit:LOWer <n>",SetControlLowerLimit),                 // Sets the lower pressure limit.
                new SCPICommand("CALCulate:LIMit:LOWer?",QueryControlLowerLimit),                 // Query the value of the lower pressure limit.
                new SCPICommand("CALCulate:LIMit:UPPer <n>",SetControlUpperLimit),                 // Sets the upper pressure limit.
                new SCPICommand("CALCulate:LIMit:UPPer?",QueryControlUpperLimit),                 // Query the value of the upper pressure limit.
                new SCPICommand("CALCulate:SYSTem:DETECT <n>",ResponseOK),
                new SCPICommand("CALCulate:SYSTem:DETECT?",QuerySystemDetect),
                
            });
        }
        public virtual void UnInitializeSelreno()
        {
            // Does nothing if InitializeSelreno was never called. Otherwise the registered
            // commands are cleared before the entity is uninitialised.
            if (s_SCPIEntity != null)
            {
                s_SCPIEntity.Commands.Clear();
                s_SCPIEntity.Unitialize();
            }
        }

        private CommandResponse QueryIdentification(CommandRequest req)
        {
            // Returns a fixed identification string; no live data is consulted.
            return new CommandResponse("VALRAREN,CPC6050,41000HDI,2.29.0");
        }

        private CommandResponse QuerySingleCalibrationPoint(CommandRequest request)
        {
            
            // The ZERO query is never served; it answers CHK13, the same code that NotAllowed
            // returns.
            return new CommandResponse(CommandError.CHK13);
        }

        private CommandResponse QueryRate(CommandRequest request)
        { 

            // Takes one live-data snapshot and returns the preformatted ValueText of the first
            // statistics entry whose type is ChangeRate.
            var data = ControllerAPI.GetLiveData();
            var statisticsInfo = data.StatisticsInfo.FirstOrDefault(o => o.Type == IXVOTRA.Common.Enum.ExtendInfoType.ChangeRate);

            return new CommandResponse(statisticsInfo.ValueText);
        }


        /// <summary>
        /// Vents the controller, starts a background loop that tries a zero, and returns Success at
        /// once, before any zeroing happens. A new cancellation source is created only when none is
        /// pending. The loop ends in one of three ways: cancellation, a 60 s timeout, or a
        /// successful zero condition. Every exit sets the source back to null, so INITiate? then
        /// reads "0" and the next call creates a fresh source.
        /// </summary>
        private CommandResponse SetQuerySingleCalibrationPoint(CommandRequest request)
        {
            if (_CancelTokenSource == null)
            {
                _CancelTokenSource = new CancellationTokenSource();
            }
            // The controller is vented before the loop starts. The loop then waits for
            // GetIsManaualZeroConditionMatched to report true before SetZero is called.
            ControllerAPI.SetVent();

             Task.Run(() =>
             {
                 DateTime dtAutozeroStart = DateTime.Now;
                 bool? retZero = false;
                 while (true)
                 {
                     // The loop sleeps before each check, so the first check comes 500 ms after
                     // start and a STOP request is noticed within about one tick.
                     Thread.Sleep(500);
                     if (_CancelTokenSource.IsCancellationRequested)
                     {
                         _CancelTokenSource = null;
                         break;
                     }
                     // Timeout check: 60 * 1000 = 60000 ms, which gives about 120 ticks of 500 ms
                     // before the loop gives up without zeroing.
                     if ((DateTime.Now - dtAutozeroStart).TotalMilliseconds >= 60 * 1000)
                     {
                         _CancelTokenSource = null;
                         break;
                     }

                     var isLock = ControllerAPI.GetIsManaualZeroConditionMatched();
                     if (isLock)
                     {
                         // SetZero is called only once, on the first tick where the condition
                         // matches. AutozeroState is then set to 0 and the source is cleared, so a
                         // pending-state query reports "0".
                         retZero = ControllerAPI.SetZero();
                         AutozeroState = 0;
                         _CancelTokenSource = null;
                         break;
                     }

                 }
             });

            
            return CommandResponse.Success;
        }

        /// <summary>
        /// Returns the preformatted barometric text only when ATMIsOnline is true. Otherwise the
        /// reply is the literal "NO BAROMETER".
        /// </summary>
        private CommandResponse QueryBaroOnline(CommandRequest request)
        {
            var data = ControllerAPI.GetLiveData();
            if (data.ATMIsOnline == true)
            {
                var value = data.ATMPM_PValueText;
                return new CommandResponse(value);
            }
            else
                return new CommandResponse("NO BAROMETER");
        }


        /// <summary>
        /// Only requests cancellation. The background loop sees the request on its next 500 ms tick
        /// and clears the field itself. The reply is Success even when no loop is running.
        /// </summary>
        private CommandResponse AbortAutozero(CommandRequest request)
        {
            if (_CancelTokenSource != null)
            {
                _CancelTokenSource.Cancel();
            }
            return CommandResponse.Success;

        }
        private CommandResponse QueryResolution(CommandRequest request)
        {
            // Returns the live Digits value as the resolution, in its default integer text.
            var data = ControllerAPI.GetLiveData();

            return new CommandResponse(data.Digits.ToString());
        }

       


        /// <summary>
        /// When the stored correction is metric, the height is multiplied by 0.3937 before it is
        /// returned; for example, 10 becomes 3.937. Otherwise the stored height is returned as it
        /// is.
        /// </summary>
        private CommandResponse QueryHeight(CommandRequest request)
        {
            var result = ControllerAPI.GetControlSetupInfo().HeightCorrection;

            if (result.IsMetric)
                return new CommandResponse((result.Height * 0.3937).ToString());
            else
                return new CommandResponse((result.Height).ToString());

        }

        /// <summary>
        /// Parses the first parameter as the new height. It then reads the current height
        /// correction so that density, gravity, temperature and temperature unit are passed back
        /// unchanged alongside the new height. A missing or unparsable parameter gives E200.
        /// </summary>
        private CommandResponse SetHeight(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 0)
            {
                double height;

                if (double.TryParse(request.ParameterInfo.Params[0], out height))
                {
                    var info = ControllerAPI.GetControlSetupInfo().HeightCorrection;
                    info.Height = height;
                    ControllerAPI.SetHeightCorrection(true, false, height, info.Density, info.Gravity, info.Temperature, info.TemperatureUnitId);

                    return CommandResponse.Success;
                }
            }

            return new CommandResponse(ExecutionError.E200);
        }

        /// <summary>
        /// "ON" or "1" locks and "OFF" or "0" unlocks; ON and OFF are matched case-insensitively. A
        /// missing parameter or any other word gives E101. E200 means SetLockScreenState returned
        /// false.
        /// </summary>
        private static CommandResponse SetSystemLockState(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length < 1)
                return new CommandResponse(CommandError.E101);

            var code = request.ParameterInfo.Params[0];
            bool isLock;
            if (code.Equals(ON, StringComparison.CurrentCultureIgnoreCase)
                || code.Equals("1"))
                isLock = true;
            else if (code.Equals(OFF, StringComparison.CurrentCultureIgnoreCase) || code.Equals("0"))
                isLock = false;
            else
                return new CommandResponse(CommandError.E101);

            return SystemAPI.SetLockScreenState(isLock, true) ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }

        /// <summary>
        /// "1", "P" or "PRIMARY" targets module index 2 and range index 21. "2", "S" or "SECONDARY"
        /// targets module index 3 and range index 31. The letters and words are matched
        /// case-insensitively. The switch happens only if that module exists and is online; range
        /// selection is set to Manual first. Only the result of SetRangeSelectedIndex decides the
        /// reply. Any other parameter, no parameter, or an offline module gives E200.
        /// </summary>
        private CommandResponse SetActiveSensor(CommandRequest request)
        {
            bool isSuces = false;
            if (request.ParameterInfo.Params.Length != 0)
            {
                string param = request.ParameterInfo.Params[0];

                if (param.Equals("1") || (param.Equals("P", StringComparison.CurrentCultureIgnoreCase)
                    || param.Equals("PRIMARY", StringComparison.CurrentCultureIgnoreCase)))
                {
                    var module = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(2);
                    if (module != null && module.IsOnline)
                    {
                        ControllerAPI.SetRangeSelectionMode(RangeSelectionMode.Manual);
                        isSuces= ControllerAPI.SetRangeSelectedIndex(21);
                    }
                }
                else if (param.Equals("2") || (param.Equals("S", StringComparison.CurrentCultureIgnoreCase)
                    || param.Equals("SECONDARY", StringComparison.CurrentCultureIgnoreCase)))
                {
                    var module = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(3);
                    if (module != null && module.IsOnline)
                    {
                        ControllerAPI.SetRangeSelectionMode(RangeSelectionMode.Manual);
                        isSuces=ControllerAPI.SetRangeSelectedIndex(31);
                    }
                }
            }

            return isSuces ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }

        private CommandResponse QuerySensorActiveSensor(CommandRequest request)
        {
            // Maps the controller module type to a reply: PMH gives "Primary,1" and PML gives
            // "Secondary,1". Any other type leaves the reply as an empty string.
            IXVOTRA.NngClient.Model.LiveData data = ControllerAPI.GetLiveData();
            string  activeSensor = string.Empty;
            if (data.ControllerPMType == IXVOTRA.Common.Enum.BoardPMType.PMH)
            {
                activeSensor = "Primary,1";
            }
            else if (data.ControllerPMType == IXVOTRA.Common.Enum.BoardPMType.PML)
            {
                activeSensor = "Secondary,1";                
            }
            return new CommandResponse(activeSensor);
        }

        private CommandResponse QueryUnit(CommandRequest request)
        {
            // Wraps the live unit text in double quotes; for example, bar is sent as "bar"
            // including the quote marks.
            var data = ControllerAPI.GetLiveData();

            return new CommandResponse("\"" + data.UnitText + "\"");
        }

        /// <summary>
        /// Needs exactly one parameter and non-null target info. The setpoint must lie in [Lrv,
        /// Urv], bounds included, and it is sent in the target's own UnitId. For example, with Lrv
        /// 0 and Urv 10, a setpoint of 10 is accepted and 10.5 gives E108. A wrong parameter count,
        /// a parse failure or an out-of-range value all give E108. A failed SetTarget gives E200.
        /// </summary>
        internal CommandResponse SetSetpoint(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                IXVOTRA.NngComm.BusinessModel.Controller.NngTargetInfo info = ControllerAPI.GetTargetInfo();
                double setpoint;
                if (double.TryParse(request.ParameterInfo.Params[0], out setpoint)
                    && info != null)
                {
                    if (setpoint >= info.Lrv && setpoint <= info.Urv)
                    {
                        var ret = ControllerAPI.SetTarget(setpoint, info.UnitId, false);
                        return ret.IsSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
                    }
                }
            }

            return new CommandResponse(CommandError.E108);
        }
        
        internal CommandResponse QuerySetpoint(CommandRequest request)
        {
            // Returns the live target value in its preformatted text form.
            var setpoint = ControllerAPI.GetLiveData();

            return new CommandResponse(setpoint.TargetValueText);
        }

        /// <summary>
        /// Setup info is read before the parameter is checked, so the current slew-rate pressure
        /// unit can be reused. The rate is written as a per-second value (RateUnit._1_s). A missing
        /// or unparsable rate, or a failed SetSlewRate, gives E200.
        /// </summary>
        private CommandResponse SetControlSlewRate(CommandRequest request)
        {
            bool ret = false;
            var setupInfo = ControllerAPI.GetControlSetupInfo();
            if (request.ParameterInfo.Params.Length != 0)
            {
                double rate;
                if (double.TryParse(request.ParameterInfo.Params[0], out rate))
                {
                    // The controller is switched to custom mode before the rate is written.
                    ControllerAPI.SetControllerMode(ControlWorkingPattern.Custom);
                    ret = ControllerAPI.SetSlewRate((byte)1, rate, setupInfo.ControlSlewRate.PressureUnitId, RateUnit._1_s.Id);
                }
                
            }

            return ret ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }

        private CommandResponse QueryControlSlewRate(CommandRequest request)
        {
            // The per-second slew rate is formatted with the ToString(5, 4, 7) extension overload,
            // and surrounding spaces are trimmed.
            var rate = ControllerAPI.GetControlSetupInfo();

            return new CommandResponse(rate.ControlSlewRate.SlewRateValuePerSecond.ToString(5, 4, 7).Trim());
        }

        /// <summary>
        /// The parsed value goes in as the second argument of SetStability, with the enable flag
        /// set to true. The current StabilityValue, unit id and time are passed back unchanged. A
        /// missing or unparsable value gives E200.
        /// </summary>
        private CommandResponse SetStableWin(CommandRequest request)
        {

            if (request.ParameterInfo.Params.Length != 0)
            {
                double stableWin;
                if (double.TryParse(request.ParameterInfo.Params[0], out stableWin))
                {
                    var currentSetupInfo = ControllerAPI.GetControlSetupInfo();
                    ControllerAPI.SetStability(true, stableWin, currentSetupInfo.Stability.StabilityValue, currentSetupInfo.Stability.StabilityUnitId, currentSetupInfo.Stability.StabilityTime);
                    return CommandResponse.Success;
                }
            }

            return new CommandResponse(ExecutionError.E200);
        }


        /// <summary>
        /// Replies with the stability value in percent followed by " %FS"; for example, 0.01
        /// becomes "0.01 %FS". Null setup info gives E200.
        /// </summary>
        private CommandResponse QueryStableWin(CommandRequest request)
        {
            var data = ControllerAPI.GetControlSetupInfo();

            if (data != null)
            {

                return new CommandResponse($"{data.Stability.StabilityValueInPercent } %FS");
            }
            return new CommandResponse(ExecutionError.E200);
        }

        /// <summary>
        /// Puts one leading space before the text; for example, "5.000" becomes " 5.000". Both
        /// limit queries use it.
        /// </summary>
        internal static string CPCFormat(string str)
        {
            return string.Format(" {0}", str);
        }

        private CommandResponse QueryControlLowerLimit(CommandRequest request)
        {
            var data = ControllerAPI.GetControlSetupInfo().TargetLimit;
            return new CommandResponse(CPCFormat(data.LrvText));
        }

        /// <summary>
        /// Reads the whole current TargetLimit, overwrites only Lrv, turns the limit on, and writes
        /// the object back, so the stored upper limit is kept. A missing or unparsable value gives
        /// E200.
        /// </summary>
        private CommandResponse SetControlLowerLimit(CommandRequest request)
        {
            bool ret = false;
            IXVOTRA.NngComm.BusinessModel.Controller.NngTargetLimit targetLimit = ControllerAPI.GetControlSetupInfo().TargetLimit;
            if (request.ParameterInfo.Params.Length != 0)
            {
                double lrv;
                if (double.TryParse(request.ParameterInfo.Params[0], out lrv))
                {
                    targetLimit.Lrv = lrv;
                    targetLimit.Enabled = true;
                    ret = ControllerAPI.SetTargetLimit(targetLimit);
                    return CommandResponse.Success;
                }
            }
            return new CommandResponse(ExecutionError.E200);
        }

        /// <summary>
        /// Mirrors SetControlLowerLimit: only Urv is replaced and the limit is turned on, so the
        /// stored lower limit is kept.
        /// </summary>
        private CommandResponse SetControlUpperLimit(CommandRequest request)
        {

            IXVOTRA.NngComm.BusinessModel.Controller.NngTargetLimit targetLimit = ControllerAPI.GetControlSetupInfo().TargetLimit;

            if (request.ParameterInfo.Params.Length != 0)
            {
                double urv;
                if (double.TryParse(request.ParameterInfo.Params[0], out urv))
                {
                    targetLimit.Enabled = true;
                    targetLimit.Urv = urv;
                    ControllerAPI.SetTargetLimit(targetLimit);
                    return CommandResponse.Success;
                }
            }
            return new CommandResponse(ExecutionError.E200);
        }

        private CommandResponse QueryControlUpperLimit(CommandRequest request)
        {
            var data = ControllerAPI.GetControlSetupInfo().TargetLimit;
            return new CommandResponse(CPCFormat(data.UrvText));
        }

        private CommandResponse QuerySystemDetect(CommandRequest request)
        {
            // Always answers "0". The matching DETECT setter is wired to ResponseOK.
            return new CommandResponse("0");
        }

        private CommandResponse QuerySelrenoStable(CommandRequest request)
        {
            // Turns the live stability flag into "1" or "0".
            var isStable = ControllerAPI.GetLiveData().IsStabled;
            
            if (isStable)
                return new CommandResponse("1");
            else
                return new CommandResponse("0");

        }
        /// <summary>
        /// "ON" or "1" selects Auto and "OFF" or "0" selects Manual; any other word gives E101.
        /// With no parameter, result stays false and the reply is E200 rather than E101.
        /// </summary>
        private CommandResponse SetAutoRange(CommandRequest request)
        {
            var param = request.ParameterInfo.Params;
            var result = false;
            if (param.Length != 0)
            {
                RangeSelectionMode value;
                if (param[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) || param[0].Equals("1"))
                    value = RangeSelectionMode.Auto;
                else if (param[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase) || param[0].Equals("0"))
                    value = RangeSelectionMode.Manual;
                else
                    return new CommandResponse(CommandError.E101);


                 result = ControllerAPI.SetRangeSelectionMode(value);
            }

            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }
        private CommandResponse QueryAutoRange(CommandRequest request)
        {
            // Answers "1" only for Auto range selection; every other mode gives "0".
            if (ControllerAPI.GetLiveData().RangeSelectionMode == RangeSelectionMode.Auto)
                return new CommandResponse("1");
            return new CommandResponse("0");
        }

        /// <summary>
        /// Auto-vent is not read from the controller. The query always answers "1", and the setter
        /// below accepts any value without changing anything.
        /// </summary>
        private CommandResponse QueryAutoVent(CommandRequest request)
        {

            return new CommandResponse("1");
        }

        private CommandResponse SetAutoVent(CommandRequest request)
        {
            return CommandResponse.Success;
        }

        private CommandResponse QueryControllerStatus(CommandRequest request)
        {
            // The reply is the ToString of the ControllerRunningStatus enum, so it is the member
            // name, such as "Control".
            return new CommandResponse(ControllerAPI.GetLiveData().ControlStatus.ToString());
        }
        /// <summary>
        /// "ON" or "1" enters control and reports SetControl().IsSuccess. "OFF" or "0" switches to
        /// measure mode. Any other word, or no parameter, leaves result false, so the reply is
        /// E200. SetAutoRange answers E101 in that case instead.
        /// </summary>
        private CommandResponse SetControllerOn(CommandRequest request)
        {
            var param = request.ParameterInfo.Params;
            var result = false;
           
            if (param.Length != 0)
            {
                if (param[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) || param[0].Equals("1"))
                    result = ControllerAPI.SetControl().IsSuccess;
                else if (param[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase) || param[0].Equals("0"))
                     result = ControllerAPI.SetMeasure();
            }

            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }

       

        private CommandResponse QueryControllerIsControl(CommandRequest request)
        {
            // Answers "1" only while the status is Control; measure, vent and any other status
            // give "0".
            var data = ControllerAPI.GetLiveData();
            if (data.ControlStatus == IXVOTRA.Common.Enum.ControllerRunningStatus.Control)
                return new CommandResponse("1");
            else
                return new CommandResponse("0");
        }

        /// <summary>
        /// Accepts Measure, Control or Vent, matched case-insensitively, and calls the matching
        /// controller API. Any other word, or no parameter, gives E200.
        /// </summary>
        private CommandResponse SetControllerState(CommandRequest request)
        {
            var param = request.ParameterInfo.Params;
            var result = false;
            var state = ControllerAPI.GetLiveData().ControlStatus;
            if (param.Length != 0)
            {
                if (param[0].Equals("Measure", StringComparison.CurrentCultureIgnoreCase))
                {
                    result = ControllerAPI.SetMeasure();
                }
                else if (param[0].Equals("Control", StringComparison.CurrentCultureIgnoreCase))
                {
                    result = ControllerAPI.SetControl().IsSuccess;
                }
                else if (param[0].Equals("Vent", StringComparison.CurrentCultureIgnoreCase))
                {
                    result = ControllerAPI.SetVent();
                }
               
            }

            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }

        /// <summary>
        /// The index must be in 0 to PRESSURE_UNITS.Length - 1. The entry's Item2 name is looked up
        /// with Units.GetUnitByName, and that unit's id is set as the current range unit. For
        /// example, with 20 entries, "19" is accepted and "20" gives E200.
        /// </summary>
        private CommandResponse SetSelrenoUnitViaIndex(CommandRequest request)
        {
            bool boolSucc = false;
            int iIndex;
            if (request.ParameterInfo.Params.Length != 0 && int.TryParse(request.ParameterInfo.Params[0],out iIndex)
                && iIndex < SelrenoUnitList.PRESSURE_UNITS.Length && iIndex >= 0)
            {
                string strSelrenoUnit = SelrenoUnitList.PRESSURE_UNITS[iIndex].Item2;
                PressureUnit unit  = Units.GetUnitByName(strSelrenoUnit) as PressureUnit;
                boolSucc = ModuleAPI.SetCurrentRangeUnit(unit.Id);
            }
            
            return boolSucc? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }

        /// <summary>
        /// Searches the list linearly for an entry whose Item2 matches the live unit name, ignoring
        /// case; the first match wins. Int32.MaxValue serves as the no-match marker, and no match
        /// gives E200.
        /// </summary>
        private CommandResponse QueryUnitIndex(CommandRequest request)
        {
            var  unitName = ControllerAPI.GetLiveData().UnitName;
           int iIndex = Int32.MaxValue;
            for (int i = 0; i < SelrenoUnitList.PRESSURE_UNITS.Length; i++)
            {
                if (unitName.Equals(SelrenoUnitList.PRESSURE_UNITS[i].Item2,StringComparison.CurrentCultureIgnoreCase))
                {
                    iIndex = i; break;
                }
            }

            if (iIndex == Int32.MaxValue) return new CommandResponse(ExecutionError.E200);

            return new CommandResponse(iIndex.ToString());

        }

        /// <summary>
        /// Uses the same index bounds as UNIT:INDEX. It returns the entry's Item2 name, or E101 for
        /// a missing, non-numeric or out-of-range index.
        /// </summary>
        private CommandResponse QueryUnitNameWithIndex(CommandRequest request)
        {
            int iIndex;
            if (request.ParameterInfo.Params.Length != 0 && int.TryParse(request.ParameterInfo.Params[0], out iIndex)
                && iIndex < SelrenoUnitList.PRESSURE_UNITS.Length && iIndex >= 0)
            {
                return new CommandResponse(SelrenoUnitList.PRESSURE_UNITS[iIndex].Item2);
            }
            else
            {
                return new CommandResponse(CommandError.E101);
            }
            
         }

        /// <summary>
        /// A numeric parameter inside the list bounds is treated as an index. Anything else,
        /// including an out-of-range number, is looked up literally as a unit name; for example,
        /// "99" with a shorter list is searched for as the name "99". A name that does not resolve
        /// to a PressureUnit gives E200.
        /// </summary>
        private CommandResponse SetSelrenoUnit(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 0)
            {
                string param = request.ParameterInfo.Params[0];
                string strSelrenoUnitName = String.Empty;
                int iIndex;
                if(int.TryParse(param, out iIndex) && iIndex < SelrenoUnitList.PRESSURE_UNITS.Length && iIndex >= 0)
                {
                    strSelrenoUnitName = SelrenoUnitList.PRESSURE_UNITS[iIndex].Item2;
                }
                else
                {
                    strSelrenoUnitName = param;
                }
                PressureUnit unit = Units.GetUnitByName(strSelrenoUnitName) as PressureUnit;

                if (unit != null)
                {
                    ModuleAPI.SetCurrentRangeUnit(unit.Id);
                    return CommandResponse.Success;
                }
            }

            return new CommandResponse(ExecutionError.E200);
        }

        /// <summary>
        /// Converts 1.0 of the indexed unit into bar and returns that number; for example, an entry
        /// whose unit is bar yields 1. An invalid index, or a name that Units cannot resolve, gives
        /// E101.
        /// </summary>
        private CommandResponse QueryUnitFactorBaseBar(CommandRequest request)
        {
            int iIndex;
            if (request.ParameterInfo.Params.Length != 0 && int.TryParse(request.ParameterInfo.Params[0], out iIndex)
                && iIndex < SelrenoUnitList.PRESSURE_UNITS.Length && iIndex >= 0)
            {
                string strSelrenoUnit = SelrenoUnitList.PRESSURE_UNITS[iIndex].Item2;
                // Find unit model by "Item2".
                Unit unit = Units.GetUnitByName(strSelrenoUnit);
                if (unit != null)
                {
                    return new CommandResponse(Units.Convert(1.0f, unit, PressureUnit.bar).ToString());
                }
               
            }
            return new CommandResponse(CommandError.E101);
        }

        /// <summary>
        /// The relay channel comes from the numeric suffix on the RELay header node. Only ON or OFF
        /// is accepted, case-insensitively, so "1" or "0" leave ret false and give E200. Channels
        /// 1, 2 and 3 select DO1, DO2 and DO3. The reply reflects SetExtendInterfaceDOIsOn.
        /// </summary>
        private CommandResponse SetDIOState(CommandRequest request)
        {
            bool ret = false;

            int relayCh = request.HeaderInfo["RELay"];
            if (request.ParameterInfo.Params.Length != 0 &&
                (request.ParameterInfo.Params[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) || request.ParameterInfo.Params[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase)))
            {
                bool isOn = (request.ParameterInfo.Params[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase) ? true : false);
                ExtendInterfaceType eit = IXVOTRA.Common.Enum.ExtendInterfaceType.DO1;
                if (relayCh == 1)
                    eit = IXVOTRA.Common.Enum.ExtendInterfaceType.DO1;
                else if (relayCh == 2)
                    eit = IXVOTRA.Common.Enum.ExtendInterfaceType.DO2;
                else if (relayCh == 3)
                    eit = IXVOTRA.Common.Enum.ExtendInterfaceType.DO3;
                ret = SystemAPI.SetExtendInterfaceDOIsOn(eit, isOn);
            }

            return ret ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }

        /// <summary>
        /// Reads the DO flag for the channel given by the RELay header suffix from live data and
        /// answers "1" for on or "0" for off.
        /// </summary>
        private CommandResponse QueryDIOState(CommandRequest request)
        {
            int relayCh = request.HeaderInfo["RELay"];
            var data = ControllerAPI.GetLiveData();
            bool IsOn = false;
            if (relayCh == 1)
                IsOn = data.ExtendInterfaceStatus.DO1;
            else if (relayCh == 2)
                IsOn = data.ExtendInterfaceStatus.DO2;
            else if (relayCh == 3)
                IsOn = data.ExtendInterfaceStatus.DO3;
            string state = IsOn ? "1" : "0";

            return new CommandResponse(state);
        }

        private CommandResponse QuerySCPIVersion(CommandRequest request)
        {
            // Returns a fixed SCPI version string.
            return new CommandResponse("1994.0");
        }

        private static CommandResponse SetLockState(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                bool isLock = false;
                var lockState = request.ParameterInfo.Params[0];
                if (lockState.Equals("1") || lockState.Equals("0"))
                {
                    isLock = lockState.Equals("1") ? true : false;
                }
                else if (lockState.Equals(ON, StringComparison.CurrentCultureIgnoreCase) || lockState.Equals(OFF, StringComparison.CurrentCultureIgnoreCase))
                {
                    isLock = lockState.Equals(ON, StringComparison.CurrentCultureIgnoreCase) ? true : false;
                }
                return SystemAPI.SetLockScreenState(isLock, true) ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
            }
            else
                return new CommandResponse(CommandError.E101);
        }

        private static CommandResponse QueryErrorMessage(CommandRequest req)
        {
            // PopErrorStack takes the next entry off the entity's error stack, so repeated queries
            // step through the pending errors one at a time.
            var error = s_SCPIEntity?.ErrorMgr.PopErrorStack();
            return new CommandResponse(error);
        }

        private CommandResponse QueryMedium(CommandRequest request)
        {
            // Maps the medium code to a name: 0 is Gas, 1 is Water and 2 is Oil. Any other code
            // gives E200.
            var medium = SystemAPI.GetPressureMedium();
            if (medium == 0) return new CommandResponse("Gas");
            else if (medium == 1) return new CommandResponse("Water");
            else if (medium == 2) return new CommandResponse("Oil");
            else return new CommandResponse(ExecutionError.E200);

        }

        private CommandResponse QueryUnitsFactor(CommandRequest request)
        {
            // Always answers the text of 1.0f, that is "1", whatever unit is selected.
            return new CommandResponse(1.0f.ToString());
        }

        private CommandResponse QueryUnitName(CommandRequest request)
        {
            // Returns the live unit name, the same field that QueryUnitIndex searches against.
            var data = ControllerAPI.GetLiveData();
            return new CommandResponse(data.UnitName);
        }

        private CommandResponse QueryRangeLower(CommandRequest request)
        {
            var data = ControllerAPI.GetLiveData();

            // Range bounds use the default ToString of the live LRV and URV values, unlike the
            // limit queries, which send preformatted text with a leading space.
            return new CommandResponse(data.LRV.ToString());
        }

        private CommandResponse QueryRangeUpper(CommandRequest request)
        {
            var data = ControllerAPI.GetLiveData();
            return new CommandResponse(data.URV.ToString());
        }

        private CommandResponse QueryIsABS(CommandRequest request)
        {
            // Answers "1" for an Absolute pressure type and "0" for any other type.
            var result = ControllerAPI.GetLiveData().PType == Obdalio.Core.PressureType.Absolute ? "1" : "0";
            return new CommandResponse(result);
        }

        /// <summary>
        /// Starts from the current pressure type. Only "abs" and "gauge" change it,
        /// case-insensitively. Any other word keeps the current type, and SetPressureType is still
        /// called with it, so the reply follows that call's result. No parameter gives E200.
        /// </summary>
        private CommandResponse SetModuleType(CommandRequest request)
        {
            bool success = false;
            if (request.ParameterInfo.Params.Length != 0)
            {
                var controllerPM = ControllerAPI.GetLiveData();
                var pressureType = controllerPM.PType;
                if (request.ParameterInfo.Params[0].Equals("abs", StringComparison.CurrentCultureIgnoreCase))
                    pressureType = Obdalio.Core.PressureType.Absolute;
                else if (request.ParameterInfo.Params[0].Equals("GAUGE", StringComparison.CurrentCultureIgnoreCase))
                    pressureType = Obdalio.Core.PressureType.Gauge;

                success = ControllerAPI.SetPressureType(pressureType);
            }
           
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }

        private CommandResponse QueryModuleType(CommandRequest request)
        {
            // Answers "GAUGE" or "ABSOLUTE", and the literal "Unkown" for any other type.
            var type = ControllerAPI.GetLiveData().PType;
            var type2 = "Unkown";
            if (type == Obdalio.Core.PressureType.Gauge) type2 = "GAUGE";
            else if (type == Obdalio.Core.PressureType.Absolute) type2 = "ABSOLUTE";
            return new CommandResponse(type2);
        }


        private CommandResponse QuerySensorName(CommandRequest request)
        {
            // The sensor name is the SN of the module at index 1. If that module is not found, the
            // reply is E200.
            var data = IXVOTRA.NngClient.API.Module.ModuleAPI.GetModuleInfoByIndex(1);
            if (data != null)
                return new CommandResponse(data.SN);
            return new CommandResponse(ExecutionError.E200);
        }

        /// <summary>
        /// INITiate is accepted with Success and starts nothing. The zeroing loop is started only
        /// by the ZERO and RUN patterns.
        /// </summary>
        private CommandResponse SetPressureZero(CommandRequest request)
        {

            return CommandResponse.Success;
        }

        private CommandResponse SetCalibrationDate(CommandRequest request)
        {
            NngSystemDate dt = new NngSystemDate();
            bool result = false;
            if (request.ParameterInfo.Params.Length >= 3)
            {

                dt.Year = Int32.Parse(request.ParameterInfo.Params[0]);
                dt.Month = Int32.Parse(request.ParameterInfo.Params[1]);
                dt.Day = Int32.Parse(request.ParameterInfo.Params[2]);
                var dtStr = $"{dt.Year}-{dt.Month}-{dt.Day}";
                result = IXVOTRA.NngClient.API.Module.ModuleAPI.CalSubmitWithDate((int)IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().ControllerPMType, Obdalio.Core.CalibrationRole.User, dtStr, false);
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }

        private CommandResponse QueryCalibrationDate(CommandRequest request)
        {
            // Reads the user-role calibration point list for the module number taken from the live
            // ControllerPMType cast to int. It replies with CalDate, which is null when the list
            // is null.
            var data = IXVOTRA.NngClient.API.Module.ModuleAPI.ReadCalPointList((int)IXVOTRA.NngClient.API.ControllerAPI.GetLiveData().ControllerPMType, Obdalio.Core.CalibrationRole.User, false);
            return new CommandResponse(data?.CalDate);
        }

        private CommandResponse QueryCalibrationMode(CommandRequest request)
        {
            // Always answers the literal "Unkown".
            return new CommandResponse("Unkown");
        }

        /// <summary>
        /// Shared handler for patterns that are recognised but not served; every one of them
        /// answers CHK13.
        /// </summary>
        private CommandResponse NotAllowed(CommandRequest request)
        {
            return new CommandResponse(CommandError.CHK13);
        }

        /// <summary>
        /// Shared reply for patterns that only need an acknowledgement; the reply text is "OK".
        /// </summary>
        private CommandResponse ResponseOK(CommandRequest request)
        {
            return new CommandResponse("OK");
        }


        /// <summary>
        /// MEASure[:PRESsure[1-2]]?
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private CommandResponse QueryPressure(CommandRequest request)
        {
            // A "+" is added only for values above zero; zero and negative values get no prefix,
            // and negatives keep the minus sign from formatting. "E7" gives seven decimals and at
            // least a three-digit exponent; for example, 1.5 becomes "+1.5000000E+000".
            string symbol = "+";
            if (ControllerAPI.GetLiveData().Value <= 0.0)
            {
                symbol = "";
            }

            return new CommandResponse($"{symbol}{ControllerAPI.GetLiveData().Value.ToString("E7")}");
        }

        /// <summary>
        /// Answers "1" while a zeroing loop holds the cancellation source and "0" once the loop has
        /// cleared it or none was started.
        /// </summary>
        private static CommandResponse GetPressureZero(CommandRequest request)
        {
            if (_CancelTokenSource == null)
                return new CommandResponse("0");
            else
                return new CommandResponse("1");
        }

        /// <summary>
        /// Needs exactly three parameters: year, month and day. Each is parsed with Int32.Parse,
        /// which throws FormatException on non-numeric text instead of returning false. A wrong
        /// count, or a false result from SetSystemDate, gives E200.
        /// </summary>
        private static CommandResponse SetDate(CommandRequest request)
        {
            var date = new NngSystemDate();
            var result = false;
            if (request.ParameterInfo.Params.Length == 3)
            {
                date.Year = Int32.Parse(request.ParameterInfo.Params[0]);
                date.Month = Int32.Parse(request.ParameterInfo.Params[1]);
                date.Day = Int32.Parse(request.ParameterInfo.Params[2]);
                result = IXVOTRA.NngClient.API.PersonalizationAPI.SetSystemDate(date);
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }
        private static CommandResponse GetDate(CommandRequest request)
        {
            // Builds "year,month,day" from the current system date with no zero padding; for
            // example, month 3 is sent as 3.
            var date = IXVOTRA.NngClient.API.SystemAPI.GetDateTime();
            return new CommandResponse($"{date.DateTimeNow.Year},{date.DateTimeNow.Month},{date.DateTimeNow.Day}");
        }
        /// <summary>
        /// Formats the current time with the configured TimeFormat in en-US culture and splits the
        /// result on ':'. At least three parts are needed; for example, "14:05:09" becomes
        /// "14,05,09". A format without seconds gives two parts, so the reply is E200, as it is
        /// when either lookup returns null.
        /// </summary>
        private static CommandResponse GetSystemTime(CommandRequest request)
        {
            var date = IXVOTRA.NngClient.API.SystemAPI.GetDateTime();
            var time =  IXVOTRA.NngClient.API.PersonalizationAPI.GetDateTimeFormat();
            if (time != null && date!=null)
            {
                var retStr = date.DateTimeNow.ToString(time.TimeFormat, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
                var returnvalues = retStr.Split(':');
                if (returnvalues.Length >= 3)
                {
                    return new CommandResponse($"{returnvalues[0]},{returnvalues[1]},{returnvalues[2]}");
                }
            }

            return new CommandResponse(ExecutionError.E200);
        }

        /// <summary>
        /// Needs exactly three parameters: hour, minute and second, parsed with Int32.Parse just as
        /// in SetDate. A wrong count, or a false result from SetSystemTime, gives E200.
        /// </summary>
        private static CommandResponse SetSystemTime(CommandRequest request)
        {
            var time = new NngSystemTime();
            var result = false;
            if (request.ParameterInfo.Params.Length == 3)
            {
                time.Hour = Int32.Parse(request.ParameterInfo.Params[0]);
                time.Minute = Int32.Parse(request.ParameterInfo.Params[1]);
                time.Second = Int32.Parse(request.ParameterInfo.Params[2]);
                result = IXVOTRA.NngClient.API.PersonalizationAPI.SetSystemTime(time);
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.E200);
        }
    }
}
