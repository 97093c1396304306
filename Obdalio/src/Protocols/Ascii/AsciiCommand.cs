using System.Text;

namespace Obdalio.Protocols.Ascii
{
    /// <summary>
    /// A pressure-module ASCII command, e.g. "R:SPRC:01" to the module at address 129. On the
    /// module bus it reads "&lt;address&gt;:&lt;command&gt;" followed by NUL.
    /// </summary>
    public class AsciiCommand
    {
        public byte Address { get; private set; }
        public string Command { get; private set; }

        /// <summary>False for a command the module does not answer.</summary>
        public bool HasResponse { get; private set; }

        public AsciiCommand(byte address, string command, bool hasResponse)
        {
            Address = address;
            Command = command;
            HasResponse = hasResponse;
        }

        public byte[] Telegram => Encoding.ASCII.GetBytes($"{Address}:{Command}\0");

        /// <summary>The command's name, e.g. "SPRC" for "R:SPRC:01".</summary>
        public string Name
        {
            get
            {
                var parts = Command.Split(':');
                return parts.Length > 1 ? parts[1] : parts[0];
            }
        }
    }
}
