/*
 * Implements IInstruction with a local SCPI engine. Initialize builds the engine once, routes its
 * info and error logs, loads the Python script PythonScript\{name}\{name}.py, registers its
 * commands together with the common commands, and installs ProcessCommandHandle before starting
 * the engine. CreateProtocol yields an ASCII protocol that queues incoming requests into the
 * engine. When the script changes, commands are cleared before the reload and registered again
 * after it, and Uninitialize tears both down so a later Initialize starts fresh.
 */
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using IXVOTRA.Remote.Commands;
using IXVOTRA.Scripts.Python;
using Obdalio.Comm.Server;
using Obdalio.Log;
using Obdalio.Protocols.Scpi;
using System.Text.RegularExpressions;
using IXVOTRA.Remote.Instruction;
using IXVOTRA.NngComm.BusinessModel.SysData;

namespace IXVOTRA.Remote
{
    /// <summary>
    /// 本地SCPI指令
    /// </summary>
    public class LocalSCPIInstruction : IInstruction
    {
        /// <summary>
        /// Matches one to three digits followed by a colon at the start, so "12:MEAS?" matches but
        /// "1234:X" and "A1:X" do not.
        /// </summary>
        private static readonly Regex _ForwardModuleCommandRegex = new Regex(@"^\d{1,3}:", RegexOptions.Compiled);

        private SCPI? _SCPIEntity;
        public SCPI SCPIEntity
        {
            get => _SCPIEntity;
            private set => _SCPIEntity = value;
        }

        public PythonEngine? PyEngine { get; private set; } = null;

        internal SCPI.LogFunctionHandler? InfoLogFunctionHandler { get; set; }

        public LocalSCPIInstruction()
        {
        }

        public void Initialize(string name)
        {
            // Runs only while no engine exists; a second call, even with another name, changes
            // nothing until Uninitialize.
            if (SCPIEntity == null)
            {
                SCPIEntity = new SCPI();
                SCPIEntity.SetLogFunction(InfoSCPICommonCommandLog, ErrorSCPICommonCommandLog);

                #region Init Python embed engine
                LogHelper.Debug("PyEngine new instance......");
                // The path is relative, so name "SCPI" gives PythonScript\SCPI\SCPI.py.
                PyEngine = new PythonEngine($@"PythonScript\{name}\{name}.py");
                PyEngine.OnScriptChangedBeforeReload += PyEngine_OnScriptChangedBeforeReload;
                PyEngine.OnScriptChangedAfterReload += PyEngine_OnScriptChangedAfterReload;
                SCPIPythonEnvironment.Initialize(PyEngine, SCPIEntity);
                #endregion
                #region Init Common Command
                SCPICommonCommand.Initialize(SCPIEntity);
                #endregion

                #region Init Process Command
                // The handler is installed before the engine's own Initialize runs.
                SCPIEntity?.SetProcessCommandHandle(ProcessCommandHandle);
                #endregion
                SCPIEntity?.Initialize();
            }
        }

        #region SCPI Log Function
        /// <summary>
        /// Empty messages are dropped; info lines go to LogHelper.Info and errors to
        /// ProgramLogHelper.ErrorRemote.
        /// </summary>
        private void InfoSCPICommonCommandLog(System.Type type, string message)
        {
            if (!string.IsNullOrEmpty(message))
                LogHelper.Info(message);
        }
        private void ErrorSCPICommonCommandLog(System.Type type, string message)
        {
            if (!string.IsNullOrEmpty(message))
                ProgramLogHelper.ErrorRemote(message);
        }

        #endregion
        #region Python OnScriptChanged
        private void PyEngine_OnScriptChangedBeforeReload(PythonEngine sender)
        {
            // Clearing first keeps the old script's commands from remaining next to those
            // registered after the reload.
            SCPIEntity?.Commands.Clear();
        }
        private void PyEngine_OnScriptChangedAfterReload(PythonEngine sender)
        {
            SCPIPythonEnvironment.Initialize(PyEngine, SCPIEntity);
            SCPICommonCommand.Initialize(SCPIEntity);
        }
        #endregion

        public void Uninitialize()
        {
            LogHelper.Debug("Executed Uninitialize......");
            SCPIEntity?.Unitialize();
            SCPIEntity = null;
            PyEngine?.Dispose();
            PyEngine = null;
        }
        public IProtocol CreateProtocol()
        {
            // The handler reads SCPIEntity when requests arrive, so a protocol created earlier
            // drops requests after Uninitialize.
            return new AsciiProtocol(requests =>
            {
                SCPIEntity?.WriteToRequestQueue(requests);
            });
        }

        /// <summary>
        /// Returns true with handled set for the two forms it serves; anything else returns false
        /// with handled false.
        /// </summary>
        private static bool ProcessCommandHandle(string message, IRequest? request, out bool handled)
        {
            handled = false;
            if (_ForwardModuleCommandRegex.IsMatch(message))
            {
                handled = true;
                int split = message.IndexOf(':');
                // Three digits can exceed a byte: "300:X" passes the regex, but byte.Parse throws
                // OverflowException here.
                byte address = byte.Parse(message.Substring(0, split));
                string cmd = message.Substring(split + 1);
                CommandResponse resp;
                // "255:R:OVER" splits at the first colon into address 255 and "R:OVER" and is
                // answered locally with host firmware, controller firmware and host product ID
                // joined by commas.
                if (address.Equals(byte.MaxValue) && cmd.Equals("R:OVER", StringComparison.CurrentCulture))
                {
                    var info = SystemAPI.GetProductInfo();
                    string respMessage = $"{info.Host.FirmwareVersion},{info.Controller.FirmwareVersion},{info.Host.ProductID}";
                    resp = new CommandResponse(respMessage);
                }
                else
                    resp = ForwardModuleCommand(address, cmd);

                // With a null request the response is computed but not sent.
                request?.Send(resp.OutputString);
                return true;
            }
            else
            if (message.StartsWith("BackTrack:"))
            {
                // "BackTrack:OK" sends "OK" back unchanged.
                handled = true;
                int split = message.IndexOf(":");
                string respMsg = message.Substring(split + 1);

                request?.Send(respMsg);
                return true;
            }
            return false;
        }
        /// <summary>
        /// A failed forward, an exception or an empty return value all yield an empty response, so
        /// the caller still has something to send.
        /// </summary>
        private static CommandResponse ForwardModuleCommand(byte address, string cmd)
        {
            try
            {
                if (RemoteAPI.Forward(address, cmd, out string errMessage, out string returnValue))
                {
                    if (!string.IsNullOrEmpty(returnValue))
                        return new CommandResponse(returnValue);
                }
            }
            catch
            {

            }
            return new CommandResponse(string.Empty);
        }
    }
}
