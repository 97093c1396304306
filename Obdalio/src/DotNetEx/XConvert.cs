using System.Globalization;

namespace Obdalio.DotNetEx
{
    /// <summary>Number to text with a fixed number of decimals, invariant culture.</summary>
    public static class XConvert
    {
        public static string ToString(double value, int decimals) => ToString(value, decimals, false);

        public static string ToString(double value, int decimals, OptTrimRight trimRight) => ToString(value, decimals, trimRight == OptTrimRight.True);

        /// <summary>
        /// The value with decimals places (negative: as many as it needs); trimRight drops
        /// trailing zeros and a trailing point.
        /// </summary>
        public static string ToString(double value, int decimals, bool trimRight)
        {
            if (double.IsNaN(value) || double.IsInfinity(value)) return value.ToString(CultureInfo.InvariantCulture);
            string text = decimals < 0
                ? value.ToString("0.###############", CultureInfo.InvariantCulture)
                : Math.Round(value, Math.Min(decimals, 15), MidpointRounding.AwayFromZero).ToString("F" + decimals, CultureInfo.InvariantCulture);
            if (trimRight && text.Contains('.')) text = text.TrimEnd('0').TrimEnd('.');
            if (text == "-0" || text.TrimStart('-').Trim('0', '.').Length == 0) text = text.TrimStart('-');
            return text;
        }

        /// <summary>
        /// The value with at most digits significant digits and at most decimals decimals,
        /// padded on the left to width characters: 12.3456 with (5, 4, 7) gives " 12.346".
        /// </summary>
        public static string ToString(double value, int digits, int decimals, int width)
        {
            if (double.IsNaN(value) || double.IsInfinity(value)) return ToString(value, decimals).PadLeft(width);
            int intDigits = XMath.Integerbits((long)Math.Abs(value));
            int dec = Math.Max(0, Math.Min(decimals, digits - intDigits));
            return ToString(value, dec).PadLeft(width);
        }

        public static float ToFloat(double value) => (float)value;

        public static float ToFloat(object value) => System.Convert.ToSingle(value, CultureInfo.InvariantCulture);

        /// <summary>"lower ~ upper", each shown with the decimals left by digits significant digits.</summary>
        public static string ToRangeString(double lower, double upper, int digits)
        {
            int decimals = Math.Max(0, digits - XMath.Integerbits((long)Math.Max(Math.Abs(lower), Math.Abs(upper))));
            return $"{ToString(lower, decimals)} ~ {ToString(upper, decimals)}";
        }
    }
}
