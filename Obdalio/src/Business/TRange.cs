using System;
using System.Globalization;
using Obdalio.Core;

namespace Obdalio.Business
{
    /// <summary>
    /// A measuring range: lower and upper range values in <see cref="Unit"/>, shown with
    /// <see cref="Digits"/> significant digits.
    /// </summary>
    public class TRange
    {
        public TRange()
        {
        }

        public TRange(string name, Unit unit, double lrv, double urv, int digits)
        {
            Name = name;
            Unit = unit;
            LRV = lrv;
            URV = urv;
            Digits = digits;
        }

        public string Name { get; protected set; } = string.Empty;

        public Unit Unit { get; protected set; } = Unit.Empty;

        public double LRV { get; protected set; } = double.NaN;

        public double URV { get; protected set; } = double.NaN;

        /// <summary>significant digits a value of this range is shown with</summary>
        public int Digits { get; protected set; } = 6;

        /// <summary>decimals left once the integer digits of the full scale are taken from <see cref="Digits"/></summary>
        public int Decimals => CalculateDecimals(MaxAbsValue, Digits);

        public double Span => URV - LRV;

        public double MaxAbsValue => Math.Max(Math.Abs(LRV), Math.Abs(URV));

        public TAccuracy? Accuracy { get; set; }

        public RangeOption Option { get; protected set; } = new RangeOption();

        public string LRVText => FormatValue(LRV);

        public string URVText => FormatValue(URV);

        public string RangeTextWithoutUnit => $"{LRVText}~{URVText}";

        public string RangeText => $"{RangeTextWithoutUnit}{Unit?.Name}";

        public override string ToString() => RangeText;

        /// <summary>
        /// Decimals of a value shown with digits significant digits when the largest magnitude is
        /// maxAbs: 700 with 6 digits gives 3 (700.000).
        /// </summary>
        public static int CalculateDecimals(double maxAbs, int digits)
        {
            if (double.IsNaN(maxAbs) || double.IsInfinity(maxAbs)) return 0;
            int intDigits = maxAbs < 1 ? 1 : (int)Math.Floor(Math.Log10(maxAbs)) + 1;
            return Math.Max(0, digits - intDigits);
        }

        protected static string FormatValue(double value)
        {
            if (double.IsNaN(value)) return "--";
            return value.ToString("0.########", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Display limits of a range.
    /// </summary>
    public class RangeOption
    {
        public int DigitsMax { get; set; } = 7;
    }
}
