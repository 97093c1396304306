/*
 * Connects an ASCII protocol to an MCPI command entity for one controller model, and answers the
 * bare "?" pressure query itself. CreateProtocol hands incoming requests to the entity. Initialize
 * builds the entity once, registers the model's command class on it and attaches two hooks:
 * ProcessCommandHandle takes over "?", and ProcessFormatResponseHandle formats command replies.
 * Both hooks put Prefix in front of the text. Uninitialize drops the entity, so a later Initialize
 * starts over.
 */
using System;

using Obdalio.Comm.Server;
using Obdalio.Core;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.Common.Enum;

using IXVOTRA.NngClient.API;
using Valraren.Protocol;
using IXVOTRA.Remote.Instruction.RenraRex.Commands;

namespace IXVOTRA.Remote.Instruction.RenraRex
{
    /// <summary>
    /// Adapts the Valraren-style command set to this controller: incoming ASCII requests go to the
    /// MCPI entity, and a bare "?" is answered here instead.
    /// </summary>
    public class RenraRexInstruction : IInstruction
    {
        public Valraren.Protocol.MCPI CPIEntity { get => _MCPIEntity; private set => _MCPIEntity = value; }

        Valraren.Protocol.MCPI _MCPIEntity = null;

        public IProtocol CreateProtocol()
        {
            return new AsciiProtocol((requests) =>
            {
                // Requests that arrive before Initialize or after Uninitialize are dropped,
                // because the entity is null then.
                CPIEntity?.WriteToRequestQueue(requests);
            });
        }

        MCPICommonCommandBase _SCPICommonCommand = null;

        public void Initialize(string name)
        {
            // Only the first call builds anything. Later calls do nothing until Uninitialize
            // clears the entity, so the model chosen first stays in force.
            if (CPIEntity == null)
            {
                CPIEntity = new Valraren.Protocol.MCPI();
                // The command class of the model the name gives; any other name gets the CPC6000
                // set, whose "Id?" reply puts the name in the model field.
                _SCPICommonCommand = name switch
                {
                    "CPC8000" => new MCPICommonCommandCPC8000(),
                    "CPC4000" => new MCPICommonCommandCPC4000(),
                    _ => new MCPICommonCommandCPC6000(name),
                };
                _SCPICommonCommand?.UnInitialize();
                _SCPICommonCommand?.Initialize(CPIEntity);
                CPIEntity?.SetProcessCommandHandle(ProcessCommandHandle);
                CPIEntity?.SetFormatResponseHandle(ProcessFormatResponseHandle);
                CPIEntity?.Initialize();
            }
        }

        private string ProcessFormatResponseHandle(CommandRequest req, CommandResponse res)
        {
            // Trims the handler's output and puts Prefix in front: Prefix "01:" and output " OK "
            // give "01:OK".
            string data = string.Format("{0}{1}", Prefix, res.OutputString.Trim());
            return data;
        }

        /// <summary>
        /// Put in front of every reply, both formatted command replies and the "?" answer; it is
        /// empty by default.
        /// </summary>
        public string Prefix { get; set; } = string.Empty;

        private bool ProcessCommandHandle(string message, IRequest request, out bool handled)
        {
            handled = false;
            // Only the exact text "?" is taken here, matching case and spaces. Any other message
            // returns false, with handled false.
            if (message.Equals("?"))
            {
                string output = QueryPressure();

                output = string.Format("{0}{1}", Prefix, output.Trim());
                
                handled = true;
                // With a non-empty Prefix this test always passes, so the prefix alone is sent
                // when the output format gives no text.
                if (!string.IsNullOrEmpty(output))
                    request?.Send(output);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The reply depends on MCPICommonCommandBase.OutputFormat: 1 is the pressure alone, 2 adds
        /// unit and control status, 3 the change rate, 4 the minimum and maximum, and 5 the module
        /// letter and 1. Format 6 adds the target and stable or slewing, and 7 the barometer
        /// reading. Any other value gives an empty string.
        /// </summary>
        private string QueryPressure()
        {
            string output = string.Empty;
            var data = ControllerAPI.GetNngLiveData();
            // "P" is reported only for the primary module (PMH); every other module is
            // reported as "S".
            string device = data.ControllerPMType == BoardPMType.PMH ? "P" : "S";
            string stableTerminalCondition = data.IsStabled ? "stable" : "slewing";
            // The barometer value is shown, to three decimals, only when the Barometer bit is set
            // in PMStatus: 1013.25 gives "1013.250".
            string baroPress = (data.PMStatus & (int)ModuleStatus.Barometer) == (int)ModuleStatus.Barometer ? data.RealTimeInfo.Baro_PValue.ToString("F3") : "no barometer";
            string prefix = data.Value > 0 ? "+" : "";
            string sign = prefix + data.Value.ToString("E7");
            switch (MCPICommonCommandBase.OutputFormat)
            {
                case 1:
                    output = sign;
                    break;
                case 2:
                    output = $"{sign},{data.UnitText},{data.ControlStatus.ToString()}";
                    break;
                case 3:
                    output = $"{sign},{data.StatisticsInfo.ChangeRate}";
                    break;
                case 4:
                    output = $"{sign},{data.StatisticsInfo.MinValue.ToString("F3")},{data.StatisticsInfo.MaxValue.ToString("F3")}";
                    break;
                case 5:
                    output = sign + "," + device + ",1";
                    break;
                case 6:
                    output = $"{sign},{data.TargetValueText},{stableTerminalCondition}";
                    break;
                case 7:
                    output = sign + "," + baroPress;
                    break;
            }
            return output;
        }

        /// <summary>
        /// Clearing the entity lets the next Initialize build a new one and choose the command
        /// class again.
        /// </summary>
        public void Uninitialize()
        {
            CPIEntity?.Unitialize();
            CPIEntity = null;
        }
    }

    /// <summary>
    /// Twenty pairs of an integer code and a unit name. The last three share code 0, so a search by
    /// code cannot tell them apart.
    /// </summary>
    public class SelrenoUnitList
    {
        public static Tuple<int,string>[] PRESSURE_UNITS = new Tuple<int,string>[20] {
            Tuple.Create<int,string>(1137,"bar"),
            Tuple.Create<int,string>(1138,"mbar"),
            Tuple.Create<int,string>(1130,"Pa"),
            Tuple.Create<int,string>(1141,"psi"),
            Tuple.Create<int,string>(1140,"atm"),
            Tuple.Create<int,string>(1145,"kgf/cm2"),
            Tuple.Create<int,string>(2002,"lb/ft2"),
            Tuple.Create<int,string>(1133,"kPa"),
            Tuple.Create<int,string>(2007,"cmH2O@4°C"),
            Tuple.Create<int,string>(1147,"inH2O@4°C"),
            Tuple.Create<int,string>(1148,"inH2O@20°C"),
            Tuple.Create<int,string>(2005,"inH2O@60°F"),
            Tuple.Create<int,string>(1153,"ftH2O@4°C"),
            Tuple.Create<int,string>(1158,"mmHg@0°C"),
            Tuple.Create<int,string>(2009,"cmHg@0°C"),
            Tuple.Create<int,string>(1156,"inHg@0°C"),
            Tuple.Create<int,string>(2024,"inHg@60°F"),
            Tuple.Create<int,string>(0,"% of range"),
            Tuple.Create<int,string>(0,"user units 1"),
            Tuple.Create<int,string>(0,"user units 2")
        };
    }
}
