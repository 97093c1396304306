/*
 * Computes MSB-first CRC-16 checksums. The constructor builds a 256-entry lookup table from the
 * polynomial once, and CheckSum runs each byte through that table starting from the initial value,
 * then applies the final XOR.
 */
namespace Obdalio.Check.CRC
{
    /// <summary>
    /// A table-driven CRC-16 with MSB-first polynomial, initial value and final XOR.
    /// </summary>
    public class CRC16Base
    {
        private readonly ushort[] _Table = new ushort[256];
        private readonly ushort _Init;
        private readonly ushort _XorOut;

        internal CRC16Base(ushort polynomial, ushort init, ushort xorOut)
        {
            _Init = init;
            _XorOut = xorOut;
            for (int i = 0; i < 256; i++)
            {
                // The table index goes into the high byte, so the eight shift-and-XOR steps below
                // apply the polynomial to that byte alone.
                ushort crc = (ushort)(i << 8);
                for (int b = 0; b < 8; b++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ polynomial) : (ushort)(crc << 1);
                _Table[i] = crc;
            }
        }

        public ushort CheckSum(byte[] data)
        {
            ushort crc = _Init;
            foreach (byte b in data)
                crc = (ushort)((crc << 8) ^ _Table[((crc >> 8) ^ b) & 0xFF]);
            // For CCITT_FALSE an empty array skips the loop and returns 0xFFFF ^ 0x0000 = 0xFFFF.
            return (ushort)(crc ^ _XorOut);
        }
    }

    public static class CRC16
    {
        /// <summary>CRC-16/CCITT-FALSE: polynomial 0x1021, initial 0xFFFF, no final XOR.</summary>
        public static CRC16Base CCITT_FALSE { get; } = new CRC16Base(0x1021, 0xFFFF, 0x0000);
    }
}
