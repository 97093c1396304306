/*
 * Converts numbers to and from bytes in a chosen order by taking BitConverter's machine-order
 * bytes and reversing them when the machine order differs from the one asked for.
 */
namespace Obdalio.DotNetEx
{
    /// <summary>
    /// BitConverter with a byte order: isLittleEndian false (the default) is big-endian, the
    /// order of the board protocols.
    /// </summary>
    public static class XBitConverter
    {
        private static byte[] Order(byte[] bytes, bool isLittleEndian)
        {
            // Reverses in place and returns the same array; on a little-endian machine a
            // big-endian request turns int 1 from 01 00 00 00 into 00 00 00 01.
            if (BitConverter.IsLittleEndian != isLittleEndian) Array.Reverse(bytes);
            return bytes;
        }

        private static byte[] Take(byte[] value, int startIndex, int count, bool isLittleEndian)
        {
            byte[] bytes = new byte[count];
            // Copying first keeps the caller's buffer unreversed; Array.Copy throws when
            // startIndex plus count runs past its end.
            Array.Copy(value, startIndex, bytes, 0, count);
            return Order(bytes, isLittleEndian);
        }

        /// <summary>
        /// Returns the bytes in the requested order, big-endian unless isLittleEndian is true.
        /// </summary>
        public static byte[] GetBytes(float value, bool isLittleEndian = false) => Order(BitConverter.GetBytes(value), isLittleEndian);

        public static byte[] GetBytes(double value, bool isLittleEndian = false) => Order(BitConverter.GetBytes(value), isLittleEndian);

        public static byte[] GetBytes(short value, bool isLittleEndian = false) => Order(BitConverter.GetBytes(value), isLittleEndian);

        public static byte[] GetBytes(ushort value, bool isLittleEndian = false) => Order(BitConverter.GetBytes(value), isLittleEndian);

        public static byte[] GetBytes(int value, bool isLittleEndian = false) => Order(BitConverter.GetBytes(value), isLittleEndian);

        public static byte[] GetBytes(uint value, bool isLittleEndian = false) => Order(BitConverter.GetBytes(value), isLittleEndian);

        /// <summary>
        /// Reads the four bytes at startIndex as one IEEE 754 single.
        /// </summary>
        public static float ToSingle(byte[] value, int startIndex, bool isLittleEndian = false) => BitConverter.ToSingle(Take(value, startIndex, 4, isLittleEndian), 0);

        public static double ToDouble(byte[] value, int startIndex, bool isLittleEndian = false) => BitConverter.ToDouble(Take(value, startIndex, 8, isLittleEndian), 0);

        /// <summary>
        /// Big-endian bytes 0x12, 0x34 give 0x1234 = 4660; little-endian gives 0x3412.
        /// </summary>
        public static ushort ToUInt16(byte[] value, int startIndex, bool isLittleEndian = false) => BitConverter.ToUInt16(Take(value, startIndex, 2, isLittleEndian), 0);

        public static int ToInt32(byte[] value, int startIndex, bool isLittleEndian = false) => BitConverter.ToInt32(Take(value, startIndex, 4, isLittleEndian), 0);

        public static uint ToUInt32(byte[] value, int startIndex, bool isLittleEndian = false) => BitConverter.ToUInt32(Take(value, startIndex, 4, isLittleEndian), 0);
    }
}
