/*
 * Holds registered commands in a dictionary keyed by lowercased header, so lookups ignore case;
 * MCPI matches each parsed CommandRequest against it and then calls the found command's handler.
 */
namespace Valraren.Protocol.Command
{
    public class MCPICommandCollection
    {
        public void AddCommand(MCPICommand command)
        {
            // Commands with an empty header are ignored, and TryAdd keeps the first command
            // registered under a header, so a later duplicate is dropped without notice.
            if (!string.IsNullOrEmpty(command.HeaderFormatLowercase))
                _Commands.TryAdd(command.HeaderFormatLowercase, command);
        }


        public void AddCommand(string header, OnCommandExecuteHandler handler)
        {
            AddCommand(new MCPICommand(header, handler));
        }

        public void AddCommands(params MCPICommand[] commands)
        {
            if (commands != null)
            {
                foreach (var item in commands)
                {
                    AddCommand(item);
                }
            }
        }

        public void AddCommand(params MCPICommand[] commands)
        {
            if (commands != null)
            {
                foreach (var item in commands)
                {
                    AddCommand(item);
                }
            }
        }

        internal MCPICommand? Match(CommandRequest cmdReq)
        {
            MCPICommand? command = null;
            if (cmdReq == null || string.IsNullOrEmpty(cmdReq.Header))
                return command;

            // The request header is lowercased the same way, so "ID?" and "id?" both find a
            // command registered as "Id?"; no match leaves null.
            _Commands.TryGetValue(cmdReq.Header.ToLower(), out command);
            return command;
        }

        public bool IsMatch(CommandRequest cmdReq)
        {
            var command = Match(cmdReq);
            return command != null;
        }

        public IReadOnlyDictionary<string, MCPICommand> Commands
        {
            get => _Commands;
        }

        /// <summary>
        /// Clears all cached datas.
        /// </summary>
        public void Clear()
        {
            // MCPI.Unitialize calls this, so commands must be registered again after
            // reinitializing.
            _Commands.Clear();
        }

        private Dictionary<string, MCPICommand> _Commands = new Dictionary<string, MCPICommand>();
    }
}
