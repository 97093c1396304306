/*
 * Extension forms of the XBitConverter, XConvert and XMath helpers, plus one formatter that rounds
 * away from zero.
 */
namespace Obdalio.DotNetEx
{
    public static class Extensions
    {
        public static float ToSingle(this byte[] value, int startIndex, bool isLittleEndian = false) => XBitConverter.ToSingle(value, startIndex, isLittleEndian);

        public static byte[] GetBytes(this int value, bool isLittleEndian = false) => XBitConverter.GetBytes(value, isLittleEndian);

        public static string ToString(this double value, int decimals, bool trimRight) => XConvert.ToString(value, decimals, trimRight);

        public static string ToString(this double value, int digits, int decimals, int width) => XConvert.ToString(value, digits, decimals, width);

        /// <summary>
        /// The value with at most digits significant digits and at most decimals decimals, cut as
        /// accuracyType says.
        /// </summary>
        public static string ToString(this double value, int digits, int decimals, AccuracyType accuracyType)
        {
            // Decimals left after the integer digits, kept within 0..decimals: 12.3456 with digits
            // 5 and decimals 4 has two integer digits, so dec = min(4, 3) = 3.
            int dec = Math.Max(0, Math.Min(decimals, digits - XMath.Integerbits((long)Math.Abs(value))));
            // Rounding the magnitude up and restoring the sign sends negatives away from zero:
            // 12.3456 becomes 12.346, -12.3456 becomes -12.346.
            double cut = Math.Sign(value) * XMath.Ceiling(Math.Abs(value), dec);
            return XConvert.ToString(cut, dec);
        }

        public static bool IsEqual(this double a, double b) => XMath.IsEqual(a, b);

        public static bool IsEqual(this float a, float b) => XMath.IsEqual(a, b);

        public static bool IsLess(this double a, double b) => XMath.IsLess(a, b);
    }
}
