namespace Valraren.Protocol.Command
{
    /// <summary>
    /// Command.
    /// </summary>
    public class MCPICommand
    {
        /// <summary>
        /// Name list for queying command.
        /// </summary>
        public string HeaderFormat { get; private set; } = String.Empty;

        /// <summary>
        /// Lowercase name of command, 
        /// this is used to comparing directly.
        /// </summary>
        public string HeaderFormatLowercase { get; private set; } = String.Empty;

        /// <summary>
        /// Indicates whether the command is a query.
        /// </summary>
        public bool IsQuery { get; private set; } = false;


        /// <summary>
        /// Null is allowed. A matched command with no handler is reported as an execution error.
        /// </summary>
        public OnCommandExecuteHandler? ExecuteHandle { get => _ExecuteHandle; private set => _ExecuteHandle = value; }

        /// <summary>
        /// Execute handle for command.
        /// </summary>
        private OnCommandExecuteHandler? _ExecuteHandle = null;


        public MCPICommand(string commandText, OnCommandExecuteHandler execute)
        {
            if (!string.IsNullOrEmpty(commandText))
            {
                commandText = commandText.Trim();

                // Must follow the same header rules as CommandRequest, or Match will never find a
                // command that is registered.
                if (commandText.EndsWith('?'))
                {
                    IsQuery = true;
                    HeaderFormat = commandText;
                }
                else
                {
                    int pos = commandText.IndexOf(' ');
                    HeaderFormat = pos != -1 ? commandText.Substring(0, pos) : commandText;
                }
            }

            // The dictionary key. Lookups lower-case the request header, so matching ignores case.
            HeaderFormatLowercase = HeaderFormat.ToLower();
            ExecuteHandle = execute;
        }
    }
}
