using System.Globalization;

namespace Obdalio.Business
{
    /// <summary>
    /// Accuracy specification of a range.
    /// </summary>
    public abstract class TAccuracy
    {
        /// <summary>absolute tolerance (in the range's unit) over the whole range</summary>
        public abstract double GetAccuracyAbsValue(TRange range);

        /// <summary>absolute tolerance (in the range's unit) at a value of the range</summary>
        public virtual double GetAccuracyAbsValue(TRange range, double value) => GetAccuracyAbsValue(range);
    }

    /// <summary>
    /// Accuracy given as one fraction of full scale (the span): Value 0.0002 is ±0.02 %FS.
    /// </summary>
    public class TSingleAccuracy : TAccuracy
    {
        public TSingleAccuracy(double value)
        {
            Value = value;
        }

        public double Value { get; }

        public override double GetAccuracyAbsValue(TRange range) => Value * System.Math.Abs(range.Span);

        public override string ToString() => (Value * 100).ToString("0.####", CultureInfo.InvariantCulture) + "%FS";
    }
}
