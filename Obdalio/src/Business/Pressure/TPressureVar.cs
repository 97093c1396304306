/*
 * Keeps one pressure reading in kPa; SetValue stores it with its type and unit, and SetFormat
 * changes only how it is shown.
 */
using Obdalio.Core;

namespace Obdalio.Business.Pressure
{
    /// <summary>
    /// A pressure variable: kept in kPa, presented in its pressure unit.
    /// </summary>
    public class TPressureVar : TVar
    {
        public TPressureVar(string name)
            : base(name)
        {
        }

        public double Value_kPa { get; private set; } = double.NaN;

        public PressureType PType { get; private set; } = PressureType.Gauge;

        public PressureUnit PUnit { get; private set; } = PressureUnit.kPa;

        /// <summary>
        /// Converted on every read, so a new PUnit re-presents the stored kPa.
        /// </summary>
        public override double Value => PressureUnit.ConvertFromKPa(Value_kPa, PUnit);

        public override Unit Unit => PUnit;

        internal void SetValue(double value_kPa, PressureType pType, PressureUnit pUnit)
        {
            // The caller passes kPa; PType is stored as given, never converted.
            Value_kPa = value_kPa;
            PType = pType;
            PUnit = pUnit;
        }

        internal void SetFormat(PressureUnit pUnit, int decimals, int maxDigits)
        {
            PUnit = pUnit;
            Decimals = decimals;
            MaxDigits = maxDigits;
        }
    }
}
