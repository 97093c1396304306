using System;
using Obdalio.Core;

namespace Obdalio.Business.Pressure
{
    /// <summary>
    /// A pressure range: LRV..URV of a pressure type in a pressure unit.
    /// </summary>
    public class TPressureRange : TRange
    {
        public TPressureRange()
            : this(string.Empty, PressureType.Gauge, PressureUnit.kPa, double.NaN, double.NaN, 6)
        {
        }

        public TPressureRange(TPressureRange other)
        {
            CopyFrom(other);
        }

        public TPressureRange(string name, PressureType pType, PressureUnit pUnit, double lrv, double urv, int digits)
            : base(name, pUnit, lrv, urv, digits)
        {
            PType = pType;
            PUnit = pUnit;
            RangeLevel = GetRangeLevel(MaxAbsValue_kPa);
        }

        /// <summary>a range with no values</summary>
        public static TPressureRange Empty => new TPressureRange();

        public PressureType PType { get; private set; }

        public PressureUnit PUnit { get; private set; } = PressureUnit.kPa;

        public bool IsAbsolute => PressureHelper.IsAbsolute(PType);

        public PressueRangeLevel RangeLevel { get; private set; } = PressueRangeLevel.L1;

        public double LRV_kPa => PressureUnit.ConverttoKPa(LRV, PUnit);

        public double URV_kPa => PressureUnit.ConverttoKPa(URV, PUnit);

        public double Span_kPa => URV_kPa - LRV_kPa;

        public double MaxAbsValue_kPa => PressureUnit.ConverttoKPa(MaxAbsValue, PUnit);

        /// <summary>
        /// true when the range can be shown in unit: its full scale needs no more integer digits
        /// than Option.DigitsMax and still shows three significant digits.
        /// </summary>
        public bool IsQualifiedPressureUnit(PressureUnit unit)
        {
            if (unit == null || double.IsNaN(MaxAbsValue)) return false;
            double maxAbs = Math.Abs(PressureUnit.ConvertFromKPa(MaxAbsValue_kPa, unit));
            if (double.IsNaN(maxAbs) || double.IsInfinity(maxAbs)) return false;
            return maxAbs < Math.Pow(10, Option.DigitsMax) && maxAbs >= Math.Pow(10, 3 - Option.DigitsMax);
        }

        /// <summary>
        /// Makes this range the source range expressed as pType in pUnit with digits significant
        /// digits (gauge and absolute differ by the standard atmosphere).
        /// </summary>
        public void Update(TPressureRange source, PressureType pType, PressureUnit pUnit, int digits)
        {
            var src = new TPressureRange(source);
            double lrv_kPa = PressureHelper.ConvertPType(src.LRV_kPa, PressureUnit.kPa, src.PType, pType, PressureHelper.StandardAtmosphere_kPa);
            double urv_kPa = PressureHelper.ConvertPType(src.URV_kPa, PressureUnit.kPa, src.PType, pType, PressureHelper.StandardAtmosphere_kPa);
            CopyFrom(src);
            PType = pType;
            PUnit = pUnit;
            Unit = pUnit;
            LRV = PressureUnit.ConvertFromKPa(lrv_kPa, pUnit);
            URV = PressureUnit.ConvertFromKPa(urv_kPa, pUnit);
            Digits = digits;
        }

        /// <summary>
        /// Makes target the source range expressed as pType in pUnit with digits significant digits.
        /// </summary>
        public static void Update(TPressureRange target, TPressureRange source, PressureType pType, PressureUnit pUnit, int digits)
        {
            target.Update(source, pType, pUnit, digits);
        }

        /// <summary>decade of a full scale in kPa</summary>
        private static PressueRangeLevel GetRangeLevel(double maxAbs_kPa)
        {
            if (double.IsNaN(maxAbs_kPa) || maxAbs_kPa < 10) return PressueRangeLevel.L1;
            int level = (int)Math.Floor(Math.Log10(maxAbs_kPa)) + 1;
            return (PressueRangeLevel)Math.Min(level, (int)PressueRangeLevel.L6);
        }

        private void CopyFrom(TPressureRange other)
        {
            Name = other.Name;
            PType = other.PType;
            PUnit = other.PUnit;
            Unit = other.PUnit;
            LRV = other.LRV;
            URV = other.URV;
            Digits = other.Digits;
            Accuracy = other.Accuracy;
            Option = other.Option;
            RangeLevel = other.RangeLevel;
        }
    }
}
