using System.Collections.Generic;
using Obdalio.Core;

namespace Obdalio.Business.Pressure
{
    /// <summary>
    /// Pressure-type conversions and defaults.
    /// </summary>
    public static class PressureHelper
    {
        /// <summary>atmosphere used where no reading of it is at hand</summary>
        public const double StandardAtmosphere_kPa = 101.325;

        public static bool IsAbsolute(PressureType pType) => pType == PressureType.Absolute;

        /// <summary>
        /// Converts a value (in unit) of pressure type from to pressure type to: absolute minus
        /// the atmosphere is gauge, gauge plus the atmosphere is absolute. A NaN atmosphere counts
        /// as the standard atmosphere.
        /// </summary>
        public static double ConvertPType(double value, PressureUnit unit, PressureType from, PressureType to, double atmosphere_kPa_Abs)
        {
            if (IsAbsolute(from) == IsAbsolute(to)) return value;
            double atm = double.IsNaN(atmosphere_kPa_Abs) ? StandardAtmosphere_kPa : atmosphere_kPa_Abs;
            double value_kPa = PressureUnit.ConverttoKPa(value, unit);
            value_kPa = IsAbsolute(from) ? value_kPa - atm : value_kPa + atm;
            return PressureUnit.ConvertFromKPa(value_kPa, unit);
        }

        /// <summary>
        /// Default calibration points (kPa) of a channel: 0, 25, 50, 75 and 100 % of its union range.
        /// </summary>
        public static List<double> GetDefaultCalibrationPointsWithkPa(PressureChannel channel)
        {
            var range = channel.UnionRange;
            var points = new List<double>();
            for (int i = 0; i <= 4; i++)
                points.Add(range.LRV_kPa + range.Span_kPa * i / 4.0);
            return points;
        }
    }
}
