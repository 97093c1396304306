namespace Obdalio.DotNetEx
{
    /// <summary>
    /// Comparisons that treat values closer than a tolerance as equal: 1e-15 for double (callers
    /// round to 14 places first where float noise must count as equal), 1e-6 for float.
    /// </summary>
    public static class XMath
    {
        public const double Tolerance = 1e-15;

        public const float FloatTolerance = 1e-6f;

        public static bool IsEqual(double a, double b) => Math.Abs(a - b) <= Tolerance;

        public static bool IsEqual(float a, float b) => Math.Abs(a - b) <= FloatTolerance;

        public static bool IsGreater(double a, double b) => a > b && !IsEqual(a, b);

        public static bool IsLess(double a, double b) => a < b && !IsEqual(a, b);

        public static bool IsGreaterEqual(double a, double b) => a > b || IsEqual(a, b);

        public static bool IsLessEqual(double a, double b) => a < b || IsEqual(a, b);

        /// <summary>Rounds up at the given number of decimals: 1.231 with 2 gives 1.24.</summary>
        public static double Ceiling(double value, int decimals)
        {
            double p = Math.Pow(10, decimals);
            return Math.Ceiling(Math.Round(value * p, 9)) / p;
        }

        /// <summary>Rounds down at the given number of decimals: 1.239 with 2 gives 1.23.</summary>
        public static double Floor(double value, int decimals)
        {
            double p = Math.Pow(10, decimals);
            return Math.Floor(Math.Round(value * p, 9)) / p;
        }

        /// <summary>Rounds a range end to the decimals shown, halves away from zero.</summary>
        public static double RoundRangeValue(double value, int decimals)
            => Math.Round(value, Math.Max(0, Math.Min(15, decimals)), MidpointRounding.AwayFromZero);

        /// <summary>Number of digits before the decimal point; 0 has one.</summary>
        public static int Integerbits(long value)
        {
            int bits = 1;
            for (ulong v = (ulong)Math.Abs(value); v >= 10; v /= 10) bits++;
            return bits;
        }
    }
}
