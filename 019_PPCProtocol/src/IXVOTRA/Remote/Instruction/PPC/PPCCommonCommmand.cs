/*
 * Makes a Processor answer a pressure controller's text command set. Initialize empties the
 * processor's command table and binds each header pattern to a static handler. Each handler reads
 * live data or setup through ControllerAPI, SystemAPI, ModuleAPI or CommunicationAPI, acts on it,
 * and returns a CommandResponse holding reply text or an error. Handlers share three static
 * values: the Processor, used for its error stack; the decreasePressureSlow flag, set by DS and
 * read by !PR; and one vent timer, which SetVent arms and which SetPressure and SetVent stop. Many
 * headers are bound to AlwaysSuccess and only acknowledge.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.ExtensionInterface;
using IXVOTRA.NngComm.BusinessModel.SysData;
using PPC.Protocol;
using System;
using System.Linq;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Obdalio.Core;

namespace IXVOTRA.Remote.Instruction.PPC
{
    public partial class PPCCommonCommmand
    {
        /// <summary>
        /// Processor saved by Initialize and read only by the error-stack handlers. While it is
        /// null, ClearStatus does nothing and QueryErrorMessage replies with a null message.
        /// </summary>
        private static Processor s_SCPIEntity = null;

        /// <summary>
        /// Snapshot passed to the vent timer as its state object. SetVent fills it with the
        /// controller mode and slew rate in force before venting, and OnVentDone restores them from
        /// it when the timer fires.
        /// </summary>
        public class VentParameter
        {
            public VentParameter()
            { 

            }
            /// <summary>
            /// Checked by OnVentDone to decide whether to issue the final vent. SetVent always sets
            /// it to true.
            /// </summary>
            public bool IsVent { get; set; }

            /// <summary>
            /// Controller mode taken from live data before SetVent switches to Custom. OnVentDone
            /// switches back to it.
            /// </summary>
            public ControlWorkingPattern Mode { get; set; }


            /// <summary>
            /// Slew rate from the setup before SetVent forces the maximum rate. OnVentDone
            /// reapplies it only when Mode is Custom.
            /// </summary>
            public NngSlewRate SlewRate { get; set; }
        }


        /// <summary>
        /// Set by the DS handler, where only the trimmed text 1 turns it on. While it is true, each
        /// !PR query also lowers the target by 5 percent.
        /// </summary>
        internal static bool decreasePressureSlow = false;
        /// <summary>
        /// The one vent timer shared by all calls, null until the first VENT 1. SetVent disposes
        /// and replaces it. SetPressure and a later VENT 1 stop it with Change(-1, -1), which keeps
        /// a pending OnVentDone from restoring the old mode after a new target has been set.
        /// </summary>
        private static System.Threading.Timer timer = null;
        public PPCCommonCommmand()
        { 

        }

        /// <summary>
        /// Clear runs first, so a second Initialize replaces the registrations instead of adding to
        /// them. The four common headers are added next, then Initialize_Pressure adds the pressure
        /// set.
        /// </summary>
        public static void Initialize(Processor _Entity)
        {
            // Stored before registration so the ERR? and *CLS handlers can reach the error
            // manager.
            s_SCPIEntity = _Entity;
            _Entity.Commands.Clear();
            _Entity.Commands.AddCommand(
               new PPCCommand("*IDN?", QueryIdentification),
               new PPCCommand("*RST", Reset),
               new PPCCommand("*CLS", ClearStatus),
               new PPCCommand("ERR?", QueryErrorMessage)
               );

            Initialize_Pressure(_Entity);
        }

        private static CommandResponse QueryErrorMessage(CommandRequest request)
        {
            // Reads the message from the stored processor's error manager. Before Initialize has
            // run, the response carries null.
            string errorMessage = s_SCPIEntity?.ErrorMgr.PopErrorStack();
            return new CommandResponse(errorMessage);
        }

        private static CommandResponse QueryIdentification(CommandRequest request)
        {
            // Fixed identification text; nothing in it is read from the controller.
            return new CommandResponse("DPI, PPC4, 00000, V0.0.0.0");
        }

        private static CommandResponse Reset(CommandRequest request)
        {
            // Acknowledges *RST without changing any controller state.
            return CommandResponse.Success;
        }

        private static CommandResponse ClearStatus(CommandRequest request)
        {
            // Empties the error stack that ERR? reads from; this does nothing before Initialize.
            s_SCPIEntity?.ErrorMgr.ClearErrorStack();
            return CommandResponse.Success;
        }

        /// <summary>
        /// In each pattern, the &lt;name&gt; parts line up with the entries that handlers read from
        /// ParameterInfo.Params in order. A bracketed range such as [1-2] is what handlers read
        /// back as the header's numeric suffix.
        /// </summary>
        public static void Initialize_Pressure(Processor _Entity)
        {
            _Entity.Commands.AddCommand(new PPCCommand("DEVICE?", GetDevice));
            _Entity.Commands.AddCommand(new PPCCommand("DEVICE <device>", SetDevice));
            // ABORT stops control by switching the controller to measure mode.
            _Entity.Commands.AddCommand(new PPCCommand("ABORT", SetStopControl));
            _Entity.Commands.AddCommand(new PPCCommand("ARANGE <range>,<unit>,<type>", SetRange));
            _Entity.Commands.AddCommand(new PPCCommand("ARANGE?", QueryRange));
            _Entity.Commands.AddCommand(new PPCCommand("ATM?", QueryATM));

            // AUTOPURGE reads and writes the CPS output mode of the extension interface.
            _Entity.Commands.AddCommand(new PPCCommand("AUTOPURGE?", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("AUTOPURGE <state>", SetAutoPurge));
            // Headers bound to AlwaysSuccess accept their parameters and reply with success
            // without touching the controller.
            _Entity.Commands.AddCommand(new PPCCommand("AUTOVAC?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("AUTOVAC <state>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("AUTOZERO?", QueryAutoZero));
            _Entity.Commands.AddCommand(new PPCCommand("AUTOZERO <state>", SetAutoZero));
            _Entity.Commands.AddCommand(new PPCCommand("CALAMB <adder>,<mult>,<CalDate>", AlwaysSuccess));
            // Both COM[1-2] handlers act only for suffix 1; COM2 just replies with success.
            _Entity.Commands.AddCommand(new PPCCommand("COM[1-2]?", QuerySystemRS232));
            _Entity.Commands.AddCommand(new PPCCommand("COM[1-2] <baud>,<parity>,<data>,<stop>", SetSystemRS232));
            _Entity.Commands.AddCommand(new PPCCommand("DATE?", QueryDate));
            _Entity.Commands.AddCommand(new PPCCommand("DATE <date>", SetDate));
            // DF 1 sets the target to zero, and DF 0 drops to measure mode.
            _Entity.Commands.AddCommand(new PPCCommand("DF <state>", SetPressureFastDowm));
            _Entity.Commands.AddCommand(new PPCCommand("DISPUNCn", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("DISPUNCn <state>", AlwaysSuccess));
            // DP and IP move the current target by a relative step. DS only switches the step-down
            // that !PR performs.
            _Entity.Commands.AddCommand(new PPCCommand("DP <value>", DecreasePressureSlowly));
            _Entity.Commands.AddCommand(new PPCCommand("DRV[1-2]?", QueryDrivePort));
            _Entity.Commands.AddCommand(new PPCCommand("DRV[1-2] <state>", SetDrivePort));
            _Entity.Commands.AddCommand(new PPCCommand("DS", DecreasePressureSlow));
            // GPIB?, HEAD?, ID, IF, IS, L2, L3, LL, MEM and MMODE are all answered by
            // QueryAutoPurge. Each therefore replies with the CPS output-mode state as 1 or 0.
            _Entity.Commands.AddCommand(new PPCCommand("GPIB?", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("GPIB <addr>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("HEAD?", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("HEAD <h>,<u>,<f>", AlwaysSuccess));
            // HS? reports stability as a value in MPa, while HS% sets it as a percentage.
            _Entity.Commands.AddCommand(new PPCCommand("HS?", GetHS));
            _Entity.Commands.AddCommand(new PPCCommand("HS%", SetHS));
            _Entity.Commands.AddCommand(new PPCCommand("ID", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("ID <state>", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("IF", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("IF <state>", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("IP <state>", IncreasePressure));
            _Entity.Commands.AddCommand(new PPCCommand("IS", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("IS <state>", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("L2", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("L3", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("LL", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("LL <state>", QueryAutoPurge));
            // LOCAL unlocks the instrument screen and REMOTE locks it.
            _Entity.Commands.AddCommand(new PPCCommand("LOCAL", SetLocal));
            _Entity.Commands.AddCommand(new PPCCommand("REMOTE", SetRemote));
            _Entity.Commands.AddCommand(new PPCCommand("MEM <state>", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("MEM?", QueryAutoPurge));
            // MODE only echoes its parameter back.
            _Entity.Commands.AddCommand(new PPCCommand("MODE", SetMode));
            _Entity.Commands.AddCommand(new PPCCommand("MMODE <state>", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("MMODE?", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("MMODE <state>", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("MMODE?", QueryAutoPurge));
            _Entity.Commands.AddCommand(new PPCCommand("NVENT <state>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("NVENT?", AlwaysSuccess));

            _Entity.Commands.AddCommand(new PPCCommand("PASSTHRU <state>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("PASSTHRU?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("PCAL:IH <adder>,<mult>,<CalDate>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("PCAL:IH?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("PCAL:IL <adder>,<mult>,<CalDate>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("PCAL:IL?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("PCALUNC:IH <Reading>,<Span>,<Scale>,<Head>,<StabAZon>,<StabAZoff>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("PCALUNC:IH?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("PCALUNC:IL <Reading>,<Span>,<Scale>,<Head>,<StabAZon>,<StabAZoff>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("PCALUNC:IL?", AlwaysSuccess));
            // !PR returns the pressure in Pa and can also step the target down when DS is on. PR
            // returns a padded ready flag with the value in the current unit.
            _Entity.Commands.AddCommand(new PPCCommand("!PR", GetPressureValue));
            _Entity.Commands.AddCommand(new PPCCommand("PR", GetNextAvailablePressure));
            // PS sets an absolute target in the live unit; PSF and PSS only acknowledge.
            _Entity.Commands.AddCommand(new PPCCommand("PS <target>", SetPressure));
            _Entity.Commands.AddCommand(new PPCCommand("PSF <target>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("PSS <target>", AlwaysSuccess));
          
            _Entity.Commands.AddCommand(new PPCCommand("QPRR?", AlwaysSuccess));
            // RANGE reports the upper range value converted to kPa.
            _Entity.Commands.AddCommand(new PPCCommand("RANGE", GetRange));
            _Entity.Commands.AddCommand(new PPCCommand("RATE?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("RATE <para>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("READYCK?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("READYCK <para>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("RES?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("RES <para>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("RESET", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("RETURN", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("RPT[1:4]?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("SCRSAV?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("SCRSAV <para>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("SN?", AlwaysSuccess));
            // SR reports the ready flag, and STAT always reports 0.
            _Entity.Commands.AddCommand(new PPCCommand("SR", GetReadyState));
            _Entity.Commands.AddCommand(new PPCCommand("SS%?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("SS% <para>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("SS?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("SS <para>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("STAT", GetControlState));
            _Entity.Commands.AddCommand(new PPCCommand("TIME?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("TIME <para>", AlwaysSuccess));

            _Entity.Commands.AddCommand(new PPCCommand("TIMEFMT?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("TIMEFMT <para>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("TP?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("UCOEF?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("UDU[1-5]?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("UDU[1-5] <label>,<ucoef>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("UL?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("UL <para>", AlwaysSuccess));
            // UNIT carries the unit name and the pressure-type letter in one token, for example
            // KCM2a.
            _Entity.Commands.AddCommand(new PPCCommand("UNIT", SetUnit));
            _Entity.Commands.AddCommand(new PPCCommand("VAC?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("VAC <para>", AlwaysSuccess));
            // VENT 1 lowers the target, then vents after a delay; any other value switches to
            // measure mode.
            _Entity.Commands.AddCommand(new PPCCommand("VENT <para>", SetVent));
            // VER, VALVE and VOL reply with fixed text.
            _Entity.Commands.AddCommand(new PPCCommand("VER", GetVersion));
            _Entity.Commands.AddCommand(new PPCCommand("VALVE", GetValve));
            _Entity.Commands.AddCommand(new PPCCommand("VOL", GetVol));

            _Entity.Commands.AddCommand(new PPCCommand("ZOFFSET[1-2]", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("ZOFFSET[1-2] <para>,<para>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("ZOFFSET:IH <para>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("ZOFFSET:IL <para>", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("ZOFFSET:IH?", AlwaysSuccess));
            _Entity.Commands.AddCommand(new PPCCommand("ZOFFSET:IL?", AlwaysSuccess)); 
        }

        /// <summary>
        /// The single parameter joins a unit name and a trailing type letter. The last character
        /// selects absolute for a or A and gauge for any other letter, and the rest is looked up as
        /// a unit name. For example, KCM2a gives tType 'a' and punit KCM2. That name is looked up
        /// as kgf/cm2 and echoed back as "KCM2 a". An unknown unit changes nothing and still gets a
        /// fixed reply.
        /// </summary>
        private static CommandResponse SetUnit(CommandRequest request)
        {
            // UNIT <pressure unit>,<type>
            string[] para = request.ParameterInfo.Params;
            LiveData middledata = ControllerAPI.GetLiveData();
            // At least two characters are needed so a unit name remains after the type letter is
            // taken off.
            if (para.Length ==0 || para[0].Length <=1)
            {
                return new CommandResponse(ExecutionError.Parameter_error);
            }

            char tType = para[0].Trim()[para[0].Length - 1];
            string punit = para[0].Trim().Substring(0, para[0].Length - 1);
            // koi keeps the protocol spelling for a unit whose lookup name differs, so the reply
            // shows KCM2 instead of kgf/cm2.
            string koi = string.Empty;
            if (punit.Equals("KCM2", StringComparison.CurrentCultureIgnoreCase))
            {
                punit = "kgf/cm2";
                koi = "KCM2";
            }

            PressureUnit selectedUnit = Units.GetUnitByName(punit) as PressureUnit;
            if (selectedUnit != null)
            {
                // The resolution of the current range, found by its id in live data, is set to 7
                // before the unit changes.
                ModuleAPI.SetRangeResolution(middledata.RangeId, 7);
                ModuleAPI.SetCurrentRangeUnit(selectedUnit.Id);
                if (tType == 'a' || tType == 'A')
                {
                    ControllerAPI.SetPressureType(PressureType.Absolute);
                }
                else
                {
                    ControllerAPI.SetPressureType(PressureType.Gauge);
                }
                //unit返回值有两个特殊的需要转换 kgf/cm2-》 ‘KCM2’；转大写
                return new CommandResponse($"{(koi == string.Empty ? punit : koi) } {tType}");
            }
            else
            {
                return new CommandResponse($"Mpa a");
            }

        }
        /// <summary>
        /// 设置压力值
        /// </summary>
        private static CommandResponse SetPressure(CommandRequest request)
        {
            string[] para = request.ParameterInfo.Params;
            LiveData middledata = ControllerAPI.GetLiveData();
            // The target is taken in the current live unit. The reply echoes the parameter text as
            // sent, not the parsed number, followed by the unit name and a or g.
            if (para.Length > 0 && float.TryParse(para[0], out float v))
            {
                // Stops a pending vent restore, so OnVentDone cannot switch the mode back after
                // this new target.
                if (timer != null) timer.Change(-1, -1);
                ControllerAPI.SetTarget(v, middledata.UnitID);
                string unit = middledata.UnitName;
                // kgf/cm2 is reported as KCM2, as in the PR, IP and DP replies.
                if (unit.Equals("kgf/cm2", StringComparison.CurrentCultureIgnoreCase))
                {
                    unit = "KCM2";
                }
                return new CommandResponse($"{para[0]} {unit} {(middledata.PType == PressureType.Absolute ? "a" : "g")}");
            }
            else
            {
                return new CommandResponse(ExecutionError.Parameter_error);
            }

        }
        /// <summary>
        ///  下一个可用压力点
        /// </summary>
        private static CommandResponse GetNextAvailablePressure(CommandRequest request)
        {
            // The reply is the ready flag padded to three characters, followed by value, unit and
            // type letter right-aligned in 17 characters. For example, a stable 100.5 kPa gauge
            // reading gives "R  " plus "       100.5 kPag". PadLeft leaves text longer than 17
            // characters unchanged.
            LiveData para = ControllerAPI.GetLiveData();
            string nr = "NR";
            if (para.IsStabled)
            {
                nr = "R";
            }
            string type = para.PType == PressureType.Absolute ? "a" : "g";
            string unit = para.UnitName;
            if (unit.Equals("kgf/cm2", StringComparison.CurrentCultureIgnoreCase))
            {
                unit = "KCM2";
            }
            return new CommandResponse(nr.PadRight(3) + $"{para.Value} {unit}{type}".PadLeft(17));
        }
        /// <summary>
        /// Echoes the first parameter as MODE=...; the controller mode is not changed.
        /// </summary>
        private static CommandResponse SetMode(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                return new CommandResponse($"MODE={request.ParameterInfo.Params[0]}");
            }
            else
            {
                return new CommandResponse(ExecutionError.Parameter_error);
            }
        }
        /// <summary>
        /// The percentage is accepted only within the lower and upper percent limits of the current
        /// stability setup, both limits included. A value outside them, or one that does not parse,
        /// gives a parameter error. For example, with limits 0.001 and 1, HS% 0.5 switches to
        /// Custom, stores 0.5 percent and replies "0.5 %".
        /// </summary>
        private static CommandResponse SetHS(CommandRequest request)
        {
            string[] para = request.ParameterInfo.Params;
            if (para.Length > 0 && float.TryParse(para[0], out float v))
            {
                NngControlSetupInfo NngControlSetupInfo = ControllerAPI.GetControlSetupInfo();
                var curControll = NngControlSetupInfo.Stability;
                double stabilityValueInPercentLower = (double)curControll.StabilityValueInPercentLower;
                double stabilityValueInPercentUpper = (double)curControll.StabilityValueInPercentUpper;
                if (v >= stabilityValueInPercentLower && v <= stabilityValueInPercentUpper)
                {
                    // Switches to Custom mode before the percent stability is written.
                    ControllerAPI.SetControllerMode(ControlWorkingPattern.Custom);
                    // The setup object from GetControlSetupInfo is edited in place and handed back
                    // through SetStability. Only the percent flag and the percent value are
                    // changed on it.
                    curControll.IsStabilityValueInPercent = true;
                    curControll.StabilityValueInPercent = v;
                    ControllerAPI.SetStability(curControll);
                    return new CommandResponse($"{para[0]} %");
                }
            }
            return new CommandResponse(ExecutionError.Parameter_error);
        }
        /// <summary>
        /// Always replies in MPa with five decimals. In percent mode it reports the span of the
        /// current range, |URV - LRV|, converted from the live unit. Otherwise it converts the
        /// stored stability value from the stability's own unit. For example, a 0 to 2000 kPa range
        /// in percent mode gives "2.00000 MPa".
        /// </summary>
        private static CommandResponse GetHS(CommandRequest request)
        {
            LiveData leveldata = ControllerAPI.GetLiveData();
            NngControlSetupInfo NngControlSetupInfo = ControllerAPI.GetControlSetupInfo();
            double value;

            if (NngControlSetupInfo.Stability.IsStabilityValueInPercent)
            {
                var currentUnit = Units.GetUnitById(leveldata.UnitID) as PressureUnit;
                value = Unit.Convert(Math.Abs(leveldata.URV - leveldata.LRV), currentUnit, PressureUnit.MPa);
            }
            else
            {
                var currentUnit = Units.GetUnitById(NngControlSetupInfo.Stability.StabilityUnitId) as PressureUnit;
                value = Unit.Convert(NngControlSetupInfo.Stability.StabilityValue, currentUnit, PressureUnit.MPa);
            }
            return new CommandResponse($"{value:f5} MPa");
        }
        private static CommandResponse DecreasePressureSlow(CommandRequest request)
        {
            // Only the exact text 1, after trimming, turns the step-down on. Any other value, such
            // as 0 or 2, turns it off. The reply echoes the raw parameter.
            string[] para = request.ParameterInfo.Params;
            if (para.Length > 0)
            {
                decreasePressureSlow = para[0].Trim() == "1";
                return new CommandResponse($"DS={para[0]}");
            }
            else
            {
                return new CommandResponse(ExecutionError.Parameter_error);
            }
        }
        /// <summary>
        /// 获取量程范围
        /// </summary>
        private static CommandResponse GetRange(CommandRequest request)
        {
            // Converts the live upper range value from the current unit to kPa. It adds a leading
            // space and the kPaa suffix whatever the pressure type is.
            LiveData para = ControllerAPI.GetLiveData();
            var currentUnit = Units.GetUnitById(para.UnitID) as PressureUnit;
            double kpaValue = PressureUnit.ConverttoKPa(para.URV, currentUnit);
            return new CommandResponse($" {kpaValue} kPaa");
        }
        /// <summary>
        /// 获取是否准备好控制
        /// </summary>
        private static CommandResponse GetReadyState(CommandRequest request)
        {
            // R when live data reports stable pressure, NR otherwise; PR and !PR use the same
            // test.
            LiveData para = ControllerAPI.GetLiveData();
            string ready = "NR";
            if (para.IsStabled)
            {
                ready = "R";
            }
            return new CommandResponse(ready);
        }

        private static CommandResponse GetVol(CommandRequest request)
        {
            // Fixed reply; no volume is read from the controller.
            return new CommandResponse($"0, 40");
        }
        private static CommandResponse GetValve(CommandRequest request)
        {
            // Fixed reply; no valve state is read from the controller.
            return new CommandResponse(" 42.9,  76.4");
        }
        /// <summary>
        /// 气压控制模块放空
        /// </summary>
        private static CommandResponse SetVent(CommandRequest request)
        {
            // Only a first parameter of exactly 1, after trimming, starts a vent. Anything else,
            // including no parameter, switches to measure mode. Both branches reply VENT=1 if live
            // data was stable at the time of the call and VENT=0 otherwise.
            LiveData para = ControllerAPI.GetLiveData();
            string[] ventPara = request.ParameterInfo.Params;

            if (ventPara != null && ventPara.Length > 0 && ventPara[0].Trim().Equals("1"))
            {
                // Stops any earlier vent restore before its timer is replaced below.
                if (timer != null) timer.Change(-1, -1);

                NngControlSetupInfo NngControlSetupInfo = ControllerAPI.GetControlSetupInfo();
                if (NngControlSetupInfo == null)
                {
                    return new CommandResponse(ExecutionError.Execution_error);
                }
                if (request.ParameterInfo.Params.Length < 1 || !double.TryParse(request.ParameterInfo.Params[0], out double val))
                {
                    return new CommandResponse(ExecutionError.Parameter_error);
                }

                // Records the mode and slew rate before they are overridden, so that OnVentDone
                // can put them back.
                VentParameter ventMode = new VentParameter();
                ventMode.IsVent = true;
                ventMode.Mode = para.ControllerMode;
                ventMode.SlewRate = NngControlSetupInfo.ControlSlewRate;

                NngSlewRate ventSlewRate = NngControlSetupInfo.ControlSlewRate;

                // The order matters: switch to Custom mode, set the maximum rate, arm the
                // timer, then lower the target.
                ControllerAPI.SetControllerMode(ControlWorkingPattern.Custom);
                //设置放空速率为最大值
                bool isOk = ControllerAPI.SetSlewRate(1, 1, ventSlewRate.PressureUnitId, RateUnit._1_s.Id);

                // The timer is recreated on each vent so it carries the snapshot taken by this
                // call.
                timer?.Dispose();
                // Created stopped, with an Infinite due time, and passing ventMode as the state
                // that OnVentDone receives.
                timer = new System.Threading.Timer(OnVentDone, ventMode, Timeout.Infinite, Timeout.Infinite);

                // Fires once after 5000 ms; the Infinite period means it does not repeat.
                timer.Change(5000, Timeout.Infinite);
                // The target first drops to 95 percent of the current target at the forced rate.
                // For example, a 200 kPa target becomes 190 kPa; the actual vent follows when the
                // timer fires.
                double ventValue = para.TargetValue * 0.95f;
                ControllerAPI.SetTarget(ventValue, para.UnitID);

                return new CommandResponse($"VENT={(para.IsStabled ? "1" : "0")}");
            }
            else
            {
                ControllerAPI.SetMeasure();
                return new CommandResponse($"VENT={(para.IsStabled ? "1" : "0")}");
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread when the vent timer fires. The saved slew rate is reapplied
        /// only if the saved mode was Custom, and the vent is issued last.
        /// </summary>
        private static void OnVentDone(object state)
        {
            VentParameter vParameter;
            // The as-cast gives null for any other state type, in which case nothing is restored.
            if (state != null && (vParameter = state as VentParameter) != null)
            {
                ControllerAPI.SetControllerMode(vParameter.Mode);
                if (vParameter.Mode == ControlWorkingPattern.Custom)
                {
                    ControllerAPI.SetSlewRate(vParameter.SlewRate.SlewRateType, vParameter.SlewRate.SlewRateValuePerSecond, vParameter.SlewRate.PressureUnitId, RateUnit._1_s.Id);
                }

                if (vParameter.IsVent)
                {
                    ControllerAPI.SetVent();
                }
            }
        }

        /// <summary>
        /// 获取控制器版本号
        /// </summary>
        private static CommandResponse GetVersion(CommandRequest request)
        {
            // Fixed version text, independent of the controller.
            return new CommandResponse("FLUKE PPC4 si A7M         Ver1.2.3.38");
        }

        /// <summary>
        /// 切换本地或远程控制
        /// </summary>
        private static CommandResponse SetRemote(CommandRequest request)
        {
            // Locks the screen. The reply is fixed and does not depend on whether the call worked.
            SystemAPI.SetLockScreenState(true);
            return new CommandResponse("REMOTE");
        }
        /// <summary>
        /// 切换本地或远程控制
        /// </summary>
        private static CommandResponse SetLocal(CommandRequest request)
        {
            // Unlocks the screen, with a fixed reply.
            SystemAPI.SetLockScreenState(false);
            return new CommandResponse("LOCAL");
        }

        /// <summary>
        /// 获取压力值，如执行DS有执行逐级降压功能
        /// </summary>
        private static CommandResponse GetPressureValue(CommandRequest request)
        {
            // The reply is the live value converted to Pa as a float, then a comma and the ready
            // flag, for example "101325 Pa,R".
            string ready = "NR";
            LiveData para = ControllerAPI.GetLiveData();
            if (para.IsStabled)
            {
                ready = "R";
            }
            float pa = (float)Units.Convert(para.Value, Units.GetUnitById(para.UnitID), Units.GetUnitByName("Pa"));
            string rtnValue = $"{pa} Pa,{ready}";
            NngTargetInfo pressureRange = ControllerAPI.GetTargetInfo();

            // When DS is on, each !PR lowers the target by 5 percent of its magnitude, but only
            // while the new target stays strictly between the target limits. For example, a target
            // of 100 becomes 95, then 90.25 on the next poll. The reply still shows the pressure
            // read before the change.
            if (decreasePressureSlow)
            {
                var newpressure = (float)(para.TargetValue - Math.Abs(para.TargetValue) * 0.05);
                if (newpressure > pressureRange.Lrv && newpressure < pressureRange.Urv)
                {
                    ControllerAPI.SetTarget(newpressure, para.UnitID);
                }
            }
            return new CommandResponse(rtnValue);
        }
        /// <summary>
        /// 获取控制状态，0为控制中，1为控制结束
        /// </summary>
        private static CommandResponse GetControlState(CommandRequest request)
        {
            // Always reports 0 without querying the controller.
            return new CommandResponse($"0");
        }
        /// <summary>
        /// 增加压力值
        /// </summary>
        private static CommandResponse IncreasePressure(CommandRequest request)
        {
            // Adds the parameter to the current target in the live unit and echoes the step with
            // six decimals and the unit. For example, IP 5 with a 100 kPa target sets 105 and
            // replies "5.000000 kPa". A missing or unparsable step gives an empty reply, and a
            // failed SetTarget does not change the reply.
            bool success = false;
            LiveData middledata = ControllerAPI.GetLiveData();
            string str = string.Empty;
            var para = request.ParameterInfo.Params;

            if (para.Length > 0 && float.TryParse(para[0], out float v))
            {
                double target = middledata.TargetValue + v;
                string unit = middledata.UnitName;
                if (unit.Equals("kgf/cm2", StringComparison.CurrentCultureIgnoreCase))
                {
                    unit = "KCM2";
                }

                success = ControllerAPI.SetTarget(target, middledata.UnitID).IsSuccess;
                str = $"{v:f6} {unit}";
            }
            return new CommandResponse(str);
        }
        /// <summary>
        ///  查询/设置扩展口
        /// </summary>
        private static CommandResponse QueryDrivePort(CommandRequest request)
        {
            // DRV1 reads bit 6 and DRV2 reads bit 5 of the extension-interface status byte,
            // counting from the least significant bit. The mask and shift leave 0 or 1. For
            // example, status 0x40 gives 1 for DRV1 and 0 for DRV2.
            int bitOffset = 7 - Convert.ToByte(request.HeaderInfo.NumericSuffix);

            NngLiveData liveData = ControllerAPI.GetNngLiveData();
            byte extendInterfaceStatus = liveData.ExtendInterfaceStatus;
            int bitValue = (1 << bitOffset) & extendInterfaceStatus;

            int status = (bitValue >> bitOffset);
            return new CommandResponse(status.ToString());
        }

        private static CommandResponse SetDrivePort(CommandRequest request)
        {
            bool isSuccess = false;

            byte suffix = Convert.ToByte(request.HeaderInfo.NumericSuffix);
            // Suffix 1 drives DO1 and any other suffix drives DO2.
            ExtendInterfaceType eType = suffix == 1 ? ExtendInterfaceType.DO1 : ExtendInterfaceType.DO2;

            // Only 0 or 1 is accepted. A bad value gets the same execution error as a failed
            // write.
            if (request.ParameterInfo.Params.Length > 0 &&
                int.TryParse(request.ParameterInfo.Params[0], out int vVal) &&
                vVal >= 0 && vVal <= 1)
            {
                bool isOn = vVal == 1 ? true : false;
                isSuccess = SystemAPI.SetExtendInterfaceDOIsOn(eType, isOn);
            }
            return isSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.Execution_error);
        }
        /// <summary>
        /// 降低压力值
        /// </summary>
        private static CommandResponse DecreasePressureSlowly(CommandRequest request)
        {
            // Subtracts the step from the current target in the live unit. For example, DP 5 with
            // a target of 100 sets 95 and replies "5.000000" with the unit. Unlike the DS step in
            // !PR, the new target is passed on without a range test.
            bool success = false;
            LiveData middledata = ControllerAPI.GetLiveData();
            string str = string.Empty;
            var para = request.ParameterInfo.Params;

            if (para.Length > 0 && float.TryParse(para[0], out float v))
            {
                double target = middledata.TargetValue - v;

                string unit = middledata.UnitName;
                if (unit.Equals("kgf/cm2", StringComparison.CurrentCultureIgnoreCase))
                {
                    unit = "KCM2";
                }
                success = ControllerAPI.SetTarget(target, middledata.UnitID).IsSuccess;
                str = $"{v:f6} {unit}";
            }

            return new CommandResponse(str);
        }

        private static CommandResponse SetPressureFastDowm(CommandRequest request)
        {
            bool success = false;
            var para = request.ParameterInfo.Params;
            LiveData ldata = ControllerAPI.GetLiveData();
            // Only 0 or 1 is accepted: 0 stops control with SetMeasure, and 1 sets the target to
            // zero in the live unit. Other values, null live data or a failed call give an
            // execution error.
            if (para.Length > 0 && (para[0].Equals("0") || para[0].Equals("1")) && ldata != null)
            {
                if (para[0].Equals("0"))
                {
                    success = ControllerAPI.SetMeasure();
                }
                else if (para[0].Equals("1"))
                {
                    success = ControllerAPI.SetTarget(0, ldata.UnitID).IsSuccess;
                }
            }

            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.Execution_error);
        }


        /// <summary>
        /// 查询/设置系统日期
        /// DATE?
        /// DATE <date>
        /// </summary>
        private static CommandResponse QueryDate(CommandRequest request)
        {
            // Builds year, month and day with no separators; month and day are padded to two
            // digits, and the year is written as is.
            NngDateTimeInfo nowDate =SystemAPI.GetDateTime();
            return new CommandResponse($"{nowDate.DateTimeNow.Year}{nowDate.DateTimeNow.Month.ToString("d2") }{nowDate.DateTimeNow.Day.ToString("d2")}");
        }

        private static CommandResponse SetDate(CommandRequest request)
        {
            NngSystemDate date = new NngSystemDate();

            bool isSet = false;
            // Needs at least eight characters laid out as a four-digit year, a two-digit month and
            // a two-digit day. Characters after the eighth are ignored. int.Parse throws
            // FormatException on non-digit text in these slices.
            if ((request.ParameterInfo.Params.Length > 0) &&
                (request.ParameterInfo.Params[0].Length > 7))
            {
                date.Year = int.Parse(request.ParameterInfo.Params[0].Substring(0, 4));
                date.Month = int.Parse(request.ParameterInfo.Params[0].Substring(4, 2));
                date.Day = int.Parse(request.ParameterInfo.Params[0].Substring(6, 2));
                isSet = PersonalizationAPI.SetSystemDate(date);
            }
            return isSet ? CommandResponse.Success : new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// 查询/设置系统RS232设置信息
        /// </summary>
        private static CommandResponse SetSystemRS232(CommandRequest request)
        {
            // Only COM1 is configured; any other suffix replies with success and changes nothing.
            int vNum = (int)request.HeaderInfo["COM"];
            if (vNum != 1) return CommandResponse.Success;

            // Accepted values: baud must be one of these five, data bits 7 or 8, and stop bits 1
            // or 2. Anything else is a parameter error.
            int[] vBaudArr = new int[] { 9600, 19200, 38400, 57600, 115200 };
            int[] vDataBits = new int[] { 7, 8 };
            int[] vStopBits = new int[] { 1, 2 };

            if (request.ParameterInfo.Params.Length >= 4 &&
                int.TryParse(request.ParameterInfo.Params[0], out int baud) &&
                int.TryParse(request.ParameterInfo.Params[2], out int dataBit) &&
                int.TryParse(request.ParameterInfo.Params[3], out int stopBit))
            {
                if (vBaudArr.Contains(baud) && vDataBits.Contains(dataBit) && vStopBits.Contains(stopBit))
                {
                    NngRS232 rs232Info = new NngRS232();
                    rs232Info.BaudRate = baud;
                    rs232Info.DataBits = dataBit;
                    // The stop-bit count is cast directly to the StopBits enum, where 1 and 2
                    // match One and Two.
                    rs232Info.COMStopBits = (StopBits)stopBit;
                    // Parity letters o, e and n are matched without regard to case. Any other
                    // letter is reported as an invalid parameter, a different error from the range
                    // checks.
                    if (request.ParameterInfo.Params[1].Equals("o", StringComparison.CurrentCultureIgnoreCase))
                        rs232Info.COMParity = Parity.Odd;
                    else if (request.ParameterInfo.Params[1].Equals("e", StringComparison.CurrentCultureIgnoreCase))
                        rs232Info.COMParity = Parity.Even;
                    else if (request.ParameterInfo.Params[1].Equals("n", StringComparison.CurrentCultureIgnoreCase))
                        rs232Info.COMParity = Parity.None;
                    else return new CommandResponse(CommandError.Invalid_parameter);

                    return CommunicationAPI.SetRS232(rs232Info) ? CommandResponse.Success : new CommandResponse(ExecutionError.Execution_error);
                }
                else
                    return new CommandResponse(ExecutionError.Parameter_error);
            }
            else
                return new CommandResponse(ExecutionError.Parameter_error);
        }

        private static CommandResponse QuerySystemRS232(CommandRequest request)
        {
            // Like SetSystemRS232, only COM1 answers. The reply is baud rate, the first letter of
            // the parity name, data bits and stop-bit number, for example 9600,N,8,1.
            int vNum = (int)request.HeaderInfo["COM"];
            if (vNum != 1) return CommandResponse.Success;

            NngRS232 rs232Info = CommunicationAPI.GetRS232();
            string strBack = string.Empty;
            if (rs232Info != null)
            {
                string tmpParity = rs232Info.COMParity.ToString().Substring(0, 1).ToUpper();
                strBack = $"{rs232Info.BaudRate},{tmpParity},{rs232Info.DataBits},{(int)rs232Info.COMStopBits}";
                return new CommandResponse(strBack);
            }
            else
                return new CommandResponse(ExecutionError.Execution_error);
        }

        /// <summary>
        /// 设置/查询AutoZero自动归零模式的状态 true/false
        /// xprobe.AUTOZERO
        /// xprobe.AUTOZERO 0/1
        /// </summary>
        private static CommandResponse SetAutoZero(CommandRequest request)
        {
            // Only 0 or 1 is accepted, mapping to off or on. Any other value, or a failed call,
            // gives an execution error.
            bool isSuccess = false;

            string[] para = request.ParameterInfo.Params;
            if (para.Length > 0 && (para[0].Equals("0") || para[0].Equals("1")))
            {
                bool autoZero = false;
                NngExtendInterfaceCPSOption options = new NngExtendInterfaceCPSOption();
                options.Type = ExtendInterfaceType.CPS;

                if (para[0].Equals("1"))
                {
                    autoZero = true;
                }
                else if (para[0].Equals("0"))
                {
                    autoZero = false;
                }
                isSuccess = ControllerAPI.SetAutoZero(autoZero);
            }
            return isSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.Execution_error);
        }
        private static CommandResponse QueryAutoZero(CommandRequest request)
        {
            LiveData liveData = ControllerAPI.GetLiveData();

            // Reports the auto-zero flag from live data as 1 or 0.
            string status = liveData.AutoZeroEnable ? "1" : "0";
            return new CommandResponse(status);
        }

        /// <summary>
        /// Shared handler for headers that are accepted but have no effect; it ignores the request.
        /// </summary>
        private static CommandResponse AlwaysSuccess(CommandRequest request)
        {
            return CommandResponse.Success;
        }


        /// <summary>
        /// 设置/查询CPS 输出模式
        /// xprobe.AUTOPURGE
        ///  xprobe.AUTOPURGE?
        /// </summary>
        private static CommandResponse SetAutoPurge(CommandRequest request)
        {
            bool isSuccess = false;

            string[] para = request.ParameterInfo.Params;
            if (para.Length > 0 && (para[0].Equals("0") || para[0].Equals("1")))
            {
                bool autoZero = false;
                NngExtendInterfaceCPSOption options = new NngExtendInterfaceCPSOption();
                options.Type = ExtendInterfaceType.CPS;

                // "1" selects CPS output and "0" selects manual. Any other value is refused with
                // an execution error.
                if (para[0].Equals("1"))
                {
                    options.OutputMode = ExtendInterfaceOutputMode.CPSOutput;
                }
                else if (para[0].Equals("0"))
                {
                    options.OutputMode = ExtendInterfaceOutputMode.Manual;
                }
                // The option object carries only the Type and OutputMode set here; its other
                // fields keep their constructor defaults.
                isSuccess = SystemAPI.SetExtendInterfaceCPSOption(options);
            }

            return isSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.Execution_error);
        }
        private static CommandResponse QueryAutoPurge(CommandRequest request)
        {
            // A null option from SystemAPI is reported as an execution error instead of a state.
            NngExtendInterfaceCPSOption option = SystemAPI.GetExtendInterfaceCPSOption();
            if (option != null)
            {
                // CPS output is reported as "1" and any other mode as "0".
                return ((option.OutputMode == ExtendInterfaceOutputMode.CPSOutput) ? new CommandResponse("1") : new CommandResponse("0"));
            }
            else
            {
                return new CommandResponse(ExecutionError.Execution_error);
            }
        }



        /// <summary>
        /// 查询ATM
        /// </summary>
        private static CommandResponse QueryATM(CommandRequest request)
        {
            string atm = string.Empty;
            LiveData liveData = ControllerAPI.GetLiveData();
            // The reply is empty when live data reports ATM offline. Otherwise it is the value
            // text and unit text joined with no separator.
            if (liveData.ATMIsOnline)
                atm = liveData.ATMPM_PValueText + liveData.ATMPM_UnitText;
            return new CommandResponse(atm);
        }


        /// <summary>
        /// 查询/设置量程范围
        /// </summary>
        private static CommandResponse QueryRange(CommandRequest request)
        {
            string range = string.Empty;
            LiveData liveData = ControllerAPI.GetLiveData();
            // The PMH module is reported as IH and anything else as IL.
            string currentPM = liveData.ControllerPMType == BoardPMType.PMH ? "IH" : "IL";
            // The reply is URV, unit name, pressure-type enum name, and IH or IL, separated by
            // commas. The unit name is sent as stored, so kgf/cm2 is not renamed here.
            range = $"{liveData.URV},{liveData.UnitName},{liveData.PType.ToString()},{currentPM}";
            return new CommandResponse(range);
        }

        private static CommandResponse SetRange(CommandRequest request)
        {
            string[] para = request.ParameterInfo.Params;
            LiveData liveData = ControllerAPI.GetLiveData();
            bool isSuccess = false;
            //ARANGE <range>,<unit>,<type>
            if (para.Length > 2 && double.TryParse(para[0], out double range) && Enum.TryParse<PressureType>(para[2], out PressureType pType))
            {
                string unit = para[1];

                PressureUnit selectedUnit = Units.GetUnitByName(unit) as PressureUnit;
                if (selectedUnit != null)
                {
                    isSuccess = ModuleAPI.SetCurrentRangeUnit(selectedUnit.Id);
                    if (!isSuccess) return new CommandResponse(ExecutionError.Execution_error);
                }

                if (liveData.PType != pType)
                {
                    isSuccess = ControllerAPI.SetPressureType(pType);
                    if (!isSuccess) return new CommandResponse(ExecutionError.Execution_error);
                }

                // When the requested URV differs, the ranges of every module are searched for an
                // exact match. A match switches selection to manual and picks that index. The
                // break leaves only the inner loop, so a match in a later module is also applied
                // and the last match wins. If nothing matches, the range is left unchanged and the
                // reply is still success.
                if (liveData.URV != range)
                {
                    NngControlRangeInfo rangeInfos = ControllerAPI.GetRangeInfo();
                    foreach (var m in rangeInfos.Modules) 
                    {
                        foreach (var r in m.Ranges)
                        {
                            if (r.URV ==range)
                            {
                                ControllerAPI.SetRangeSelectionMode(RangeSelectionMode.Manual);
                                ControllerAPI.SetRangeSelectedIndex(r.RangeIndex);
                                break;
                            }
                        }
                    }
                }

                return CommandResponse.Success;
            }

            return new CommandResponse(ExecutionError.Parameter_error);
        }


        /// <summary>
        /// 查询/设置控制停止状态,相当于在仪表界面执行了一次STOP
        /// 自编部分
        /// </summary>
        private static CommandResponse SetStopControl(CommandRequest request)
        {
            // Switches to measure mode and replies ABORT whatever the call's result.
            ControllerAPI.SetMeasure();
            return new CommandResponse($"ABORT");
        }

        /// <summary>
        /// 设置/查询控制设备型号
        /// </summary>
        private static CommandResponse SetDevice(CommandRequest request)
        {
            //ERR# 9         : PARAMETER ERROR
            return new CommandResponse($"ERR# 9"); ;
        }

        /// <summary>
        /// Both DEVICE forms reply with the same fixed error text and change nothing.
        /// </summary>
        private static CommandResponse GetDevice(CommandRequest request)
        {
            return new CommandResponse($"ERR# 9");
        }
    }
}
