/*
 * Makes a SCPI object available to the Python engine's scope and lets the script run its own
 * Initialize with it; errors are logged rather than thrown.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using Obdalio.Protocols.Scpi;
using IXVOTRA.Scripts.Python;
using Microsoft.Scripting.Hosting;
using System;

namespace IXVOTRA.Remote.Commands
{
    internal static class SCPIPythonEnvironment
    {
        public static void Initialize(PythonEngine pyEngine, SCPI scpi)
        {
            if (pyEngine != null)
            {
                try
                {
                    ScriptScope pyScope = pyEngine.Scope;
                    // The scope gets the object both as the SCPI variable and as the argument to
                    // its dynamically invoked Initialize.
                    pyScope?.SetVariable("SCPI", scpi);
                    ((dynamic)pyScope)?.Initialize(scpi);
                }
                catch (Exception ex)
                {
                    ProgramLogHelper.ErrorRemote(ex);
                }
            }
        }
    }
}
