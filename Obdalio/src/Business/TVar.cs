using System.Globalization;
using Obdalio.Core;

namespace Obdalio.Business
{
    /// <summary>
    /// A named process variable (a value with its unit and display format), held by a
    /// <see cref="ProcessVariableManager"/>.
    /// </summary>
    public abstract class TVar
    {
        protected TVar(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>value in <see cref="Unit"/>; NaN while there is no reading</summary>
        public abstract double Value { get; }

        public abstract Unit Unit { get; }

        public virtual string UnitText => Unit?.Name ?? string.Empty;

        /// <summary>decimals shown by <see cref="ValueText"/></summary>
        public int Decimals { get; set; } = 3;

        /// <summary>most digits the value may be shown with</summary>
        public int MaxDigits { get; set; } = 7;

        public virtual string ValueText
        {
            get
            {
                double v = Value;
                if (double.IsNaN(v) || double.IsInfinity(v)) return "--";
                return v.ToString("F" + (Decimals < 0 ? 0 : Decimals), CultureInfo.InvariantCulture);
            }
        }

        public override string ToString() => $"{ValueText} {UnitText}";
    }
}
