namespace Obdalio.Protocols.Scpi.Command
{
    /// <summary>
    /// Command: a header pattern with its handler, e.g.
    /// new SCPICommand("CALibration[:PRESsure[1-5]]:VALue[1-5]?", GetCalPressure).
    /// </summary>
    public class SCPICommand
    {
        /// <summary>
        /// The pattern as registered, parameter description included.
        /// </summary>
        public string HeaderFormat { get; private set; } = string.Empty;

        /// <summary>
        /// The parsed header part of the pattern (the text before the first space).
        /// </summary>
        public SCPICommandHeader CommandHeader { get; private set; }

        /// <summary>
        /// Null is allowed. A matched command with no handler is reported as an execution error.
        /// </summary>
        public OnCommandExecuteHandler? ExecuteHandle { get; private set; }

        public SCPICommand(string commandText, OnCommandExecuteHandler execute)
        {
            HeaderFormat = (commandText ?? string.Empty).Trim();
            // The parameter description after the header ("<value>", "[MINimum|MAXimum]") only
            // documents the command; the handler checks the parameters itself.
            int pos = HeaderFormat.IndexOf(' ');
            CommandHeader = SCPICommandHeader.Parse(pos != -1 ? HeaderFormat.Substring(0, pos) : HeaderFormat);
            ExecuteHandle = execute;
        }
    }
}
