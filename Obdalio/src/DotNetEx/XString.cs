using System.Globalization;

namespace Obdalio.DotNetEx
{
    public static class XString
    {
        /// <summary>
        /// Splits a number followed by a unit, e.g. "1234.56MPa" into 1234.56 and "MPa"
        /// (invariant culture; blanks between them are skipped). False when no number leads.
        /// </summary>
        public static bool ParseValueWithUnitText(string text, out double value, out string unitText)
        {
            value = 0;
            unitText = string.Empty;
            if (string.IsNullOrWhiteSpace(text)) return false;
            text = text.Trim();
            int end = 0;
            while (end < text.Length && (char.IsDigit(text[end]) || "+-.eE".IndexOf(text[end]) >= 0)) end++;
            // Back off over a trailing exponent sign or letter that belongs to the unit ("1.2E" of "1.2Ea").
            while (end > 0 && !double.TryParse(text.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) end--;
            if (end == 0) return false;
            unitText = text.Substring(end).Trim();
            return true;
        }
    }
}
