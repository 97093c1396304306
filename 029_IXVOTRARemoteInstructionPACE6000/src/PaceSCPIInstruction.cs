/*
 * Hosts a PACE6000 command set on a SCPI engine whose commands come from a Python script.
 * Initialize creates the SCPI entity and the Python engine, registers the script and common
 * commands on the entity, and installs the response formatter. CreateProtocol returns an ASCII
 * protocol that feeds incoming requests into the entity's request queue. When the script file
 * changes, the engine's reload events clear the command table and then register the commands
 * again.
 */
using IXVOTRA.Remote.Instruction.PACE6000.Commands;
using IXVOTRA.Scripts.Python;
using Obdalio.Comm.Server;
using Obdalio.Log;
using Obdalio.Protocols.Scpi;
using Obdalio.OS;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using System.Text;

namespace IXVOTRA.Remote.Instruction.PACE6000
{
    public class PaceSCPIInstruction : IInstruction
    {
        public SCPI SCPIEntity
        {
            get
            {
                return _SCPIEntity;
            }
            private set
            {
                _SCPIEntity = value;
            }
        }
        private SCPI _SCPIEntity = null;

        public PythonEngine PyEngine { get; private set; } = null;

        private string EndChar = string.Empty;

        public PaceSCPIInstruction()
        {
        }

        public void Initialize(string name)
        {
            // While an entity exists, repeated calls do nothing until Uninitialize clears it; the
            // name argument is not used.
            if (SCPIEntity == null)
            {
                SCPIEntity = new SCPI();
                // Initialize Python Engine
                LogHelper.Debug("PyEngine new instance......");
                PyEngine = new PythonEngine(@"PythonScript\PACE\PACE.py");
                PyEngine.OnScriptChangedBeforeReload += PyEngine_OnScriptChangedBeforeReload;
                PyEngine.OnScriptChangedAfterReload += PyEngine_OnScriptChangedAfterReload;

                SCPIPythonEnvironment.Initialize(PyEngine, SCPIEntity);
                SCPICommonCommand.Initialize(SCPIEntity);

                SCPIEntity?.SetFormatResponseHandle(FormatSCPIResponse);
                SCPIEntity?.Initialize();
            }
        }

        public void Uninitialize()
        {
            SCPIEntity?.Unitialize();
            SCPIEntity = null;
        }

        public IProtocol CreateProtocol()
        {
            // The lambda reads SCPIEntity on every call, so requests that arrive after
            // Uninitialize are dropped.
            return new AsciiProtocol((requests) => { SCPIEntity?.WriteToRequestQueue(requests); }, EndChar);
        }

        private void PyEngine_OnScriptChangedBeforeReload(PythonEngine sender)
        {
            // Clearing here and re-registering after the reload keeps commands from the previous
            // script out of the table.
            SCPIEntity?.Commands.Clear();
        }

        private void PyEngine_OnScriptChangedAfterReload(PythonEngine sender)
        {
            SCPIPythonEnvironment.Initialize(PyEngine, SCPIEntity);
            SCPICommonCommand.Initialize(SCPIEntity);
        }

        /// <summary>
        /// Builds a query reply as the header echoed in short form, then a space and the output.
        /// For example, nodes SOUR at position 2 and PRES give ":SOUR2:PRES 1.5".
        /// </summary>
        private string FormatSCPIResponse(CommandRequest cmdReq, CommandResponse cmdResp)
        {
            var reqHeaderInfo = cmdReq.HeaderInfo;
            if (cmdReq.HeaderInfo.IsQuery)
            {
                var cmdHeader = reqHeaderInfo.CommandHeader;
                if (cmdHeader != null && !string.IsNullOrEmpty(cmdResp.OutputString))
                {
                    StringBuilder respHeaderString = new StringBuilder();
                    foreach (var node in cmdHeader.CommandHeadNodes)
                    {
                        var nodeCmdStr = node.ShortFormText;
                        var nodePosition = reqHeaderInfo[nodeCmdStr];
                        // Common commands such as "*IDN" are echoed without a leading colon.
                        if (!nodeCmdStr.StartsWith('*')) respHeaderString.Append(":");
                        respHeaderString.Append(nodeCmdStr);
                        if (nodePosition > 1) respHeaderString.Append(nodePosition);
                    }
                    return $"{respHeaderString} {cmdResp.OutputString}";
                }
            }
            // Non-queries, queries without a parsed header and empty output all return an empty
            // string.
            return string.Empty;
        }
    }
}
