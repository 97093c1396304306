/*
 * Maps text commands received by an MCPI command interpreter onto calls into the controller,
 * module, communication, system and personalization APIs. Initialize registers a handler for each
 * command pattern, and every handler reads its arguments from request.ParameterInfo.Params and
 * returns either a text reply or a success or error CommandResponse. Most setters read the current
 * settings first, replace one field and write the whole set back, so the other settings keep their
 * values. The output format, slew mode, autozero progress and cancellation source are static, so
 * every instance of the class shares them. The autozero and zero commands start background polling
 * that later changes this shared state.
 */
using System;
using System.Linq;
using System.Threading;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using Valraren.Protocol;
using Valraren.Protocol.Command;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System.IO.Ports;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Obdalio.DotNetEx;
using Timer = System.Windows.Forms.Timer;
using Obdalio.Core;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;

namespace IXVOTRA.Remote.Instruction.RenraRex
{
    /// <summary>
    /// Base class that holds the command table for one MCPI interpreter. Instances are created with
    /// a name, or with "CPC" by default, and Initialize must run before any command can be
    /// dispatched.
    /// </summary>
    public class MCPICommonCommandBase
    {
        /// <summary>
        /// The interpreter passed to the most recent Initialize call. Because it is static,
        /// UnInitialize and QueryErrorList on any instance act on this same object.
        /// </summary>
        protected static MCPI s_MCPIEntity = null;
        private const string YES = "YES";
        private const string NO = "NO";
        private const string ON = "ON";
        private const string OFF = "OFF";

        /// <summary>
        /// Set by the constructors, with "CPC" when no name is given.
        /// </summary>
        protected string Name;

        /// <summary>
        /// Numeric output format shared by all instances. It starts at 1, and Outform can set it to
        /// any value from 1 to 7.
        /// </summary>
        private static int _OutputFormat = 1;
        public static int OutputFormat
        {
            get { return _OutputFormat; }
            set { _OutputFormat = value; }
        }

        /// <summary>
        /// Last slew mode set by Crate or derived by the Crate? query. Until one of those runs, it
        /// holds the enum's default value.
        /// </summary>
        private static ControlSlewMode _ControlSlewRate;
        public static ControlSlewMode ControlSlewRate
        {
            get { return _ControlSlewRate; }
            set { _ControlSlewRate = value; }
        }

        /// <summary>
        /// Cancellation source shared by the Autozero and Zero polling tasks and by Autozeroabort.
        /// A polling task sets it back to null when it ends, and the next start creates a new one
        /// only when the field is null.
        /// </summary>
        private static CancellationTokenSource _CancelTokenSource;

        /// <summary>
        /// Autozero progress reported by Autozero?. SetAutozero sets it to 2 when polling starts,
        /// and the polling tasks set it to 0 when they finish.
        /// </summary>
        private static int AutozeroState = 2;

        /// <summary>
        /// Puts one leading space before a reply value, so "psi" becomes " psi". The Units?,
        /// LowerLimit? and UpperLimit? replies use it.
        /// </summary>
        internal static string CPCFormat(string str)
        {
            return $" {str}";
        }

        public MCPICommonCommandBase(string name)
        {
            this.Name = name;
        }

        public MCPICommonCommandBase()
        {
            Name = "CPC";
        }

        /// <summary>
        /// Saves mcpi in the shared static field and adds each pattern with its handler. Several
        /// patterns share one handler, so they are aliases: Decpt, Resolution and Rdecpt all use
        /// the resolution handlers, Stabledelay and Stabletime share the stability-time handlers,
        /// ULimit and UpperLimit share the upper-limit handlers, and Step% and Steppct both set the
        /// step percentage. Calling this again with another interpreter replaces the shared field,
        /// and UnInitialize then acts on the new one.
        /// </summary>
        public virtual void Initialize(MCPI mcpi)
        {
            s_MCPIEntity = mcpi;

            //Custom Commands
            mcpi.Commands.AddCommands(new MCPICommand("Acquire?", QueryAcquisition));
            mcpi.Commands.AddCommands(new MCPICommand("Release?", QueryRelease));
            mcpi.Commands.AddCommands(new MCPICommand("Address?", QueryGPIBAddress));
            mcpi.Commands.AddCommands(new MCPICommand("Address", SetGPIBAddress));
            mcpi.Commands.AddCommands(new MCPICommand("Autorange?", QueryAutorange));
            mcpi.Commands.AddCommands(new MCPICommand("Autorange <ON>", SetAutorange));
            mcpi.Commands.AddCommands(new MCPICommand("Autozero?", QueryAutozero));
            mcpi.Commands.AddCommands(new MCPICommand("Autozero", SetAutozero));
            mcpi.Commands.AddCommands(new MCPICommand("Autozeroabort", AbortAutozero));

            mcpi.Commands.AddCommands(new MCPICommand("Asset_tag?", QueryTag));
            mcpi.Commands.AddCommands(new MCPICommand("Asset_tag <Tag>", SetTag));

            mcpi.Commands.AddCommands(new MCPICommand("Baro?", QueryBaroOnline));
            mcpi.Commands.AddCommands(new MCPICommand("Barounits?", QueryBaroUnits));
            mcpi.Commands.AddCommands(new MCPICommand("Barounits <UNITS>", SetBaroUnits));
            mcpi.Commands.AddCommands(new MCPICommand("Beep <beep>", SetBeep));
            mcpi.Commands.AddCommands(new MCPICommand("Beep?", QueryBeep));
            mcpi.Commands.AddCommands(new MCPICommand("Brightness <bright>", SetBrightness));
            mcpi.Commands.AddCommands(new MCPICommand("Brightness?", QueryBrightness));

            mcpi.Commands.AddCommands(new MCPICommand("Chan <ch>", SetControlChannel));
            mcpi.Commands.AddCommands(new MCPICommand("Chan?", QueryControlChannel));
            mcpi.Commands.AddCommands(new MCPICommand("Control", SetControlMode));
            mcpi.Commands.AddCommands(new MCPICommand("Control?", QueryControlMode));
            mcpi.Commands.AddCommands(new MCPICommand("Crate <value>", SetControlSlewMode));
            mcpi.Commands.AddCommands(new MCPICommand("Crate?", QueryControSlewlMode));

            mcpi.Commands.AddCommands(new MCPICommand("Decpt <value>", SetResolution));
            mcpi.Commands.AddCommands(new MCPICommand("Decpt?", QueryResolution));

            mcpi.Commands.AddCommands(new MCPICommand("DOC?", GetSystemDate));
            mcpi.Commands.AddCommands(new MCPICommand("DOC <date>", SetSystemDate));

            mcpi.Commands.AddCommands(new MCPICommand("DHCP?", GetSystemEthernetDHCP));
            mcpi.Commands.AddCommands(new MCPICommand("DHCP <DHCP>", SetSystemEthernetDHCP));

            mcpi.Commands.AddCommands(new MCPICommand("Error?", QueryErrorList));

            mcpi.Commands.AddCommands(new MCPICommand("Filter?", QueryFilter));
            mcpi.Commands.AddCommands(new MCPICommand("Filter <value>", SetFilter));

            mcpi.Commands.AddCommands(new MCPICommand("Gateway?", GetSystemEthernetGateway));
            mcpi.Commands.AddCommands(new MCPICommand("Gateway <gateway>", SetSystemEthernetGateway));

            mcpi.Commands.AddCommands(new MCPICommand("HeadHeight?", QueryHeadHeight));
            mcpi.Commands.AddCommands(new MCPICommand("HeadHeight <value>", SetHeadHeight));
            mcpi.Commands.AddCommands(new MCPICommand("Height?", QueryHeight));
            mcpi.Commands.AddCommands(new MCPICommand("Height <value>", SetHeight));

            mcpi.Commands.AddCommands(new MCPICommand("IP?", GetSystemEthernetAddress));
            mcpi.Commands.AddCommands(new MCPICommand("IP <IP>", SetSystemEthernetAddress));

            mcpi.Commands.AddCommands(new MCPICommand("Language?", GetSystemLanguage));
            mcpi.Commands.AddCommands(new MCPICommand("Language <value>", SetSystemLanguage));
            mcpi.Commands.AddCommands(new MCPICommand("Keylock?", GetSystemLockState));
            mcpi.Commands.AddCommands(new MCPICommand("Keylock <lock>", SetSystemLockState));

            mcpi.Commands.AddCommands(new MCPICommand("Listrange?", QueryRangeList));

            mcpi.Commands.AddCommands(new MCPICommand("LowerLimit?", QueryControlLowerLimit));
            mcpi.Commands.AddCommands(new MCPICommand("LowerLimit <value>", SetControlLowerLimit));

            mcpi.Commands.AddCommands(new MCPICommand("Loudness <loudness>", SetLoudness));
            mcpi.Commands.AddCommands(new MCPICommand("Loudness?", QueryLoudness));

            mcpi.Commands.AddCommands(new MCPICommand("Measure?", QueryMeasure));
            mcpi.Commands.AddCommands(new MCPICommand("Measure", SetMeasure));
            mcpi.Commands.AddCommands(new MCPICommand("Macaddress?", QueryMacaddress));

            mcpi.Commands.AddCommands(new MCPICommand("Mode?", QueryMode));
            mcpi.Commands.AddCommands(new MCPICommand("Mode <value>", SetMode));

            mcpi.Commands.AddCommands(new MCPICommand("Netmask?", QueryNetmask));
            mcpi.Commands.AddCommands(new MCPICommand("Netmask <value>", SetNetmask));

            mcpi.Commands.AddCommands(new MCPICommand("Outform?", QueryOutputFormat));
            mcpi.Commands.AddCommands(new MCPICommand("Outform <format>", SetOutputFormat));

            mcpi.Commands.AddCommands(new MCPICommand("Ptype?", QueryPressureType));
            mcpi.Commands.AddCommands(new MCPICommand("Ptype <value>", SetPressureType));
            mcpi.Commands.AddCommands(new MCPICommand("PeakMax?", QueryPeakMax));
            mcpi.Commands.AddCommands(new MCPICommand("PeakMin?", QueryPeakMin));
            mcpi.Commands.AddCommands(new MCPICommand("RangeMax?", QueryMaxRange));
            mcpi.Commands.AddCommands(new MCPICommand("RangeMin?", QueryMinRange));

            mcpi.Commands.AddCommands(new MCPICommand("Rate?", QueryRate));
            mcpi.Commands.AddCommands(new MCPICommand("Resolution?", QueryResolution));
            mcpi.Commands.AddCommands(new MCPICommand("Resolution <value>", SetResolution));
            mcpi.Commands.AddCommands(new MCPICommand("Rsetpt <value>", SetControlSlewRate));
            mcpi.Commands.AddCommands(new MCPICommand("Rsetpt?", QueryControlSlewRate));
            mcpi.Commands.AddCommands(new MCPICommand("Rdecpt?", QueryResolution));

            mcpi.Commands.AddCommands(new MCPICommand("Runits?", QueryRunits));
            mcpi.Commands.AddCommands(new MCPICommand("Runits <value>", SetRunits));

            mcpi.Commands.AddCommands(new MCPICommand("Sbaud?", QuerySerialbaud));
            mcpi.Commands.AddCommands(new MCPICommand("Sbaud <value>", SetSerialbaud));
            mcpi.Commands.AddCommands(new MCPICommand("Sdata?", QuerySerialdata));
            mcpi.Commands.AddCommands(new MCPICommand("Sdata <value>", SetSerialdata));

            mcpi.Commands.AddCommands(new MCPICommand("Sensor <value>", SetActiveSensor));
            mcpi.Commands.AddCommands(new MCPICommand("Sensor?", QuerySensorActiveSensor));
            mcpi.Commands.AddCommands(new MCPICommand("Sensorid?", QuerySensorID));

            mcpi.Commands.AddCommands(new MCPICommand("Setpt <value>", SetSetpoint));
            mcpi.Commands.AddCommands(new MCPICommand("Setpt?", QuerySetpoint));
            mcpi.Commands.AddCommands(new MCPICommand("Stable?", QueryStable));
            mcpi.Commands.AddCommands(new MCPICommand("Stabledelay <value>", SetStableTime));
            mcpi.Commands.AddCommands(new MCPICommand("Stabledelay?", QueryStableTime));
            mcpi.Commands.AddCommands(new MCPICommand("Stabletime <value>", SetStableTime));
            mcpi.Commands.AddCommands(new MCPICommand("Stabletime?", QueryStableTime));
            mcpi.Commands.AddCommands(new MCPICommand("StableWin <value>", SetStableWin));
            mcpi.Commands.AddCommands(new MCPICommand("StableWin?", QueryStableWin));

            mcpi.Commands.AddCommands(new MCPICommand("Sparity?", QuerySparity));
            mcpi.Commands.AddCommands(new MCPICommand("Sparity <value>", SetSparity));
            mcpi.Commands.AddCommands(new MCPICommand("Sstop?", QuerySstop));
            mcpi.Commands.AddCommands(new MCPICommand("Sstop <value>", SetSstop));

            mcpi.Commands.AddCommands(new MCPICommand("Step-", StepPresvious));
            mcpi.Commands.AddCommands(new MCPICommand("Step+", StepNext));
            mcpi.Commands.AddCommands(new MCPICommand("Step?", QueryStep));
            mcpi.Commands.AddCommands(new MCPICommand("Step <value>", SetStep));
            mcpi.Commands.AddCommands(new MCPICommand("Step% <value>", SetStepPercent));
            mcpi.Commands.AddCommands(new MCPICommand("Steppct <value>", SetStepPercent));
            mcpi.Commands.AddCommands(new MCPICommand("Steppct?", QueryStepPercent));

            mcpi.Commands.AddCommands(new MCPICommand("Tare <value>", SetTare));
            mcpi.Commands.AddCommands(new MCPICommand("Tare?", QueryTare));

            mcpi.Commands.AddCommands(new MCPICommand("Units <value>", SetUnit));
            mcpi.Commands.AddCommands(new MCPICommand("Units?", QueryUnit));
            mcpi.Commands.AddCommands(new MCPICommand("Unlock", SetUnlock));
            mcpi.Commands.AddCommands(new MCPICommand("ULimit <value>", SetControlUpperLimit));
            mcpi.Commands.AddCommands(new MCPICommand("ULimit?", QueryControlUpperLimit));
            mcpi.Commands.AddCommands(new MCPICommand("UpperLimit <value>", SetControlUpperLimit));
            mcpi.Commands.AddCommands(new MCPICommand("UpperLimit?", QueryControlUpperLimit));
            mcpi.Commands.AddCommands(new MCPICommand("UnitFact1 <value>", SetUnitFact1));
            mcpi.Commands.AddCommands(new MCPICommand("UnitFact1?", QueryUnitFact1));
            mcpi.Commands.AddCommands(new MCPICommand("UnitFact2 <value>", SetUnitFact2));
            mcpi.Commands.AddCommands(new MCPICommand("UnitFact2?", QueryUnitFact2));

            mcpi.Commands.AddCommands(new MCPICommand("Vent", SetVent));
            mcpi.Commands.AddCommands(new MCPICommand("Vent?", QueryIsVent));
            mcpi.Commands.AddCommands(new MCPICommand("Zero <value>", SetQuerySingleCalibrationPoint));
            mcpi.Commands.AddCommands(new MCPICommand("Zero?", QuerySingleCalibrationPoint));
        }
        /// <summary>
        /// Changes the factor of the first custom pressure unit and keeps its id, reference id,
        /// name and reference factor. The value must parse and lie in the range 0 &lt; value &lt;=
        /// 1,000,000. A bad value, or no custom unit in the list, gives Execution_error.
        /// </summary>
        private CommandResponse SetUnitFact1(CommandRequest request)
        {
            double value;
            if (request.ParameterInfo.Params.Length > 0
                && double.TryParse(request.ParameterInfo.Params[0], out value)
                && value > 0 && value <= 1000 * 1000)
            {
                var units = ModuleAPI.GetCustomPressurUnitList();
                if (units != null && units.List.Count > 0)
                {
                    var unit = units.List[0];
                    ModuleAPI.SetCustomPressurUnit(unit.Id, unit.RefId, unit.Name, value, unit.RefFactor);
                    return CommandResponse.Success;
                }
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the factor of the first custom pressure unit as text, or Execution_error when
        /// the list is missing or empty.
        /// </summary>
        private CommandResponse QueryUnitFact1(CommandRequest request)
        {
            var units = ModuleAPI.GetCustomPressurUnitList();
            if (units != null && units.List.Count > 0)
            {
                return new CommandResponse(units.List[0].Factor.ToString());
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Same as SetUnitFact1, but it changes the second custom unit, so the list needs at least
        /// two entries.
        /// </summary>
        private CommandResponse SetUnitFact2(CommandRequest request)
        {
            double value;
            if (request.ParameterInfo.Params.Length > 0
                && double.TryParse(request.ParameterInfo.Params[0], out value)
                && value > 0 && value <= 1000 * 1000)
            {
                var units = ModuleAPI.GetCustomPressurUnitList();
                if (units != null && units.List.Count > 1)
                {
                    var unit = units.List[1];
                    ModuleAPI.SetCustomPressurUnit(unit.Id, unit.RefId, unit.Name, value, unit.RefFactor);
                    return CommandResponse.Success;
                }
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the factor of the second custom unit. It fails when the list has fewer than two
        /// entries.
        /// </summary>
        private CommandResponse QueryUnitFact2(CommandRequest request)
        {
            var units = ModuleAPI.GetCustomPressurUnitList();
            if (units != null && units.List.Count > 1)
            {
                return new CommandResponse(units.List[1].Factor.ToString());
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the tare value text from the current control setup, with no check on whether
        /// tare is on.
        /// </summary>
        private CommandResponse QueryTare(CommandRequest request)
        {
            var setupInfo = ControllerAPI.GetControlSetupInfo();
            return new CommandResponse(setupInfo.Tare.TareValueText);
        }

        /// <summary>
        /// ON turns tare on and takes the live reading as the tare value. OFF turns tare off and
        /// passes the live target value. Both use the live unit. Any other word, or no parameter,
        /// gives Execution_error.
        /// </summary>
        private CommandResponse SetTare(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                var ld = ControllerAPI.GetLiveData();

                if (request.ParameterInfo.Params[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase))
                {
                    ControllerAPI.SetTare(true, ld.Value, ld.UnitID);
                    return CommandResponse.Success;
                }
                else if (request.ParameterInfo.Params[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase))
                {
                    ControllerAPI.SetTare(false, ld.TargetValue, ld.UnitID);
                    return CommandResponse.Success;
                }
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Turns a percentage of the live span into an absolute step size. For example, with URV
        /// 200 and LRV 0, "Steppct 25" gives (200 - 0) * 25 / 100 = 50, which is sent as the step
        /// in the live unit. Only percentages from 0 to 100 are accepted. Success is returned
        /// without checking the result of SetValueStepModeStep.
        /// </summary>
        private CommandResponse SetStepPercent(CommandRequest request)
        {
            double value;
            if (request.ParameterInfo.Params.Length > 0
                && double.TryParse(request.ParameterInfo.Params[0], out value)
                && value >= 0 && value <= 100)
            {
                var ld = ControllerAPI.GetLiveData();
                double value2 = (ld.URV - ld.LRV) * value / 100;
                ControllerAPI.SetValueStepModeStep(value2, ld.UnitID);
                return CommandResponse.Success;
            }
            else
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }
        }

        /// <summary>
        /// Reverses the step-percentage calculation. It parses the step text and divides it by the
        /// live span, with two decimals, so a step of 50 over a span of 200 reads back as "25.00".
        /// </summary>
        private CommandResponse QueryStepPercent(CommandRequest request)
        {
            LiveData ld = ControllerAPI.GetLiveData();
            var step = double.Parse(ld.ManualStepInfo.ValueStep.ValueStepText);
            return new CommandResponse(((100 * step / (ld.URV - ld.LRV)).ToString("F2")));
        }

        /// <summary>
        /// Reports the height-correction height with "cm" when metric and "inches" otherwise, for
        /// example "12.5 cm".
        /// </summary>
        private CommandResponse QueryHeadHeight(CommandRequest request)
        {
            var setup = ControllerAPI.GetControlSetupInfo();
            string unit = setup.HeightCorrection.IsMetric ? "cm" : "inches";
            return new CommandResponse(setup.HeightCorrection.Height.ToString() + " " + unit);
        }

        /// <summary>
        /// Keeps the current enabled flag, unit system, density, gravity and temperature, and
        /// changes only the height. Because &amp;&amp; binds tighter than ||, the limit is ±1000
        /// for metric and ±394 for imperial. For example, 500 is accepted in cm but gives
        /// Invalid_parameter in inches.
        /// </summary>
        private CommandResponse SetHeadHeight(CommandRequest request)
        {
            double height;
            if (request.ParameterInfo.Params.Length > 0
                && double.TryParse(request.ParameterInfo.Params[0], out height))
            {
                var hc = ControllerAPI.GetControlSetupInfo().HeightCorrection;
                if (hc.IsMetric && (height < -1000 || height > 1000)
                    || !hc.IsMetric && (height < -394 || height > 394))
                    return new CommandResponse(CommandError.Invalid_parameter);

                hc.Height = height;
                ControllerAPI.SetHeightCorrection(hc.Enabled, hc.IsMetric, height, hc.Density, hc.Gravity, hc.Temperature, hc.TemperatureUnitId);
                return CommandResponse.Success;
            }
            else
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }
        }

        /// <summary>
        /// Sets the volume to an integer from 0 to 100. Beep uses the same volume, so after
        /// "Loudness 30" the Beep? query reports YES. A bad value or a failed write returns the
        /// Incorrect_password command error.
        /// </summary>
        private CommandResponse SetLoudness(CommandRequest request)
        {
            bool setRealValued = false;
            var ps = request.ParameterInfo.Params;
            if (ps.Length > 0)
            {
                int value;
                if (int.TryParse(ps[0], out value) && (value >= 0 && value <= 100))
                {
                    setRealValued = PersonalizationAPI.SetVolumeValue(value);
                }
            }

            return setRealValued ? CommandResponse.Success
                : new CommandResponse(CommandError.Incorrect_password);
        }

        /// <summary>
        /// Returns the current volume as an integer string.
        /// </summary>
        private CommandResponse QueryLoudness(CommandRequest request)
        {
            var nngVolume = PersonalizationAPI.GetVolumeInfo();
            return new CommandResponse(nngVolume.Volume.ToString());
        }


        /// <summary>
        /// Returns Success and changes nothing.
        /// </summary>
        private CommandResponse SetUnlock(CommandRequest request)
        {
            return CommandResponse.Success;
        }

        /// <summary>
        /// Sets an absolute step size. The value must lie within the range reported by
        /// GetValueStepModeRange. A value that is out of range or doesn't parse gives
        /// Invalid_parameter, and only a failed write gives Execution_error.
        /// </summary>
        private CommandResponse SetStep(CommandRequest request)
        {
            string[] ps = request.ParameterInfo.Params;

            double value;
            if (ps.Length > 0
                && double.TryParse(ps[0], out value))
            {
                var ld = ControllerAPI.GetLiveData();
                var valueRange = ControllerAPI.GetValueStepModeRange();
                if (value >= valueRange.LRV && value <= valueRange.URV)
                {
                    return ControllerAPI.SetValueStepModeStep(value, ld.UnitID)
                       ? CommandResponse.Success
                       : new CommandResponse(ExecutionError.Execution_error);
                }
            }

            return new CommandResponse(CommandError.Invalid_parameter);
        }

        /// <summary>
        /// Returns the stop-bits enum name of the RS-232 settings, such as "One".
        /// </summary>
        private CommandResponse QuerySstop(CommandRequest request)
        {
            var nngRS232 = CommunicationAPI.GetRS232();
            if (nngRS232 != null)
            {
                return new CommandResponse(nngRS232.COMStopBits.ToString());
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Parses the parameter as a StopBits name or number with case-sensitive Enum.TryParse,
        /// writes it into the fetched RS-232 settings and saves the whole settings object.
        /// </summary>
        private CommandResponse SetSstop(CommandRequest request)
        {
            var ps = request.ParameterInfo.Params;
            var nngRS232 = CommunicationAPI.GetRS232();
            StopBits sb;
            if (ps.Length > 0
                && Enum.TryParse(ps[0], out sb)
                && nngRS232 != null)
            {
                nngRS232.COMStopBits = sb;

                return CommunicationAPI.SetRS232(nngRS232)
                   ? CommandResponse.Success
                   : new CommandResponse(ExecutionError.Execution_error);
            }

            return new CommandResponse(CommandError.Invalid_parameter);
        }

        /// <summary>
        /// Starts from the current parity. A recognized word, matched without regard to case,
        /// replaces it. An unrecognized word leaves the parity unchanged, but the settings are
        /// still written back, so the reply reports only whether the write succeeded.
        /// </summary>
        private CommandResponse SetSparity(CommandRequest request)
        {
            var ps = request.ParameterInfo.Params;
            var nngRS232 = CommunicationAPI.GetRS232();
            Parity sp = nngRS232 != null ? nngRS232.COMParity : Parity.None;
            if (ps.Length > 0 && nngRS232 != null)
            {
                if (ps[0].Equals(nameof(Parity.Mark), StringComparison.CurrentCultureIgnoreCase))
                {
                    sp = Parity.Mark;
                }
                else if (ps[0].Equals(nameof(Parity.None), StringComparison.CurrentCultureIgnoreCase))
                {
                    sp = Parity.None;
                }
                else if (ps[0].Equals(nameof(Parity.Odd), StringComparison.CurrentCultureIgnoreCase))
                {
                    sp = Parity.Odd;
                }
                else if (ps[0].Equals(nameof(Parity.Space), StringComparison.CurrentCultureIgnoreCase))
                {
                    sp = Parity.Space;
                }
                else if (ps[0].Equals(nameof(Parity.Even), StringComparison.CurrentCultureIgnoreCase))
                {
                    sp = Parity.Even;
                }

                nngRS232.COMParity = sp;

                return CommunicationAPI.SetRS232(nngRS232)
                   ? CommandResponse.Success
                   : new CommandResponse(ExecutionError.Execution_error);
            }

            return new CommandResponse(CommandError.Invalid_parameter);
        }

        /// <summary>
        /// Returns the Parity enum name of the RS-232 settings, such as "None" or "Even".
        /// </summary>
        private CommandResponse QuerySparity(CommandRequest request)
        {
            var nngRS232 = CommunicationAPI.GetRS232();
            if (nngRS232 != null)
            {
                return new CommandResponse(nngRS232.COMParity.ToString());
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        private CommandResponse QuerySerialbaud(CommandRequest request)
        {
            var nngRS232 = CommunicationAPI.GetRS232();
            if (nngRS232 != null)
            {
                return new CommandResponse(nngRS232.BaudRate.ToString());
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Accepts only the five listed baud rates, so "Sbaud 4800" gives Invalid_parameter. The
        /// same error is returned when the RS-232 settings can't be read.
        /// </summary>
        private CommandResponse SetSerialbaud(CommandRequest request)
        {
            var bauds = new[] { 9600, 19200, 38400, 57600, 115200 };
            var ps = request.ParameterInfo.Params;
            var nngRS232 = CommunicationAPI.GetRS232();
            int baud;
            if (ps.Length > 0
                && int.TryParse(ps[0], out baud)
                && bauds.Contains(baud)
                && nngRS232 != null)
            {
                nngRS232.BaudRate = baud;

                return CommunicationAPI.SetRS232(nngRS232)
                   ? CommandResponse.Success
                   : new CommandResponse(ExecutionError.Execution_error);
            }

            return new CommandResponse(CommandError.Invalid_parameter);
        }

        /// <summary>
        /// Returns the configured data bits as a number.
        /// </summary>
        private CommandResponse QuerySerialdata(CommandRequest request)
        {
            var nngRS232 = CommunicationAPI.GetRS232();
            if (nngRS232 != null)
            {
                return new CommandResponse(nngRS232.DataBits.ToString());
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Accepts only 7 or 8 data bits, then saves the full RS-232 settings with the new value.
        /// </summary>
        private CommandResponse SetSerialdata(CommandRequest request)
        {
            var dbs = new[] { 7, 8 };
            var ps = request.ParameterInfo.Params;
            var nngRS232 = CommunicationAPI.GetRS232();
            int db;
            if (ps.Length > 0
                && int.TryParse(ps[0], out db)
                && dbs.Contains(db)
                && nngRS232 != null)
            {
                nngRS232.DataBits = db;

                return CommunicationAPI.SetRS232(nngRS232)
                   ? CommandResponse.Success
                   : new CommandResponse(ExecutionError.Execution_error);
            }

            return new CommandResponse(CommandError.Invalid_parameter);
        }

        /// <summary>
        /// Maps "min" to the rate unit named "1/min" and "sec" to "1/s", matching the names
        /// exactly, and saves that unit's id as a string. Any other word, or a missing unit, gives
        /// Execution_error.
        /// </summary>
        private CommandResponse SetRunits(CommandRequest request)
        {
            bool setReallySuccessed = false;

            if (request.ParameterInfo.Params.Length > 0)
            {
                string val = request.ParameterInfo.Params[0];
                var units = ModuleAPI.GetRateUnits();
                if (units != null)
                {
                    NngUnit nngUnit = null;
                    if (val.Equals("min", StringComparison.CurrentCultureIgnoreCase))
                    {
                        nngUnit = units.Units.FirstOrDefault(o => o.Name == "1/min");
                    }
                    else if (val.Equals("sec", StringComparison.CurrentCultureIgnoreCase))
                    {
                        nngUnit = units.Units.FirstOrDefault(o => o.Name == "1/s");
                    }

                    if (nngUnit != null)
                    {
                        setReallySuccessed = ModuleAPI.SetRateUnits(nngUnit.Id.ToString());
                    }
                }
            }

            return setReallySuccessed ? CommandResponse.Success
                : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Turns the selected rate unit back into the command words. "1/min" becomes "min" and
        /// "1/s" becomes "sec", and any other selected unit gives Execution_error.
        /// </summary>
        private CommandResponse QueryRunits(CommandRequest request)
        {
            NngUnits units = ModuleAPI.GetRateUnits();

            if (units != null)
            {
                NngUnit nngUnit = units.Units.FirstOrDefault(o => o.Id == units.SelectedUnitId);
                if (nngUnit != null)
                {
                    if (nngUnit.Name.Equals("1/min")) return new CommandResponse("min");
                    if (nngUnit.Name.Equals("1/s")) return new CommandResponse("sec");
                }
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Rebuilds the settings of the first Ethernet adapter from its current values, with the
        /// new subnet mask in place of the old one, and applies them in one SetEthernet call. The
        /// IP address and gateway copied are the static ones, even when DHCP is on.
        /// </summary>
        private CommandResponse SetNetmask(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }

            var netmask = request.ParameterInfo.Params[0];
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            NngSetEthernet setEthernet = new NngSetEthernet();
            setEthernet.IPAddress = ethernet.IpAddress;
            setEthernet.SubnetMask = netmask;
            setEthernet.IsSelectedDHCP = ethernet.DhcpEnabled;
            setEthernet.Gateway = ethernet.Gateway;
            setEthernet.AdapterName = ethernet.AdapterName;

            return CommunicationAPI.SetEthernet(setEthernet)
                ? CommandResponse.Success
                : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// With DHCP on, it reports the mask the DHCP server assigned. Otherwise it reports the
        /// configured static mask.
        /// </summary>
        private CommandResponse QueryNetmask(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }

            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            if (ethernet.DhcpEnabled) return new CommandResponse(ethernet.DhcpSubnetMask);

            return new CommandResponse(ethernet.SubnetMask);
        }

        /// <summary>
        /// LOW, Normal and High set a first-order filter factor of 0.8, 0.92 or 0.95. OFF disables
        /// the filter and passes the default factor of 0.01. The range id and filter time are
        /// copied from module index 1. An unknown word gives Invalid_parameter. A missing
        /// parameter, or no module at index 1, gives Missing_parameter.
        /// </summary>
        private CommandResponse SetFilter(CommandRequest request)
        {
            string[] ps = request.ParameterInfo.Params;
            bool enabled = true;
            if (ps.Length > 0)
            {
                // Default Value
                double filterFactor = 0.01;

                if (ps[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase))
                {
                    enabled = false;
                }
                else if (ps[0].Equals("LOW", StringComparison.CurrentCultureIgnoreCase))
                {
                    filterFactor = 0.8;
                }
                else if (ps[0].Equals("Normal", StringComparison.CurrentCultureIgnoreCase))
                {
                    filterFactor = 0.92;
                }
                else if (ps[0].Equals("High", StringComparison.CurrentCultureIgnoreCase))
                {
                    filterFactor = 0.95;
                }
                else
                {
                    return new CommandResponse(CommandError.Invalid_parameter);
                }

                var module = ModuleAPI.GetModuleInfoByIndex(1);
                if (module != null)
                {
                    var factor = filterFactor;
                    var filterTime = module.MeasureSetupInfo.Filter.FilterTime;
                    var filterType = NngFilterType.FirstOrder;
                    return ModuleAPI.SetRangeFilter(module.MeasureSetupInfo.Filter.RangeId, enabled, filterType, factor, filterTime)
                    ? CommandResponse.Success
                    : new CommandResponse(ExecutionError.Execution_error);
                }
            }

            return new CommandResponse(CommandError.Missing_parameter);
        }

        /// <summary>
        /// Returns the numeric first-order filter factor of module index 1, such as "0.92", not the
        /// LOW/Normal/High word used to set it.
        /// </summary>
        private CommandResponse QueryFilter(CommandRequest request)
        {
            var module = ModuleAPI.GetModuleInfoByIndex(1);
            if (module != null)
                return new CommandResponse(module.MeasureSetupInfo.Filter.FirstOrderFilterFactor.ToString());

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the physical address of the first Ethernet adapter as the adapter object formats
        /// it.
        /// </summary>
        private CommandResponse QueryMacaddress(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }

            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            return new CommandResponse(ethernet.PhysicalAddress);
        }

        /// <summary>
        /// Matches by substring without regard to case. Any word containing "ENGL", such as
        /// "ENGLISH", selects en-US, and any word containing "CHI", such as "CHINA", selects zh-CN.
        /// The UI is told to refresh after the change. Any other word, or none, gives
        /// Parameter_error.
        /// </summary>
        private static CommandResponse SetSystemLanguage(CommandRequest request)
        {
            // sample
            // language ENGL, CHINA
            if (request.ParameterInfo.Params.Length > 0)
            {
                string val = request.ParameterInfo.Params[0];
                string languageId = string.Empty;

                if (val.Contains("ENGL", StringComparison.CurrentCultureIgnoreCase))
                {
                    languageId = "en-US";
                }
                else if (val.Contains("CHI", StringComparison.CurrentCultureIgnoreCase))
                {
                    languageId = "zh-CN";
                }
                else
                {
                    return new CommandResponse(ExecutionError.Parameter_error);
                }

                return SystemAPI.SetLanguage(languageId, isUpdateUI: true)
                    ? CommandResponse.Success
                    : new CommandResponse(ExecutionError.Execution_error);
            }

            return new CommandResponse(ExecutionError.Parameter_error);
        }

        /// <summary>
        /// Reports ENGL for en-US and CHI for every other non-empty language id. An empty or null
        /// id gives Execution_error.
        /// </summary>
        private static CommandResponse GetSystemLanguage(CommandRequest request)
        {
            string name = SystemAPI.GetCurrentLanguage();

            if (!string.IsNullOrEmpty(name))
            {
                if (name.Equals("en-US", StringComparison.CurrentCultureIgnoreCase))
                {
                    name = "ENGL";
                }
                else
                {
                    name = "CHI";
                }

                return new CommandResponse(name);
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Needs exactly one parameter, compared ordinally and case-sensitively, so "YES" locks the
        /// screen and "yes" gives Invalid_parameter.
        /// </summary>
        private static CommandResponse SetSystemLockState(CommandRequest request)
        {
            // sample
            // system lock yes/no
            if (request.ParameterInfo.Params.Length == 1)
            {
                string val = request.ParameterInfo.Params[0];

                if (val.Equals(YES) || val.Equals(NO))
                {
                    bool lockState = val.Equals(YES) ? true : false;
                    return SystemAPI.SetLockScreenState(lockState, true)
                        ? CommandResponse.Success
                        : new CommandResponse(ExecutionError.Execution_error);
                }
            }

            return new CommandResponse(CommandError.Invalid_parameter);
        }

        /// <summary>
        /// Reports the lock-screen state as YES or NO.
        /// </summary>
        private static CommandResponse GetSystemLockState(CommandRequest request)
        {
            string state = SystemAPI.GetLockScreenState() ? YES : NO;
            return new CommandResponse(state);
        }

        /// <summary>
        /// Replaces only the IP address of the first adapter. The mask, gateway, DHCP flag and
        /// adapter name are copied from the adapter's current configured values before SetEthernet
        /// applies them.
        /// </summary>
        private static CommandResponse SetSystemEthernetAddress(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }

            var addr = request.ParameterInfo.Params[0];
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            NngSetEthernet setEthernet = new NngSetEthernet();
            setEthernet.IPAddress = addr;
            setEthernet.SubnetMask = ethernet.SubnetMask;
            setEthernet.IsSelectedDHCP = ethernet.DhcpEnabled;
            setEthernet.Gateway = ethernet.Gateway;
            setEthernet.AdapterName = ethernet.AdapterName;

            return CommunicationAPI.SetEthernet(setEthernet)
                ? CommandResponse.Success
                : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Reports the DHCP-assigned address when DHCP is on, otherwise the static address, so the
        /// reply can differ from the value last sent with IP.
        /// </summary>
        private static CommandResponse GetSystemEthernetAddress(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }

            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            if (ethernet.DhcpEnabled) return new CommandResponse(ethernet.DhcpIpAddress);

            return new CommandResponse(ethernet.IpAddress);
        }

        /// <summary>
        /// Reports the DHCP-assigned gateway when DHCP is on, otherwise the static gateway.
        /// </summary>
        private static CommandResponse GetSystemEthernetGateway(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }
            
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            if (ethernet.DhcpEnabled) return new CommandResponse(ethernet.DhcpGateway);

            return new CommandResponse(ethernet.Gateway);
        }

        /// <summary>
        /// Replaces only the gateway of the first adapter and keeps its static IP address, mask and
        /// DHCP flag.
        /// </summary>
        private static CommandResponse SetSystemEthernetGateway(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }

            var gateway = request.ParameterInfo.Params[0];
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            NngSetEthernet setEthernet = new NngSetEthernet();
            setEthernet.IPAddress = ethernet.IpAddress;
            setEthernet.SubnetMask = ethernet.SubnetMask;
            setEthernet.IsSelectedDHCP = ethernet.DhcpEnabled;
            setEthernet.Gateway = gateway;
            setEthernet.AdapterName = ethernet.AdapterName;

            return CommunicationAPI.SetEthernet(setEthernet)
                ? CommandResponse.Success
                : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Pops one entry from the interpreter's error stack on each call, so repeated Error?
        /// queries walk through the stored errors. Without an initialized interpreter, the reply is
        /// built from null.
        /// </summary>
        private CommandResponse QueryErrorList(CommandRequest request)
        {
            var err = s_MCPIEntity?.ErrorMgr.PopErrorStack();
            return new CommandResponse(err);
        }

        /// <summary>
        /// Accepts ON or OFF without regard to case and keeps the static address, mask and gateway.
        /// The adapter count is checked before the parameter is read, so an empty adapter list
        /// gives Execution_error.
        /// </summary>
        private static CommandResponse SetSystemEthernetDHCP(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }

            // sample
            // dhcp off/ON
            var boolVal = request.ParameterInfo.Params[0];
            bool isDhcpEnabled = false;
            if (boolVal.Equals(OFF, StringComparison.CurrentCultureIgnoreCase))
            {
                isDhcpEnabled = false;
            }
            else if (boolVal.Equals(ON, StringComparison.CurrentCultureIgnoreCase))
            {
                isDhcpEnabled = true;
            }
            else
            {
                return new CommandResponse(CommandError.Invalid_parameter);
            }

            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            NngSetEthernet setEthernet = new NngSetEthernet();
            setEthernet.IPAddress = ethernet.IpAddress;
            setEthernet.SubnetMask = ethernet.SubnetMask;
            setEthernet.IsSelectedDHCP = isDhcpEnabled;
            setEthernet.Gateway = ethernet.Gateway;
            setEthernet.AdapterName = ethernet.AdapterName;

            return CommunicationAPI.SetEthernet(setEthernet)
                ? CommandResponse.Success
                : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Reports YES when DHCP is on for the first adapter and NO when it is off.
        /// </summary>
        private static CommandResponse GetSystemEthernetDHCP(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }

            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            string state = ethernet.DhcpEnabled ? YES : NO;
            return new CommandResponse(state);
        }

        /// <summary>
        /// Expects a single parameter of the form month/day/year. The three parts are parsed in
        /// that order, and the date is then sent to the personalization API.
        /// </summary>
        private static CommandResponse SetSystemDate(CommandRequest request)
        {
            // sample
            // DOC month/day/year

            NngSystemDate systemDate = new NngSystemDate();
            bool systemDateResult = false;

            if (request.ParameterInfo.Params.Length > 0)
            {
                string val = request.ParameterInfo.Params[0];
                string[] dateTimeArray = val.Split(new char[] { '/' });

                if (dateTimeArray.Length > 2)
                {
                    systemDate.Month = int.Parse(dateTimeArray[0]);
                    systemDate.Day = int.Parse(dateTimeArray[1]);
                    systemDate.Year = int.Parse(dateTimeArray[2]);
                }

                systemDateResult = PersonalizationAPI.SetSystemDate(systemDate);
            }

            return systemDateResult ? CommandResponse.Success
                   : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Builds the reply as month/day/year with no zero padding, so month 3 and day 7 come out
        /// as "3/7/" followed by the year.
        /// </summary>
        private static CommandResponse GetSystemDate(CommandRequest request)
        {
            NngDateTimeInfo dateTimeInfo = SystemAPI.GetDateTime();

            string dataTime = $"{dateTimeInfo.DateTimeNow.Month}/{dateTimeInfo.DateTimeNow.Day}/{dateTimeInfo.DateTimeNow.Year}";

            return new CommandResponse(dataTime);
        }

        /// <summary>
        /// Treats beep as a volume switch. ON, YES or "1" sets the volume to 100, and OFF, NO or
        /// "0" sets it to 0. The words are compared without regard to case, the digits exactly. Any
        /// other input, or a failed write, gives Incorrect_password.
        /// </summary>
        private CommandResponse SetBeep(CommandRequest request)
        {
            bool setRealValued = false;
            var ps = request.ParameterInfo.Params;
            if (ps.Length > 0)
            {
                if (ps[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase)
                || ps[0].Equals(YES, StringComparison.CurrentCultureIgnoreCase)
                || ps[0].Equals("1"))
                {
                    setRealValued = PersonalizationAPI.SetVolumeValue(100);
                }
                else if (ps[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase)
                || ps[0].Equals(NO, StringComparison.CurrentCultureIgnoreCase)
                || ps[0].Equals("0"))
                {
                    setRealValued = PersonalizationAPI.SetVolumeValue(0);
                }
            }

            return setRealValued ? CommandResponse.Success
                : new CommandResponse(CommandError.Incorrect_password);
        }

        /// <summary>
        /// Reports YES for any non-zero volume, including one set by Loudness.
        /// </summary>
        private CommandResponse QueryBeep(CommandRequest request)
        {
            var nngVolume = PersonalizationAPI.GetVolumeInfo();
            string response = nngVolume.Volume != 0 ? YES : NO;
            return new CommandResponse(response);
        }
        /// <summary>
        /// Sets display brightness to an integer from 0 to 100. A bad value or a failed write gives
        /// Incorrect_password.
        /// </summary>
        private CommandResponse SetBrightness(CommandRequest request)
        {
            bool setRealValued = false;
            var ps = request.ParameterInfo.Params;
            int value;
            if (ps.Length > 0
                && int.TryParse(ps[0], out value)
                && (value >= 0 && value <= 100))
            {
                setRealValued = PersonalizationAPI.SetBrightness(value);
            }

            return setRealValued ? CommandResponse.Success
                : new CommandResponse(CommandError.Incorrect_password);
        }

        /// <summary>
        /// Returns the brightness value as text.
        /// </summary>
        private CommandResponse QueryBrightness(CommandRequest request)
        {
            var nngVolume = PersonalizationAPI.GetBrightness();
            return new CommandResponse(nngVolume.BrightValue.ToString());
        }

        /// <summary>
        /// A number from 1 to the length of CPCUnitList.PRESSURE_UNITS is a 1-based index into that
        /// list. For example, "3" takes the unit in the third tuple's Item3. Any other text,
        /// including "0", is looked up as a unit name. The measure setup comes from the range of
        /// the live data.
        /// </summary>
        private CommandResponse SetBaroUnits(CommandRequest request)
        {
            bool setReallySuccessed = false;
            if (request.ParameterInfo.Params.Length > 0)
            {
                string val = request.ParameterInfo.Params[0];
                string unitName = val;
                PressureUnit pressureUnit = null;

                if (int.TryParse(val, out int unitNameI) && unitNameI < CPCUnitList.PRESSURE_UNITS.Length + 1 && unitNameI > 0)
                {
                    pressureUnit = CPCUnitList.PRESSURE_UNITS[unitNameI - 1].Item3;
                }
                else
                {
                    pressureUnit = Units.GetUnitByName(unitName) as PressureUnit;
                }
                var rangeId = ControllerAPI.GetLiveData().RangeId;
                var measureSetupInfo = ModuleAPI.GetMeasureSetupInfo(rangeId);
                if (pressureUnit != null && measureSetupInfo != null)
                {
                    // Prefers the atmospheric module in the current measure setup and falls back
                    // to the outer barometer (BPM). With neither present, the command fails.
                    var module = measureSetupInfo.Modules.
                        Where(o => o.PMType == BoardPMType.ATM).FirstOrDefault();
                    if (module == null)
                    {
                        module = measureSetupInfo.Modules.Where(o => o.PMType == BoardPMType.BPM).FirstOrDefault();
                    }
                    if (module != null)
                    {
                        setReallySuccessed = ModuleAPI.SetRangeUnit(module.RangeId, pressureUnit.Id);
                    }
                }
            }

            return setReallySuccessed ? CommandResponse.Success
                : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the unit text of the atmospheric module while it is online, with "" for a null
        /// unit text, and "NO BAROMETER" otherwise.
        /// </summary>
        private CommandResponse QueryBaroUnits(CommandRequest request)
        {
            string unit = string.Empty;
            var ld = ControllerAPI.GetLiveData();
            
            if (ld.ATMIsOnline)
            {
                unit = ld.ATMPM_UnitText ?? "";
            }
            else
                unit = "NO BAROMETER";

            return new CommandResponse(unit);
        }

        /// <summary>
        /// Returns "Primary,1" for a PMH controller module, "Secondary,1" for PML and an empty
        /// string for any other type.
        /// </summary>
        private CommandResponse QuerySensorActiveSensor(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            string response = string.Empty;
            if (ld.ControllerPMType == BoardPMType.PMH)
            {
                response = "Primary,1";
            }
            else if (ld.ControllerPMType == BoardPMType.PML)
            {
                response = "Secondary,1";
            }

            return new CommandResponse(response);
        }

        /// <summary>
        /// Returns the value text of the first ChangeRate entry in the live statistics.
        /// </summary>
        private CommandResponse QueryRate(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            var rt = ld.StatisticsInfo.FirstOrDefault(o => o.Type == ExtendInfoType.ChangeRate);

            return new CommandResponse(rt.ValueText);
        }

        /// <summary>
        /// Lists the online modules at indexes 2, 3 and 6 as semicolon-terminated entries. For
        /// example, with modules 2 and 6 online: "PRI,1,0,100;Bar,80,120;". The Bar entry has no
        /// ",1" field. If no module is online, the reply is empty.
        /// </summary>
        private CommandResponse QueryRangeList(CommandRequest request)
        {
            var sb = new StringBuilder();
            var priModule = ModuleAPI.GetModuleInfoByIndex(2);
            if (priModule != null && priModule.IsOnline)
            {
                sb.Append($"PRI,1,{priModule.LRV},{priModule.URV};");
            }

            var secModule = ModuleAPI.GetModuleInfoByIndex(3);
            if (secModule != null && secModule.IsOnline)
            {
                sb.Append($"SEC,1,{secModule.LRV},{secModule.URV};");
            }

            var barModule = ModuleAPI.GetModuleInfoByIndex(6);
            if (barModule != null && barModule.IsOnline)
            {
                sb.Append($"Bar,{barModule.LRV},{barModule.URV};");
            }

            return new CommandResponse(sb.ToString());
        }

        /// <summary>
        /// Uses the pressure unit of the current slew-rate setting and the 1/s rate unit, and
        /// always writes to the primary channel. The switch to the Custom pattern happens before
        /// the write, so it stays even when SetSlewRate fails.
        /// </summary>
        private CommandResponse SetControlSlewRate(CommandRequest request)
        {
            var result = false;
            var hc = ControllerAPI.GetControlSetupInfo();
            double v;
            if (request.ParameterInfo.Params.Length > 0
                && double.TryParse(request.ParameterInfo.Params[0], out v))
            {
                // The slew rate is only used in the Custom pattern, so the controller is
                // switched to it before the rate is written.
                ControllerAPI.SetControllerMode(ControlWorkingPattern.Custom);
                result = ControllerAPI.SetSlewRate((byte)ControlChannel.Primary,
                    v, hc.ControlSlewRate.PressureUnitId, RateUnit._1_s.Id);
            }

            return result ? CommandResponse.Success
                : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Formats the per-second slew rate with the ToString(5, 4, 7) extension and trims the
        /// surrounding spaces.
        /// </summary>
        private CommandResponse QueryControlSlewRate(CommandRequest request)
        {
            var hc = ControllerAPI.GetControlSetupInfo();
            return new CommandResponse(hc.ControlSlewRate.SlewRateValuePerSecond.ToString(5, 4, 7).Trim());
        }

        /// <summary>
        /// Derives the mode from the live controller pattern and stores it in the shared field.
        /// Fast becomes Fast, Standard becomes Medium and Custom becomes Variable. Any other
        /// pattern leaves the previous value, which is then reported.
        /// </summary>
        private CommandResponse QueryControSlewlMode(CommandRequest request)
        {
            var mode = ControllerAPI.GetLiveData().ControllerMode;
            switch(mode)
            {
                case ControlWorkingPattern.Fast:
                    _ControlSlewRate = ControlSlewMode.Fast;
                    break;
                case ControlWorkingPattern.Standard:
                    _ControlSlewRate = ControlSlewMode.Medium;
                    break;
                case ControlWorkingPattern.Custom:
                    _ControlSlewRate = ControlSlewMode.Variable;
                    break; 
            }
            return new CommandResponse(_ControlSlewRate.ToString());
        }

        /// <summary>
        /// Parses the mode name case-sensitively with Enum.TryParse, which also accepts a number.
        /// The shared field is updated before the pattern is set, and the results of
        /// SetControllerMode are not checked.
        /// </summary>
        private CommandResponse SetControlSlewMode(CommandRequest request)
        {
            ControlSlewMode csm;
            if (request.ParameterInfo.Params.Length > 0 
                && Enum.TryParse(request.ParameterInfo.Params[0], out csm))
            {
                _ControlSlewRate = csm;
                switch (csm)
                {
                    // Slow and Medium both select the Standard pattern, so after setting Slow the
                    // query reports Medium.
                    case ControlSlewMode.Slow:
                    case ControlSlewMode.Medium:
                        ControllerAPI.SetControllerMode(ControlWorkingPattern.Standard);
                        break;
                    case ControlSlewMode.Fast:
                        ControllerAPI.SetControllerMode(ControlWorkingPattern.Fast);
                        break;
                    case ControlSlewMode.Variable:
                        ControllerAPI.SetControllerMode(ControlWorkingPattern.Custom);
                        break;
                }
                return CommandResponse.Success;
            }
            else
            {
                return new CommandResponse(CommandError.Invalid_parameter);
            }
        }

        /// <summary>
        /// Clears every registered command and uninitializes the shared interpreter. Because the
        /// field is static, this affects every instance.
        /// </summary>
        public virtual void UnInitialize()
        {
            if (s_MCPIEntity != null)
            {
                s_MCPIEntity.Commands.Clear();
                s_MCPIEntity.Unitialize();
            }
        }

        /// <summary>
        /// Always replies YES.
        /// </summary>
        private CommandResponse QueryRelease(CommandRequest request)
        {
            return new CommandResponse(YES);
        }

        /// <summary>
        /// Accepts 1 to 7 and stores it in the static OutputFormat. No other code in this class
        /// reads it except the Outform? query.
        /// </summary>
        private CommandResponse SetOutputFormat(CommandRequest request)
        {
            int format;
            if (request.ParameterInfo.Params.Length > 0
                && int.TryParse(request.ParameterInfo.Params[0], out format)
                && format > 0 && format < 8)
            {
                OutputFormat = format;
                return CommandResponse.Success;
            }
            else
            {
                return new CommandResponse(CommandError.Invalid_parameter);
            }
        }

        /// <summary>
        /// Accepts GPIB addresses 1 to 30. The result of SetGPIBInfo is not checked.
        /// </summary>
        private static CommandResponse SetGPIBAddress(CommandRequest request)
        {
            int v;
            if (request.ParameterInfo.Params.Length > 0
                && int.TryParse(request.ParameterInfo.Params[0], out v)
                && v > 0 && v < 31)
            {
                CommunicationAPI.SetGPIBInfo(v);
                return CommandResponse.Success;
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        private static CommandResponse QueryGPIBAddress(CommandRequest request)
        {
            var gpib = CommunicationAPI.GetGPIBInfo();
            if (gpib != null)
            {
                return new CommandResponse(gpib.Address.ToString());
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Always replies YES.
        /// </summary>
        private static CommandResponse QueryAcquisition(CommandRequest request)
        {
            return new CommandResponse(YES);
        }

        private static CommandResponse QueryOutputFormat(CommandRequest request)
        {
            return new CommandResponse(OutputFormat.ToString());
        }

        private CommandResponse QueryLinearityCorrection(CommandRequest request)
        {

            return new CommandResponse("0");
        }

        private CommandResponse SetLinearityCorrection(CommandRequest request)
        {
            return CommandResponse.Success;
        }


        /// <summary>
        /// Vents first, sets AutozeroState to 2 and returns Success at once. A background task then
        /// checks the manual-zero condition every 500 ms. It zeroes when the condition is met, or
        /// gives up after 60 s or when Autozeroabort cancels it. Every exit sets AutozeroState to 0
        /// and clears the shared token, so the next Autozero creates a new one.
        /// </summary>
        private static CommandResponse SetAutozero(CommandRequest request)
        {
            if(_CancelTokenSource == null)
                _CancelTokenSource = new CancellationTokenSource();

            ControllerAPI.SetVent();  
            AutozeroState = 2;
            Task.Run(() =>
            {
                var st = DateTime.Now;
                bool? setZeroResult = false;
                while (true)
                {
                    Thread.Sleep(500);
                    // Cancel by user
                    if (_CancelTokenSource.IsCancellationRequested)
                    {
                        _CancelTokenSource = null;
                        AutozeroState = 0;
                        return;
                    }

                    // Cancel when timeout
                    if ((DateTime.Now - st).TotalMilliseconds >= 60000)
                    {
                        _CancelTokenSource = null;
                        AutozeroState = 0;
                        return;
                    }

                    if (ControllerAPI.GetIsManaualZeroConditionMatched())
                    {
                        setZeroResult = ControllerAPI.SetZero();
                        AutozeroState = 0;
                        _CancelTokenSource = null;
                        return;
                    }
                }
            });

            return CommandResponse.Success;
        }

        private static CommandResponse QueryAutozero(CommandRequest request)
        {
            // Sends the state as the first of four comma-separated fields: "2,0,0,0" while the
            // polling runs and "0,0,0,0" after it ends, whatever the result.
            return new CommandResponse($"{AutozeroState},0,0,0");
        }

        /// <summary>
        /// ON selects automatic range selection and OFF selects manual, without regard to case. Any
        /// other word still returns Success without a change. Only a missing parameter fails.
        /// </summary>
        private static CommandResponse SetAutorange(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                if (request.ParameterInfo.Params[0].Equals(ON, StringComparison.CurrentCultureIgnoreCase))
                    ControllerAPI.SetRangeSelectionMode(RangeSelectionMode.Auto);
                else if (request.ParameterInfo.Params[0].Equals(OFF, StringComparison.CurrentCultureIgnoreCase))
                    ControllerAPI.SetRangeSelectionMode(RangeSelectionMode.Manual);

                return CommandResponse.Success;
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        private static CommandResponse QueryAutorange(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            // YES only when auto range is on.
            string response = ld.RangeSelectionMode == RangeSelectionMode.Auto ? YES : NO;
            return new CommandResponse(response);
        }

        /// <summary>
        /// Only requests cancellation. The polling task notices it on its next 500 ms check and
        /// then clears the shared token itself.
        /// </summary>
        private CommandResponse AbortAutozero(CommandRequest request)
        {
            if(_CancelTokenSource != null)
                _CancelTokenSource.Cancel();

            return CommandResponse.Success;
        }

        /// <summary>
        /// Cuts the tag to its first 16 characters, so a 20-character tag is stored as 16. The
        /// result of SetProductTag is not checked.
        /// </summary>
        private CommandResponse SetTag(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                var tag = request.ParameterInfo.Params[0];
                if (tag.Length > 16)
                {
                    tag = tag.Substring(0, 16);
                }
                SystemAPI.SetProductTag(tag);
                return CommandResponse.Success;
            }

            return new CommandResponse(CommandError.Invalid_parameter);
        }

        /// <summary>
        /// Returns the host tag from the product info, or Execution_error when no product info is
        /// available.
        /// </summary>
        private CommandResponse QueryTag(CommandRequest request)
        {
            var productInfo = SystemAPI.GetProductInfo();
            if (productInfo != null)
            {
                return new CommandResponse(productInfo.Host.Tag);
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Despite the query form, the reply is the atmospheric module's pressure text while it is
        /// online, otherwise "NO BAROMETER".
        /// </summary>
        private CommandResponse QueryBaroOnline(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            if (ld.ATMIsOnline)
            {
                return new CommandResponse(ld.ATMPM_PValueText);
            }
            else return new CommandResponse("NO BAROMETER");
        }

        /// <summary>
        /// Only channel "A" is accepted, and accepting it changes nothing.
        /// </summary>
        private CommandResponse SetControlChannel(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0 && request.ParameterInfo.Params[0].Equals("A", StringComparison.CurrentCultureIgnoreCase))
            {
                return CommandResponse.Success;
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        private CommandResponse QueryControlChannel(CommandRequest request)
        {
            return new CommandResponse("A");
        }

        /// <summary>
        /// Reports YES only while the controller status is Control.
        /// </summary>
        private CommandResponse QueryControlMode(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();

            if (ld.ControlStatus == ControllerRunningStatus.Control)
            {
                return new CommandResponse(YES);
            }
            else
            {
                return new CommandResponse(NO);
            }
        }

        /// <summary>
        /// Starts control with no parameter and does not check the result of SetControl.
        /// </summary>
        private CommandResponse SetControlMode(CommandRequest request)
        {
            ControllerAPI.SetControl();
            return CommandResponse.Success;
        }

        /// <summary>
        /// Multiplies metric heights by 0.3937 to report them in inches. For example, 100 cm is
        /// reported as 39.37. Imperial heights are returned as stored.
        /// </summary>
        private CommandResponse QueryHeight(CommandRequest request)
        {
            var hc = ControllerAPI.GetControlSetupInfo().HeightCorrection;
            if (hc.IsMetric)
                return new CommandResponse((hc.Height * 0.3937).ToString());
            else
                return new CommandResponse(hc.Height.ToString());
        }

        /// <summary>
        /// Unlike HeadHeight, this turns height correction on, selects imperial units and has no
        /// range check. Density, gravity and temperature are kept.
        /// </summary>
        private CommandResponse SetHeight(CommandRequest request)
        {
            double height;
            if (request.ParameterInfo.Params.Length > 0
                && double.TryParse(request.ParameterInfo.Params[0], out height))
            {
                var hc = ControllerAPI.GetControlSetupInfo().HeightCorrection;
                hc.Height = height;
                ControllerAPI.SetHeightCorrection(true, false, height, hc.Density, hc.Gravity, hc.Temperature, hc.TemperatureUnitId);
                return CommandResponse.Success;
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the lower target limit text with a leading space.
        /// </summary>
        private CommandResponse QueryControlLowerLimit(CommandRequest request)
        {
            var tg = ControllerAPI.GetControlSetupInfo().TargetLimit;
            return new CommandResponse(CPCFormat(tg.LrvText));
        }

        /// <summary>
        /// The parsed value, though named urv, is the new lower limit. It must lie between the
        /// fixed LowerLimit and UpperLimit bounds and not above the current upper limit. For
        /// example, with bounds 0 to 100 and an upper limit of 80, 90 gives Parameter_error and 10
        /// is accepted. Accepting it also turns the target limit on.
        /// </summary>
        private CommandResponse SetControlLowerLimit(CommandRequest request)
        {
            bool setReallyResult = false;
            var tg = ControllerAPI.GetControlSetupInfo().TargetLimit;
            double urv;
            if (request.ParameterInfo.Params.Length > 0
                && double.TryParse(request.ParameterInfo.Params[0], out urv))
            {
                var setupInfo = ControllerAPI.GetControlSetupInfo();
                if ((urv < setupInfo.TargetLimit.LowerLimit || urv > setupInfo.TargetLimit.UpperLimit)
                    || urv > setupInfo.TargetLimit.Urv)
                {
                    return new CommandResponse(ExecutionError.Parameter_error);
                }

                tg.Lrv = urv;
                tg.Enabled = true;
                setReallyResult = ControllerAPI.SetTargetLimit(tg);
            }

            return setReallyResult ? CommandResponse.Success
                : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Reports YES only while the controller status is Measure.
        /// </summary>
        private CommandResponse QueryMeasure(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();

            if (ld.ControlStatus == ControllerRunningStatus.Measure)
            {
                return new CommandResponse(YES);
            }
            else
            {
                return new CommandResponse(NO);
            }
        }

        /// <summary>
        /// Switches to measure mode and returns Success without checking the call.
        /// </summary>
        private CommandResponse SetMeasure(CommandRequest request)
        {
            ControllerAPI.SetMeasure();
            return CommandResponse.Success;
        }

        /// <summary>
        /// Returns the enum name of the live controller status.
        /// </summary>
        private CommandResponse QueryMode(CommandRequest request)
        {
            return new CommandResponse(ControllerAPI.GetLiveData().ControlStatus.ToString());
        }

        /// <summary>
        /// Accepts MEASURE, CONTROL or VENT without regard to case. Any other word gives
        /// Invalid_parameter.
        /// </summary>
        private CommandResponse SetMode(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                var mode = request.ParameterInfo.Params[0];
                if (mode.Equals("MEASURE", StringComparison.CurrentCultureIgnoreCase))
                {
                    ControllerAPI.SetMeasure();
                    return CommandResponse.Success;
                }
                else if (mode.Equals("CONTROL", StringComparison.CurrentCultureIgnoreCase))
                {
                    ControllerAPI.SetControl();
                    return CommandResponse.Success;
                }
                else if (mode.Equals("VENT", StringComparison.CurrentCultureIgnoreCase))
                {
                    ControllerAPI.SetVent();
                    return CommandResponse.Success;
                }
            }

            return new CommandResponse(CommandError.Invalid_parameter);
        }

        /// <summary>
        /// Maps the pressure type to "Gauge" or "Absolute". Any other type gives the literal string
        /// "Unkown".
        /// </summary>
        private CommandResponse QueryPressureType(CommandRequest request)
        {
            var ld = ControllerAPI.GetNngLiveData();
            
            if (ld.PType == PressureType.Gauge)
                return new CommandResponse("Gauge");
            else if (ld.PType == PressureType.Absolute)
                return new CommandResponse("Absolute");
            else
                return new CommandResponse("Unkown");
        }

        /// <summary>
        /// Gauge is always accepted. Absolute is accepted only when GetEnableSetPType allows it,
        /// otherwise the command gives Execution_error.
        /// </summary>
        private CommandResponse SetPressureType(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                string pressType = request.ParameterInfo.Params[0];
                if (pressType.Equals("Gauge", StringComparison.CurrentCultureIgnoreCase))
                {
                    ControllerAPI.SetPressureType(PressureType.Gauge);
                    return CommandResponse.Success;
                }
                else if (pressType.Equals("Absolute", StringComparison.CurrentCultureIgnoreCase) && ControllerAPI.GetEnableSetPType())
                {
                    ControllerAPI.SetPressureType(PressureType.Absolute);
                    return CommandResponse.Success;
                }
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the highest value in the statistics with three decimals, so 12.3456 becomes
        /// "12.346".
        /// </summary>
        private CommandResponse QueryPeakMax(CommandRequest request)
        {
            var ld = ControllerAPI.GetNngLiveData();
            return new CommandResponse(ld.StatisticsInfo.MaxValue.ToString("F3"));
        }

        /// <summary>
        /// Returns the lowest value in the statistics with three decimals.
        /// </summary>
        private CommandResponse QueryPeakMin(CommandRequest request)
        {
            var ld = ControllerAPI.GetNngLiveData();
            return new CommandResponse(ld.StatisticsInfo.MinValue.ToString("F3"));
        }

        private CommandResponse QueryMaxRange(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            return new CommandResponse(ld.URV.ToString());
        }

        private CommandResponse QueryMinRange(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            return new CommandResponse(ld.LRV.ToString());
        }

        /// <summary>
        /// Accepts 4 to 7 digits and applies them to the range currently shown in the live data.
        /// </summary>
        private CommandResponse SetResolution(CommandRequest request)
        {
            bool setRealResult = false;
            int resolution;
            if (request.ParameterInfo.Params.Length > 0
                && int.TryParse(request.ParameterInfo.Params[0], out resolution)
                && resolution >= 4 && resolution < 8)
            {
                var ld = ControllerAPI.GetLiveData();
                setRealResult = ModuleAPI.SetRangeResolution(ld.RangeId, resolution);
            }

            return setRealResult ? CommandResponse.Success
                : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the live digit count. Decpt?, Resolution? and Rdecpt? all use this handler.
        /// </summary>
        private CommandResponse QueryResolution(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            return new CommandResponse(ld.Digits.ToString());
        }

        /// <summary>
        /// "1", "P" or "PRIMARY" selects module index 2, and "2", "S" or "SECONDARY" selects index
        /// 3. The module must be online. Range selection is switched to manual, and the selected
        /// index is the module index times 10 plus 1, so 21 for primary and 31 for secondary.
        /// </summary>
        private CommandResponse SetActiveSensor(CommandRequest request)
        {
            bool result = false;
            if (request.ParameterInfo.Params.Length > 0)
            {
                var sn = request.ParameterInfo.Params[0];
                if (sn.Equals("1") || sn.Equals("P", StringComparison.CurrentCultureIgnoreCase) ||
                    sn.Equals("PRIMARY", StringComparison.CurrentCultureIgnoreCase))
                {
                    var module = ModuleAPI.GetModuleInfoByIndex(2);
                    if (module != null && module.IsOnline)
                    {
                        ControllerAPI.SetRangeSelectionMode(RangeSelectionMode.Manual);
                        result = ControllerAPI.SetRangeSelectedIndex(2 * 10 + 1);
                    }
                }
                else if (sn.Equals("2") || sn.Equals("S", StringComparison.CurrentCultureIgnoreCase) ||
                    sn.Equals("SECONDARY", StringComparison.CurrentCultureIgnoreCase))
                {
                    var module = ModuleAPI.GetModuleInfoByIndex(3);
                    if (module != null && module.IsOnline)
                    {
                        ControllerAPI.SetRangeSelectionMode(RangeSelectionMode.Manual);
                        result = ControllerAPI.SetRangeSelectedIndex(3 * 10 + 1);
                    }
                }
            }

            return result ? CommandResponse.Success
                : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Replies "SN " followed by the id of the current pressure module.
        /// </summary>
        private CommandResponse QuerySensorID(CommandRequest request)
        {
            var pmInfo = ModuleAPI.GetCurrentPM();
            var productInfo = SystemAPI.GetProductInfo();
            var ver = productInfo.Modules.FirstOrDefault(o => o.PMType == pmInfo.PMType).Version;
            return new CommandResponse($"SN {pmInfo.Id}");
        }

        /// <summary>
        /// The setpoint must lie within the Lrv and Urv of the target info and is set in the target
        /// info's unit. A value out of range or that doesn't parse gives the same Execution_error
        /// as a failed write.
        /// </summary>
        internal CommandResponse SetSetpoint(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            var tr = ControllerAPI.GetTargetInfo();
            double v;
            if (request.ParameterInfo.Params.Length > 0
                && double.TryParse(request.ParameterInfo.Params[0], out v))
            {
                if (v >= tr.Lrv && v <= tr.Urv)
                {
                    var setResult = ControllerAPI.SetTarget(v, tr.UnitId, false);
                    return setResult.IsSuccess ? CommandResponse.Success
                        : new CommandResponse(ExecutionError.Execution_error);
                }
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the live target value text as the controller formats it.
        /// </summary>
        internal CommandResponse QuerySetpoint(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            return new CommandResponse(ld.TargetValueText);
        }

        /// <summary>
        /// Reports YES while the live data marks the reading as stable.
        /// </summary>
        private CommandResponse QueryStable(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();

            return ld.IsStabled ? new CommandResponse(YES) : new CommandResponse(NO);
        }

        /// <summary>
        /// Changes the stability time to the integer given and turns stability on. The percentage
        /// window, value and unit are copied from the current setup. Success is returned without
        /// checking SetStability.
        /// </summary>
        private CommandResponse SetStableTime(CommandRequest request)
        {
            int time;
            if (request.ParameterInfo.Params.Length > 0
                && int.TryParse(request.ParameterInfo.Params[0], out time))
            {
                var setupInfo = ControllerAPI.GetControlSetupInfo();
                ControllerAPI.SetStability(
                    true,
                    setupInfo.Stability.StabilityValueInPercent,
                    setupInfo.Stability.StabilityValue,
                    setupInfo.Stability.StabilityUnitId,
                    time);
                
                return CommandResponse.Success;
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the stability time as a bare number.
        /// </summary>
        private CommandResponse QueryStableTime(CommandRequest request)
        {
            var setupInfo = ControllerAPI.GetControlSetupInfo();
            if (setupInfo != null)
            {
                return new CommandResponse($"{setupInfo.Stability.StabilityTime}");
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Changes only the percentage window and turns stability on, keeping the value, unit and
        /// time.
        /// </summary>
        private CommandResponse SetStableWin(CommandRequest request)
        {
            double win;
            if (request.ParameterInfo.Params.Length > 0
                && double.TryParse(request.ParameterInfo.Params[0], out win))
            {
                var setupInfo = ControllerAPI.GetControlSetupInfo();
                ControllerAPI.SetStability(
                    true,
                    win,
                    setupInfo.Stability.StabilityValue,
                    setupInfo.Stability.StabilityUnitId,
                    setupInfo.Stability.StabilityTime);

                return CommandResponse.Success;
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the percentage window followed by " %FS", such as "0.02 %FS".
        /// </summary>
        private CommandResponse QueryStableWin(CommandRequest request)
        {
            var setupInfo = ControllerAPI.GetControlSetupInfo();
            if (setupInfo != null)
            {
                return new CommandResponse($"{setupInfo.Stability.StabilityValueInPercent} %FS");
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Moves one step back, with no parameter and no check of the result.
        /// </summary>
        private CommandResponse StepPresvious(CommandRequest request)
        {
            ControllerAPI.SetMoveToThePrevious();
            return CommandResponse.Success;
        }

        /// <summary>
        /// Moves one step forward, with no parameter and no check of the result.
        /// </summary>
        private CommandResponse StepNext(CommandRequest request)
        {
            ControllerAPI.SetMoveToTheNext();
            return CommandResponse.Success;
        }

        /// <summary>
        /// Returns the live step as the formatted step text.
        /// </summary>
        private CommandResponse QueryStep(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            
            return new CommandResponse(ld.ManualStepInfo.ValueStep.ValueStepText);
        }

        /// <summary>
        /// Resolves the unit the same way as SetBaroUnits. A 1-based index into
        /// CPCUnitList.PRESSURE_UNITS is used first, and any other text is looked up by name. The
        /// unit is applied to the current range, and Success does not depend on the result of
        /// SetCurrentRangeUnit.
        /// </summary>
        private CommandResponse SetUnit(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                var val = request.ParameterInfo.Params[0];
                string unitName = val;
                PressureUnit pressureUnit = null;

                if (int.TryParse(val, out int unitNameI) && unitNameI < CPCUnitList.PRESSURE_UNITS.Length + 1 && unitNameI > 0)
                {
                    pressureUnit = CPCUnitList.PRESSURE_UNITS[unitNameI - 1].Item3;
                }
                else
                {
                    pressureUnit = Units.GetUnitByName(unitName) as PressureUnit;
                }

                if (pressureUnit != null)
                {
                    ModuleAPI.SetCurrentRangeUnit(pressureUnit.Id);
                    return CommandResponse.Success;
                }
            }

            return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the live unit text with a leading space.
        /// </summary>
        private CommandResponse QueryUnit(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            return new CommandResponse(CPCFormat(ld.UnitText));
        }

        /// <summary>
        /// Applies the same bounds check as SetControlLowerLimit, but rejects values below the
        /// current lower limit. It does not change the enabled flag of the target limit.
        /// </summary>
        private CommandResponse SetControlUpperLimit(CommandRequest request)
        {
            bool setReallyResult = false;
            var tg = ControllerAPI.GetControlSetupInfo().TargetLimit;
            double urv;
            if (request.ParameterInfo.Params.Length > 0
                && double.TryParse(request.ParameterInfo.Params[0], out urv))
            {
                var setupInfo = ControllerAPI.GetControlSetupInfo();
                if ((urv < setupInfo.TargetLimit.LowerLimit || urv > setupInfo.TargetLimit.UpperLimit)
                    || urv < setupInfo.TargetLimit.Lrv)
                {
                    return new CommandResponse(ExecutionError.Parameter_error);
                }

                tg.Urv = urv;
                setReallyResult = ControllerAPI.SetTargetLimit(tg);
            }
            else
            {
                return new CommandResponse(CommandError.Invalid_parameter);
            }

            return setReallyResult ? CommandResponse.Success
                : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Returns the upper target limit text with a leading space.
        /// </summary>
        private CommandResponse QueryControlUpperLimit(CommandRequest request)
        {
            var tg = ControllerAPI.GetControlSetupInfo().TargetLimit;
            return new CommandResponse(CPCFormat(tg.UrvText));
        }

        /// <summary>
        /// The only vent path here that reports a failed SetVent as Execution_error.
        /// </summary>
        private CommandResponse SetVent(CommandRequest request)
        {
            if (ControllerAPI.SetVent())
                return CommandResponse.Success;
            else
                return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// Reports YES only while the controller status is Vent.
        /// </summary>
        private CommandResponse QueryIsVent(CommandRequest request)
        {
            var ld = ControllerAPI.GetLiveData();
            string response = ld.ControlStatus == ControllerRunningStatus.Vent ? YES : NO;
            return new CommandResponse(response);
        }

        /// <summary>
        /// Runs the same vent-then-poll zero sequence as SetAutozero and shares its cancellation
        /// token. It does not set AutozeroState to 2 at the start, and it sets it to 0 only when
        /// zeroing runs. So Autozero? does not show this sequence running, and after a cancel or
        /// timeout it still reports whatever state the last Autozero run left.
        /// </summary>
        private CommandResponse SetQuerySingleCalibrationPoint(CommandRequest request)
        {
            if(_CancelTokenSource == null)
                _CancelTokenSource = new CancellationTokenSource();

            ControllerAPI.SetVent();
            Task.Run(() =>
            {
                var st = DateTime.Now;
                bool? setZeroResult = false;
                while (true)
                {
                    Thread.Sleep(500);
                    // Cancel by user
                    if (_CancelTokenSource.IsCancellationRequested)
                    {
                        _CancelTokenSource = null;
                        return;
                    }

                    // Cancel when timeout
                    if ((DateTime.Now - st).TotalMilliseconds >= 60000)
                    {
                        _CancelTokenSource = null;
                        return;
                    }

                    if (ControllerAPI.GetIsManaualZeroConditionMatched())
                    {
                        setZeroResult = ControllerAPI.SetZero();
                        AutozeroState = 0;
                        _CancelTokenSource = null;
                        return;
                    }
                }
            });

            return CommandResponse.Success;
        }

        /// <summary>
        /// The query form of Zero always returns Access_not_allowed.
        /// </summary>
        private CommandResponse QuerySingleCalibrationPoint(CommandRequest request)
        {
            return new CommandResponse(CommandError.Access_not_allowed);
        }


    }
}
