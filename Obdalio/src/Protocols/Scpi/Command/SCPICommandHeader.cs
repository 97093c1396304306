using System.Text;

namespace Obdalio.Protocols.Scpi.Command
{
    /// <summary>
    /// One node (mnemonic) of a command header pattern, e.g. "PRESsure[1-6]" inside "[:PRESsure[1-6]]".
    /// </summary>
    public class SCPICommandHeadNode
    {
        /// <summary>
        /// The upper-case part of the mnemonic: "SYST" for "SYSTem", "*IDN" for "*IDN".
        /// </summary>
        public string ShortFormText { get; private set; }

        /// <summary>
        /// The whole mnemonic in upper case: "SYSTEM".
        /// </summary>
        public string LongFormText { get; private set; }

        /// <summary>
        /// The node was written in square brackets and may be left out of a request.
        /// </summary>
        public bool IsOptional { get; private set; }

        /// <summary>
        /// Allowed numeric suffixes. A node written without a suffix accepts only 1 (or none).
        /// </summary>
        internal int MinSuffix { get; private set; }
        internal int MaxSuffix { get; private set; }

        internal SCPICommandHeadNode(string mnemonic, bool isOptional, int minSuffix, int maxSuffix)
        {
            // Digits written at the end of a mnemonic ("PRESsure2", "RS232") are a fixed suffix.
            int digits = mnemonic.Length;
            while (digits > 0 && char.IsDigit(mnemonic[digits - 1]))
                digits--;
            if (digits > 0 && digits < mnemonic.Length)
            {
                minSuffix = maxSuffix = int.Parse(mnemonic.Substring(digits));
                mnemonic = mnemonic.Substring(0, digits);
            }

            int shortLen = 0;
            while (shortLen < mnemonic.Length && !char.IsLower(mnemonic[shortLen]))
                shortLen++;
            ShortFormText = mnemonic.Substring(0, shortLen);
            LongFormText = mnemonic.ToUpperInvariant();
            IsOptional = isOptional;
            MinSuffix = minSuffix;
            MaxSuffix = maxSuffix;
        }

        /// <summary>
        /// Matches one request node such as "pres2": short or long form in any case, then the
        /// suffix (1 when absent) within the allowed range.
        /// </summary>
        internal bool IsMatch(string requestNode, out int suffix)
        {
            int digits = requestNode.Length;
            while (digits > 0 && char.IsDigit(requestNode[digits - 1]))
                digits--;
            string mnemonic = requestNode.Substring(0, digits);
            suffix = 1;
            if (digits < requestNode.Length && !int.TryParse(requestNode.Substring(digits), out suffix))
                return false;

            bool nameMatched = string.Equals(mnemonic, ShortFormText, StringComparison.OrdinalIgnoreCase)
                || string.Equals(mnemonic, LongFormText, StringComparison.OrdinalIgnoreCase);
            return nameMatched && suffix >= MinSuffix && suffix <= MaxSuffix;
        }
    }

    /// <summary>
    /// The parsed header of a command pattern: "[:SOURce]:PRESsure[:LEVel]?",
    /// "CALibration[:PRESsure[1-5]]:VALue[1-5]?", "*IDN?".
    /// </summary>
    public class SCPICommandHeader
    {
        public SCPICommandHeadNode[] CommandHeadNodes { get; private set; }

        /// <summary>
        /// The pattern ends with '?'.
        /// </summary>
        public bool IsQuery { get; private set; }

        private SCPICommandHeader(SCPICommandHeadNode[] nodes, bool isQuery)
        {
            CommandHeadNodes = nodes;
            IsQuery = isQuery;
        }

        /// <summary>
        /// Parses a header pattern (the parameter part already removed). Square brackets holding
        /// "a-b" (or "a:b") give the numeric suffix range of the node before them; other square
        /// brackets make the nodes inside them optional.
        /// </summary>
        public static SCPICommandHeader Parse(string pattern)
        {
            pattern = pattern.Trim();
            bool isQuery = pattern.EndsWith('?');
            if (isQuery)
                pattern = pattern.Substring(0, pattern.Length - 1);

            var nodes = new List<SCPICommandHeadNode>();
            var name = new StringBuilder();
            int depth = 0, minSuffix = 1, maxSuffix = 1;

            void Flush()
            {
                if (name.Length > 0)
                    nodes.Add(new SCPICommandHeadNode(name.ToString(), depth > 0, minSuffix, maxSuffix));
                name.Clear();
                minSuffix = maxSuffix = 1;
            }

            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '[')
                {
                    int close = pattern.IndexOf(']', i);
                    var range = close == -1 ? null : pattern.Substring(i + 1, close - i - 1).Split('-', ':');
                    if (name.Length > 0 && range != null && range.Length == 2
                        && int.TryParse(range[0], out int min) && int.TryParse(range[1], out int max))
                    {
                        minSuffix = min;
                        maxSuffix = max;
                        i = close;
                        continue;
                    }
                    Flush();
                    depth++;
                }
                else if (c == ']')
                {
                    Flush();
                    depth--;
                }
                else if (c == ':')
                    Flush();
                else
                    name.Append(c);
            }
            Flush();
            return new SCPICommandHeader(nodes.ToArray(), isQuery);
        }

        /// <summary>
        /// Matches the request's nodes in order, trying each optional node both present and left
        /// out. Returns the numeric suffix of every node the request gave, keyed by the node's short
        /// and long form in lower case; null when the nodes do not match.
        /// </summary>
        internal Dictionary<string, int>? Match(string[] requestNodes)
        {
            var suffixes = new Dictionary<string, int>();
            return Match(requestNodes, 0, 0, suffixes) ? suffixes : null;
        }

        private bool Match(string[] requestNodes, int patternIdx, int requestIdx, Dictionary<string, int> suffixes)
        {
            if (patternIdx == CommandHeadNodes.Length)
                return requestIdx == requestNodes.Length;

            var node = CommandHeadNodes[patternIdx];
            if (requestIdx < requestNodes.Length && node.IsMatch(requestNodes[requestIdx], out int suffix)
                && Match(requestNodes, patternIdx + 1, requestIdx + 1, suffixes))
            {
                suffixes[node.ShortFormText.ToLower()] = suffix;
                suffixes[node.LongFormText.ToLower()] = suffix;
                return true;
            }
            return node.IsOptional && Match(requestNodes, patternIdx + 1, requestIdx, suffixes);
        }
    }
}
