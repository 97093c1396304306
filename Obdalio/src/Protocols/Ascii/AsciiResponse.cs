namespace Obdalio.Protocols.Ascii
{
    /// <summary>
    /// A module's reply text. A normal response answers the command as "[&lt;address&gt;:]F:&lt;name&gt;[:&lt;data&gt;]";
    /// Data is then the part after the name, else the whole (trimmed) reply.
    /// </summary>
    public class AsciiResponse
    {
        public bool IsNormalResponse { get; private set; }
        public string Data { get; private set; }

        public AsciiResponse(AsciiCommand command, string text)
        {
            text = text.Trim('\0', '\r', '\n', ' ');
            string head = $"F:{command.Name}";
            int index = text.IndexOf(head, StringComparison.Ordinal);
            IsNormalResponse = index >= 0;
            Data = text;
            if (IsNormalResponse)
            {
                int dataIndex = index + head.Length + 1;
                Data = dataIndex < text.Length ? text.Substring(dataIndex) : string.Empty;
            }
        }
    }
}
