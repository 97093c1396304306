using IXVOTRA.Scripts.Python;
using Microsoft.Scripting.Hosting;
using Obdalio.Log;
using Obdalio.Protocols.Scpi;

namespace IXVOTRA.Remote.Instruction.PACE6000.Commands
{
    internal static class SCPIPythonEnvironment
    {
        /// <summary>
        /// Does nothing when pyEngine is null. Exposes the interpreter to the PACE script as the
        /// variable "SCPI", then calls its Initialize, so the script's commands register before the
        /// common ones. Failures are logged rather than thrown.
        /// </summary>
        public static void Initialize(PythonEngine pyEngine, SCPI scpi)
        {
            if (pyEngine != null)
            {
                try
                {
                    ScriptScope pyScope = pyEngine.Scope;
                    pyScope?.SetVariable("SCPI", scpi);
                    ((dynamic)pyScope)?.Initialize(scpi);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }
    }
}
