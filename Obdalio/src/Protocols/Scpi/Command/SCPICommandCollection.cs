namespace Obdalio.Protocols.Scpi.Command
{
    /// <summary>
    /// The command table. Commands are tried in the order they were added, so when two patterns
    /// match one request the first added wins.
    /// </summary>
    public class SCPICommandCollection
    {
        /// <summary>
        /// Returns how many commands were added (null entries are skipped).
        /// </summary>
        public int AddCommands(params SCPICommand[] commands)
        {
            int count = 0;
            if (commands != null)
            {
                lock (_Commands)
                {
                    foreach (var item in commands)
                    {
                        if (item == null)
                            continue;
                        _Commands.Add(item);
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Finds the command for a request and records in its HeaderInfo the matched header and
        /// the numeric suffixes of its nodes. Returns null when no pattern matches.
        /// </summary>
        internal SCPICommand? Match(CommandRequest cmdReq)
        {
            var headerInfo = cmdReq.HeaderInfo;
            if (headerInfo.Nodes.Length == 0)
                return null;
            lock (_Commands)
            {
                foreach (var command in _Commands)
                {
                    if (command.CommandHeader.IsQuery != headerInfo.IsQuery)
                        continue;
                    var suffixes = command.CommandHeader.Match(headerInfo.Nodes);
                    if (suffixes != null)
                    {
                        headerInfo.SetNumericSuffixDic(suffixes);
                        headerInfo.CommandHeader = command.CommandHeader;
                        return command;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Clears all cached datas.
        /// </summary>
        public void Clear()
        {
            lock (_Commands)
                _Commands.Clear();
        }

        private readonly List<SCPICommand> _Commands = new List<SCPICommand>();
    }
}
