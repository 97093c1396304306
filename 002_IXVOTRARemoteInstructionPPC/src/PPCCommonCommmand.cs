/*
 * Builds the command table for a remote-control interpreter that emulates a pressure controller
 * and answers each parsed request. Initialize stores the Processor in a static field, clears its
 * command list, and registers header patterns that map to static handlers. Each handler reads the
 * request's numeric suffix and string parameters, then reads or changes controller, system,
 * communication or personalization state through the client API classes. Handlers report Success,
 * a reply string, or an ExecutionError or CommandError response. Initialize must run first,
 * because QueryErrorMessage reads the stored Processor and every other handler runs only once it
 * has been registered.
 */
using System;
using System.IO.Ports;
using System.Linq;
using Obdalio.Core;
using IXVOTRA.Common.Enum;
using PPC.Protocol;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.NngComm.BusinessModel.ExtensionInterface;
using IXVOTRA.NngComm.BusinessModel.Device;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.Remote.Instruction;

namespace IXVOTRA.Remote.Instruction.PPC
{
    public partial class PPCCommonCommmand
    {
        /// <summary>
        /// Processor captured by Initialize and shared by all handlers. It stays null until
        /// Initialize runs, and the error query is the only handler here that reads it.
        /// </summary>
        private static Processor s_SCPIEntity = null;

        public PPCCommonCommmand() { }

        /// <summary>
        /// Entry point that wires this class into a Processor. Calling it again replaces the stored
        /// Processor and rebuilds the command list from scratch.
        /// </summary>
        public static void Initialize( Processor _Entity )
        {
            s_SCPIEntity = _Entity;
            
            // Clearing first means a repeated call cannot leave stale or doubled registrations
            // from an earlier setup.
            _Entity.Commands.Clear();
            _Entity.Commands.AddCommand( new PPCCommand( "*IDN?", QueryIdentification ),
                            new PPCCommand( "*RST", Reset ),
                            new PPCCommand("*CLS", ClearStatus),
                            new PPCCommand( "ERR?", QueryErrorMessage )
                             );

            // Appends the pressure command set to the common commands above, so both sets share
            // one table.
            Initialize_Pressure(_Entity);
        }

        /// <summary>
        /// Answers the error query by popping one entry from the shared Processor's error manager.
        /// Each call therefore consumes the entry it returns.
        /// </summary>
        static CommandResponse QueryErrorMessage( CommandRequest request )
        {
            // The null-conditional gives a null reply value instead of throwing when Initialize
            // has not stored a Processor.
            string value = s_SCPIEntity?.ErrorMgr.PopErrorStack();
            return new CommandResponse( value );
        }

        /// <summary>
        /// Returns a fixed identification string and ignores the request.
        /// </summary>
        static CommandResponse QueryIdentification( CommandRequest request )
        {
            return new CommandResponse( "DPI, PPC4, 00000, V0.0.0.0" ); ;
        }

        #region Pressure                    

        /// <summary>
        /// Registers the pressure command headers. Angle-bracket tokens name positional parameters,
        /// and bracketed digit ranges such as [1-2] mark a numeric suffix that handlers read from
        /// HeaderInfo. Headers without real behaviour map to AlwaysSuccess, which acknowledges them
        /// without changing anything.
        /// </summary>
        public static void Initialize_Pressure( Processor _Entity )
        {
            _Entity.Commands.AddCommand( new PPCCommand( "ABORT", SetStopControl ),
                  new PPCCommand( "ARANGE <range>,<unit>,<type>", SetRange ),
                   new PPCCommand( "ARANGE?", QueryRange ),
                  new PPCCommand( "ATM?", QueryATM ),
                  new PPCCommand( "AUTOPURGE?", QueryAutoPurge ),
                  new PPCCommand( "AUTOPURGE <state>", SetAutoPurge ),
                  new PPCCommand( "AUTOVAC?", AlwaysSuccess ),
                  new PPCCommand( "AUTOVAC <state>", AlwaysSuccess ),
                  new PPCCommand( "AUTOZERO?", QueryAutoZero ),
                  new PPCCommand( "AUTOZERO <state>", SetAutoZero ),
                  new PPCCommand( "CALAMB <adder>,<mult>,<CalDate>", AlwaysSuccess ),
                  new PPCCommand( "COM[1-2]?", QuerySystemRS232 ),
                  new PPCCommand( "COM[1-2] <baud>,<parity>,<data>,<stop>", SetSystemRS232 ),
                  new PPCCommand( "DATE?", QueryDate ),
                  new PPCCommand( "DATE <date>", SetDate ),
                  new PPCCommand( "DF <state>", SetPressureFastDowm ),
                  new PPCCommand( "DISPUNCn", AlwaysSuccess ),
                  new PPCCommand( "DISPUNCn <state>", AlwaysSuccess ),
                  new PPCCommand( "DP <value>", DecreasePressureSlowly ),
                  new PPCCommand( "DRV[1-2]?", QueryDrivePort ),
                  new PPCCommand( "DRV[1-2] <state>", SetDrivePort ),
                  new PPCCommand( "DS", QueryAutoPurge ),
                  new PPCCommand( "DS <state>", QueryAutoPurge ),
                  new PPCCommand( "GPIB?", QueryAutoPurge ),
                  new PPCCommand( "GPIB <addr>", AlwaysSuccess ),
                  new PPCCommand( "HEAD?", QueryAutoPurge ),
                  new PPCCommand( "HEAD <h>,<u>,<f>", AlwaysSuccess ),
                  new PPCCommand( "HS", QueryAutoPurge ),
                  new PPCCommand( "HS <state>", QueryAutoPurge ),
                  new PPCCommand( "HS%", QueryAutoPurge ),
                  new PPCCommand( "HS% <state>", QueryAutoPurge ),
                  new PPCCommand( "ID", QueryAutoPurge ),
                  new PPCCommand( "ID <state>", QueryAutoPurge ),
                  new PPCCommand( "IF", QueryAutoPurge ),
                  new PPCCommand( "IF <state>", QueryAutoPurge ),
                  new PPCCommand( "IP", QueryAutoPurge ),
                  new PPCCommand( "IP <state>", QueryAutoPurge ),
                  new PPCCommand( "IS", QueryAutoPurge ),
                  new PPCCommand( "IS <state>", QueryAutoPurge ),
                  new PPCCommand( "L2", QueryAutoPurge ),
                  new PPCCommand( "L3", QueryAutoPurge ),
                  new PPCCommand( "LL", QueryAutoPurge ),
                  new PPCCommand( "LL <state>", QueryAutoPurge ),
                  new PPCCommand( "LOCAL", QueryAutoPurge ),
                  new PPCCommand( "REMOTE", QueryAutoPurge ),
                  new PPCCommand( "MEM <state>", QueryAutoPurge ),
                  new PPCCommand( "MEM?", QueryAutoPurge ),
                  new PPCCommand( "MODE <state>", QueryAutoPurge ),
                  new PPCCommand( "MODE?", QueryAutoPurge ),
                  new PPCCommand( "MMODE <state>", QueryAutoPurge ),
                  new PPCCommand( "MMODE?", QueryAutoPurge ),
                  new PPCCommand( "MMODE <state>", QueryAutoPurge ),
                  new PPCCommand( "MMODE?", QueryAutoPurge ),
                  new PPCCommand( "NVENT <state>", AlwaysSuccess ),
                  new PPCCommand( "NVENT?", AlwaysSuccess ),
                  new PPCCommand( "PASSTHRU <state>", AlwaysSuccess ),
                  new PPCCommand( "PASSTHRU?", AlwaysSuccess ),
                  new PPCCommand( "PCAL:IH <adder>,<mult>,<CalDate>", AlwaysSuccess ),
                  new PPCCommand( "PCAL:IH?", AlwaysSuccess ),
                  new PPCCommand( "PCAL:IL <adder>,<mult>,<CalDate>", AlwaysSuccess ),
                  new PPCCommand( "PCAL:IL?", AlwaysSuccess ),
                  new PPCCommand( "PCALUNC:IH <Reading>,<Span>,<Scale>,<Head>,<StabAZon>,<StabAZoff>", AlwaysSuccess ),
                  new PPCCommand( "PCALUNC:IH?", AlwaysSuccess ),
                  new PPCCommand( "PCALUNC:IL <Reading>,<Span>,<Scale>,<Head>,<StabAZon>,<StabAZoff>", AlwaysSuccess ),
                  new PPCCommand( "PCALUNC:IL?", AlwaysSuccess ),
                  new PPCCommand( "PR?", AlwaysSuccess ),
                  new PPCCommand( "PRR?", AlwaysSuccess ),
                  new PPCCommand( "PS <target>", AlwaysSuccess ),
                  new PPCCommand( "PSF <target>", AlwaysSuccess ),
                  new PPCCommand( "PSS <target>", AlwaysSuccess ),
                  new PPCCommand( "QPRR?", AlwaysSuccess ),
                  new PPCCommand( "RANGE?", AlwaysSuccess ),
                  new PPCCommand( "RANGE <para>", AlwaysSuccess ),
                  new PPCCommand( "RATE?", AlwaysSuccess ),
                  new PPCCommand( "RATE <para>", AlwaysSuccess ),
                  new PPCCommand( "READYCK?", AlwaysSuccess ),
                  new PPCCommand( "READYCK <para>", AlwaysSuccess ),
                  new PPCCommand( "RES?", AlwaysSuccess ),
                  new PPCCommand( "RES <para>", AlwaysSuccess ),
                  new PPCCommand( "RESET", AlwaysSuccess ),
                  new PPCCommand( "RETURN", AlwaysSuccess ),
                  new PPCCommand( "RPT[1:4]?", AlwaysSuccess ),
                  new PPCCommand( "SCRSAV?", AlwaysSuccess ),
                  new PPCCommand( "SCRSAV <para>", AlwaysSuccess ),
                  new PPCCommand( "SN?", AlwaysSuccess ),
                  new PPCCommand( "SR?", AlwaysSuccess ),
                  new PPCCommand( "SS%?", AlwaysSuccess ),
                  new PPCCommand( "SS% <para>", AlwaysSuccess ),
                  new PPCCommand( "SS?", AlwaysSuccess ),
                  new PPCCommand( "SS <para>", AlwaysSuccess ),
                  new PPCCommand( "STAT?", AlwaysSuccess ),
                  new PPCCommand( "TIME?", AlwaysSuccess ),
                  new PPCCommand( "TIME <para>", AlwaysSuccess ),
                  new PPCCommand( "TIMEFMT?" ,AlwaysSuccess ),
                  new PPCCommand("TIMEFMT <para>" ,AlwaysSuccess ),
                  new PPCCommand( "TP?", AlwaysSuccess ),
                  new PPCCommand( "UCOEF?", AlwaysSuccess ),
                  new PPCCommand( "UDU[1-5]?", AlwaysSuccess ),
                  new PPCCommand( "UDU[1-5] <label>,<ucoef>", AlwaysSuccess ),
                  new PPCCommand( "UL?", AlwaysSuccess ),
                  new PPCCommand( "UL <para>", AlwaysSuccess ),
                  new PPCCommand( "UNIT?", AlwaysSuccess ),
                  new PPCCommand( "UNIT <para>", AlwaysSuccess ),
                  new PPCCommand( "VAC?", AlwaysSuccess ),
                  new PPCCommand( "VAC <para>", AlwaysSuccess ),
                  new PPCCommand( "VENT <para>", AlwaysSuccess ),
                  new PPCCommand( "VER?", AlwaysSuccess ),
                  new PPCCommand( "ZOFFSET[1-2]", AlwaysSuccess ),
                  new PPCCommand( "ZOFFSET[1-2] <para>,<para>", AlwaysSuccess ),
                  new PPCCommand( "ZOFFSET:IH <para>", AlwaysSuccess ),
                  new PPCCommand( "ZOFFSET:IL <para>", AlwaysSuccess ),
                  new PPCCommand( "ZOFFSET:IH?", AlwaysSuccess ),
                  new PPCCommand( "ZOFFSET:IL?", AlwaysSuccess )
                );
        }

        /// <summary>
        /// Reports the state of drive port 1 or 2 as "0" or "1". It reads one bit of the live
        /// extend-interface status byte.
        /// </summary>
        static CommandResponse QueryDrivePort( CommandRequest request )
        {
            // Turns the suffix into a bit position counted from the least significant bit. Suffix
            // 1 gives bit 6 and suffix 2 gives bit 5.
            int num = 7 - Convert.ToByte( request.HeaderInfo.NumericSuffix );

            NngLiveData liveData = ControllerAPI.GetNngLiveData();
            byte extendInterfaceStatus = liveData.ExtendInterfaceStatus;

            // Shifts the chosen bit down and masks it. For a status of 0x40 with suffix 1: 0x40 >>
            // 6 = 1, and 1 & 1 = 1, so the reply is "1". With suffix 2: 0x40 >> 5 = 2, and 2 & 1 =
            // 0, so the reply is "0".
            return new CommandResponse( ( ( 1 & ( extendInterfaceStatus >> num ) ) ).ToString() );
        }

        /// <summary>
        /// Switches drive port 1 or 2 on or off. It succeeds only when the parameter parses to 0 or
        /// 1 and the system API accepts the change.
        /// </summary>
        static CommandResponse SetDrivePort( CommandRequest request )
        {
            bool bIsOK = false;
            byte index = Convert.ToByte( request.HeaderInfo.NumericSuffix );
            // Suffix 1 selects DRV1 and any other suffix value selects DRV2.
            ExtendInterfaceType type = ( index == 1 ) ? ExtendInterfaceType.DRV1 : ExtendInterfaceType.DRV2;
            int bIsOn;
            // A missing parameter, a non-integer, or a value outside 0..1 skips the call, so bIsOK
            // stays false and the reply is an execution error.
            if ( request.ParameterInfo.Params.Length != 0 &&  int.TryParse( request.ParameterInfo.Params[0], out bIsOn ) &&
                bIsOn >= 0 && bIsOn <= 1 ) // 0 or 1
            {
                bool bOn = ( bIsOn == 1 ) ? true : false;
                bIsOK = SystemAPI.SetExtendInterfaceDOIsOn( type, bOn );
            }
            return bIsOK ? CommandResponse.Success : new CommandResponse( ExecutionError.Execution_error );
        }

        /// <summary>
        /// Lowers the pressure by a given amount at the controller's lower slew rate. It sets the
        /// slew rate, switches the controller to active mode, then sets a new target relative to
        /// the current reading.
        /// </summary>
        static CommandResponse DecreasePressureSlowly( CommandRequest request )
        {
            bool bIsOK = false;

            LiveData liveData = ControllerAPI.GetLiveData();
            // Example: with URV 100 and LRV 0 the ceiling is (100 - 0) * 0.2 = 20, so a step of 20
            // is accepted and a step of 25 is rejected.
            double dMaxSlewRate = ( liveData.URV - liveData.LRV ) * 0.2;  // 规范允许最大a rate of 20% ( URV - LRV ) per second
            
            string[] sParams = request.ParameterInfo.Params;
            float decrValue;
            // The step must parse as a float, be strictly positive, and not exceed the ceiling. A
            // zero or negative step fails with an execution error.
            if ( sParams.Length != 0 && float.TryParse( sParams[0], out decrValue ) &&
                decrValue > 0 && decrValue <= dMaxSlewRate )
            {
                IXVOTRA.NngComm.BusinessModel.Controller.NngControlSetupInfo setupInfo = ControllerAPI.GetControlSetupInfo();
                // These two assignments change only the local setupInfo copy. The controller is
                // updated by the explicit API calls that follow.
                setupInfo.ControlSlewRate.SlewRateValuePerSecond = setupInfo.ControlSlewRate.ControlPressureRateLowerPerSecond;
                setupInfo.ControllerMode = ControlWorkingPattern.Active;

                // The target is relative to the reading in the same snapshot. For example, a
                // reading of 50 with a step of 5 gives a target of 45.
                double newTarget = liveData.Value - decrValue;

                // The lower rate and the active mode are applied before the target is set, so the
                // new setpoint is issued under them. Only the SetTarget result decides the reply,
                // and the results of these two calls are not checked.
                ControllerAPI.SetSlewRate( (byte)SlewRateType.Lower, setupInfo.ControlSlewRate.ControlPressureRateLowerPerSecond, 
                                           setupInfo.PressureUnitId, setupInfo.ControlSlewRate.RateUnitId );
                ControllerAPI.SetControllerMode( ControlWorkingPattern.Active );
                bIsOK = ControllerAPI.SetTarget( newTarget, liveData.UnitID, false ).IsSuccess;
            }
            
            return bIsOK ? CommandResponse.Success : new CommandResponse( ExecutionError.Execution_error );
        }

        /// <summary>
        /// Handles the DF command. "0" puts the controller into measure mode and "1" sets a zero
        /// target in the live unit.
        /// </summary>
        static CommandResponse SetPressureFastDowm( CommandRequest request )
        {
            bool bIsOK = false;
            string[] sParams = request.ParameterInfo.Params;
            LiveData liveData = ControllerAPI.GetLiveData();
            // The parameter must be exactly "0" or "1", matched case-sensitively, and a live-data
            // snapshot must exist. Otherwise the reply is an execution error.
            if ( sParams.Length != 0 && (  sParams[0].Equals( "0" ) || sParams[0].Equals( "1" ) ) && liveData != null )
            {
                if ( sParams[0].Equals( "0" ) )
                {
                    // Measure mode is the same call ABORT uses through SetStopControl.
                    bIsOK = ControllerAPI.SetMeasure();
                }
                else if ( sParams[0].Equals( "1" ) )
                {
                    // The target is 0 in the unit currently shown by live data, not in a fixed
                    // unit.
                    bIsOK = ControllerAPI.SetTarget( 0, liveData.UnitID, false ).IsSuccess;
                }                
            }

            return bIsOK ? CommandResponse.Success : new CommandResponse( ExecutionError.Execution_error );
        }

        /// <summary>
        /// Replies with the system date as one digit string: the year, then the month and day
        /// zero-padded to two digits. A four-digit year yields an eight-character YYYYMMDD value.
        /// </summary>
        static CommandResponse QueryDate( CommandRequest request )
        {
            var result = SystemAPI.GetDateTime();
            return new CommandResponse( $"{result.DateTimeNow.Year}{result.DateTimeNow.Month.ToString( "d2" )}{result.DateTimeNow.Day.ToString( "d2" )}" );
        }

        /// <summary>
        /// Sets the system date from a YYYYMMDD parameter through the personalization API.
        /// </summary>
        static CommandResponse SetDate( CommandRequest request )
        {
            NngSystemDate date = new NngSystemDate();
            bool bIsOK = false;
            // At least eight characters are required so that the fixed slices below stay in range.
            // Characters after the eighth are ignored.
            if ( request.ParameterInfo.Params.Length != 0 && request.ParameterInfo.Params[0].Length > 7 )
            {
                // Characters 0-3 are the year, 4-5 the month and 6-7 the day. The values are not
                // range-checked here, and the API call's result decides success.
                date.Year = int.Parse( request.ParameterInfo.Params[0].Substring( 0, 4 ) );
                date.Month = int.Parse( request.ParameterInfo.Params[0].Substring( 4, 2 ) );
                date.Day = int.Parse( request.ParameterInfo.Params[0].Substring(6, 2) );
                bIsOK = PersonalizationAPI.SetSystemDate( date );
            }
            
            return bIsOK ? CommandResponse.Success : new CommandResponse( ExecutionError.Execution_error );
        }


        /// <summary>
        /// Configures serial port settings from "baud,parity,data,stop". Only suffix 1 is acted on;
        /// any other port number is acknowledged with Success and changes nothing.
        /// </summary>
        static CommandResponse SetSystemRS232( CommandRequest request )
        {
            int port = request.HeaderInfo[ "COM" ];
            if ( port != 1 )
                return CommandResponse.Success;

            // Allowed values: any baud rate outside this list, data bits other than 7 or 8, or
            // stop bits other than 1 or 2 give a parameter error.
            int[] baudRateOptions = {
                9600, 19200, 38400, 57600, 115200
            };
            int[] dataBits = {
                7, 8
            };
            int[] stopBits = {
                1, 2
            };

            int baudRate, dataBit, stopBit;
            // Fewer than four parameters, or a non-integer baud, data or stop value, gives a
            // parameter error. The parity parameter at index 1 is checked separately below.
            if ( request.ParameterInfo.Params.Length >= 4 && int.TryParse( request.ParameterInfo.Params[ 0 ], out baudRate )
                && int.TryParse( request.ParameterInfo.Params[ 2 ], out dataBit )
                && int.TryParse( request.ParameterInfo.Params[ 3 ], out stopBit ) )
            {
                if ( baudRateOptions.Contains( baudRate ) && dataBits.Contains( dataBit ) && stopBits.Contains( stopBit ) )
                {
                    NngRS232 rs232 = new NngRS232();
                    rs232.BaudRate = baudRate;
                    rs232.DataBits = dataBit;
                    // The numeric stop value is cast directly to System.IO.Ports.StopBits, where 1
                    // is One and 2 is Two.
                    rs232.COMStopBits = (StopBits)stopBit;

                    // Parity is one letter, matched case-insensitively: o for Odd, e for Even, n
                    // for None. Any other letter returns Invalid_parameter even when the numeric
                    // values are valid.
                    if ( request.ParameterInfo.Params[ 1 ].Equals( "o", StringComparison.CurrentCultureIgnoreCase ) )
                        rs232.COMParity = Parity.Odd;
                    else if ( request.ParameterInfo.Params[ 1 ].Equals( "e", StringComparison.CurrentCultureIgnoreCase ) )
                        rs232.COMParity = Parity.Even;
                    else if ( request.ParameterInfo.Params[ 1 ].Equals( "n", StringComparison.CurrentCultureIgnoreCase ) )
                        rs232.COMParity = Parity.None;
                    else
                        return new CommandResponse( CommandError.Invalid_parameter );

                    // For example, "9600,n,8,1" reaches this call with baud 9600, Parity.None, 8
                    // data bits and StopBits.One. The API result picks Success or an execution
                    // error.
                    var ret = CommunicationAPI.SetRS232( rs232 );
                    return ret ? CommandResponse.Success : new CommandResponse( ExecutionError.Execution_error );
                }
                else
                    return new CommandResponse( ExecutionError.Parameter_error );
            }
            else
                return new CommandResponse( ExecutionError.Parameter_error );
        }

        /// <summary>
        /// Reports serial settings as "baud,parity,data,stop" for suffix 1. Other ports get a bare
        /// Success with no value.
        /// </summary>
        static CommandResponse QuerySystemRS232( CommandRequest request )
        {
            int port = request.HeaderInfo[ "COM" ];
            if ( port != 1 )
                return CommandResponse.Success;

            NngRS232 rs232 = CommunicationAPI.GetRS232();
            string responseStr = string.Empty;
            if ( rs232 != null )
            {
                // Takes the first letter of the Parity enum name, so Odd, Even and None give O, E
                // and N. This mirrors the letters SetSystemRS232 accepts.
                string parit = rs232.COMParity.ToString().Substring( 0, 1).ToUpper( );
                // Stop bits print as the enum's integer, so the reply looks like "9600,N,8,1". A
                // null settings object gives an execution error instead.
                responseStr = string.Format( "{0},{1},{2},{3}", rs232.BaudRate, parit, rs232.DataBits, (int)rs232.COMStopBits );
                return new CommandResponse( responseStr );
            }
            else
                return new CommandResponse( ExecutionError.Execution_error );
        }

        /// <summary>
        /// Turns auto-zero on for "1" or off for "0". Any other value, or no parameter, gives an
        /// execution error without calling the controller.
        /// </summary>
        static CommandResponse SetAutoZero( CommandRequest request )
        {
            bool bIsOK = false;
            string[] sParams = request.ParameterInfo.Params;
            if ( sParams.Length != 0 && ( sParams[ 0 ].Equals( "0" ) || sParams[ 0 ].Equals( "1" ) ) )
            {
                bool bIsOn = false;
                NngExtendInterfaceCPSOption cps = new NngExtendInterfaceCPSOption();
                cps.Type = ExtendInterfaceType.None;

                if ( sParams[ 0 ].Equals( "1" ) )
                {
                    bIsOn = true;
                }
                else if ( sParams[ 0 ].Equals( "0" ) )
                {
                    bIsOn = false;
                }
                // The controller API result alone decides the reply.
                bIsOK = ControllerAPI.SetAutoZero( bIsOn );
            }

            return bIsOK ? CommandResponse.Success : new CommandResponse( ExecutionError.Execution_error );
        }

        /// <summary>
        /// Replies "1" when live data reports auto-zero enabled and "0" otherwise.
        /// </summary>
        static CommandResponse QueryAutoZero( CommandRequest request )
        {
            // The result is used without a null check, unlike the DF handler.
            var liveData = ControllerAPI.GetLiveData();
            string enable = liveData.AutoZeroEnable ? "1" : "0";
            return new CommandResponse( enable );
        }

        /// <summary>
        /// Acknowledges a request without reading it or changing state. It is registered for
        /// headers that have no behaviour of their own.
        /// </summary>
        static CommandResponse AlwaysSuccess( CommandRequest request )
        {
            return CommandResponse.Success;
        }

        /// <summary>
        /// Switches auto-purge by setting the output mode of the extend interface's CPS option. The
        /// option is sent with type None.
        /// </summary>
        static CommandResponse SetAutoPurge( CommandRequest request )
        {
            bool bIsOK = false;
            string[] sParams = request.ParameterInfo.Params;
            if ( sParams.Length != 0 && ( sParams[ 0 ].Equals( "0" ) || sParams[ 0 ].Equals( "1" ) ) )
            {
                bool bIsOn = false;
                NngExtendInterfaceCPSOption cps = new NngExtendInterfaceCPSOption();
                cps.Type = ExtendInterfaceType.None;

                // "1" selects CPS output and "0" selects plain digital output. QueryAutoPurge
                // reads this same field back.
                if ( sParams[ 0 ].Equals( "1" ) )
                {
                    cps.OutputMode = ExtendInterfaceOutputMode.CPSOutput;
                }
                else if ( sParams[ 0 ].Equals( "0" ) )
                {
                    cps.OutputMode = ExtendInterfaceOutputMode.DO;
                }
                // Any value other than "0" or "1" never reaches this call, so bIsOK stays false
                // and the reply is an execution error.
                bIsOK = SystemAPI.SetExtendInterfaceCPSOption(cps);
            }

            return bIsOK ? CommandResponse.Success : new CommandResponse( ExecutionError.Execution_error );
        }

        /// <summary>
        /// Replies "1" when the CPS option's output mode is CPSOutput and "0" for any other mode.
        /// It is the read side of SetAutoPurge.
        /// </summary>
        static CommandResponse QueryAutoPurge( CommandRequest request )
        {
            NngExtendInterfaceCPSOption cps = SystemAPI.GetExtendInterfaceCPSOption();
            if ( cps != null )
            {
                // A null option from the system API gives an execution error rather than "0".
                return cps.OutputMode == ExtendInterfaceOutputMode.CPSOutput ? new CommandResponse( "1" ) : new CommandResponse( "0" );
            }
            else
                return new CommandResponse( ExecutionError.Execution_error );
        }


        /// <summary>
        /// Replies with the atmospheric reading text joined directly to its unit text. The reply is
        /// an empty string when the atmospheric module is offline.
        /// </summary>
        static CommandResponse QueryATM( CommandRequest request )
        {
            string strATM = string.Empty;
            LiveData liveData = ControllerAPI.GetLiveData();
            if ( liveData.ATMIsOnline )
                strATM = liveData.ATMPM_PValueText + liveData.ATMPM_UnitText;

            return new CommandResponse( strATM );
        }

        /// <summary>
        /// Replies "URV,unit,type,tag". The tag is "IH" when the controller runs on the second
        /// board and "IL" otherwise.
        /// </summary>
        static CommandResponse QueryRange( CommandRequest request )
        {
            string strRange = string.Empty;
            LiveData liveData = ControllerAPI.GetLiveData();
            // Any board type other than SecondBoard maps to "IL".
            string tag = ( liveData.ControllerPMType == BoardPMType.SecondBoard ) ? "IH" : "IL";

            strRange = $"{liveData.URV},{liveData.UnitName},{liveData.PType.ToString()},{tag}";
            
            return new CommandResponse( strRange );
        }

        /// <summary>
        /// Applies a unit, pressure type and range top from "range,unit,type". Each part changes
        /// only when needed, and the first failing API call ends the handler with an execution
        /// error.
        /// </summary>
        static CommandResponse SetRange( CommandRequest request )
        {
            string[] sParams = request.ParameterInfo.Params;
            LiveData liveData = ControllerAPI.GetLiveData();
            bool bIsOK = false;

            double dValue;
            PressureType pType;

            // Needs at least three parameters. The range must parse as a double and the type must
            // parse as a PressureType name or number; otherwise the reply is a parameter error.
            if ( sParams.Length > 2 &&
                 double.TryParse( sParams[ 0 ], out dValue ) &&
                 Enum.TryParse( sParams[ 2 ], out pType ) )
            {                
                string strUnitName = sParams[ 1 ];

                // An unknown unit name leaves targetUnit null, so the unit step is skipped
                // silently rather than failing the command.
                PressureUnit targetUnit = Units.GetUnitByName( strUnitName ) as PressureUnit;
                if ( targetUnit != null )
                {
                    bIsOK = IXVOTRA.NngClient.API.Module.ModuleAPI.SetCurrentRangeUnit( targetUnit.Id );
                    if ( !bIsOK )
                        return new CommandResponse( ExecutionError.Execution_error );
                }

                // These comparisons use the snapshot read at the start. Unit or type changes made
                // above are not reflected in liveData here.
                if ( liveData.PType != pType )
                {
                    bIsOK = ControllerAPI.SetPressureType( pType );
                    if ( !bIsOK )
                        return new CommandResponse( ExecutionError.Execution_error );
                }

                // Exact double equality decides whether a range search happens and which range
                // matches. A value that differs by any rounding finds no match.
                if ( liveData.URV != dValue )
                {
                    IXVOTRA.NngComm.BusinessModel.NngControlRangeInfo rangeInfo = ControllerAPI.GetRangeInfo();
                    foreach ( var module in rangeInfo.Modules )
                    {
                        foreach ( var range in module.Ranges )
                        {
                            // Only an exact URV match selects a range. It switches range selection
                            // to manual and picks that range's index.
                            if ( range.URV == dValue )
                            {
                                ControllerAPI.SetRangeSelectionMode( RangeSelectionMode.Manual );
                                ControllerAPI.SetRangeSelectedIndex( range.RangeIndex );
                                // This break leaves only the inner loop. Later modules are still
                                // scanned, so a matching range there is selected last.
                                break;
                            }
                        }
                    }
                }
                // Success is returned even when no range matched the requested value, as long as
                // the unit and type steps did not fail.
                return CommandResponse.Success;
            }
            else
                return new CommandResponse( ExecutionError.Parameter_error );
        }

        /// <summary>
        /// Handles ABORT by switching the controller to measure mode. The reply is Success whatever
        /// that call returns.
        /// </summary>
        static CommandResponse SetStopControl( CommandRequest request )
        {
            bool s = ControllerAPI.SetMeasure();
            return CommandResponse.Success;
        }
        #endregion
    }
}
