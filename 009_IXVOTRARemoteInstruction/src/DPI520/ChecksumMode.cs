using System.Text;

namespace IXVOTRA.Remote.Instruction.DPI520
{
    /// <summary>
    /// How incoming checksums are handled.
    /// </summary>
    public enum ChecksumMode
    {
        /// <summary>
        /// ignore checksum
        /// </summary>
        None = 0,

        /// <summary>
        /// Automatically detect data in binary or text (Ascii) mode
        /// </summary>
        Auto,

        /// <summary>
        /// always in binary mode, calculate ond compare check sum
        /// </summary>
        Always,
    }

}
