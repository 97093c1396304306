/*
 * Converts the height-correction inputs between SI and British imperial units with two fixed
 * factors: metres per foot for height and gravity, and kg/m³ per lb/ft³ for density.
 */
namespace Obdalio.Business.Config
{
    /// <summary>
    /// Converts height (m ↔ ft), density (kg/m³ ↔ lb/ft³) and gravity (m/s² ↔ ft/s²) between the
    /// SI and the British imperial system.
    /// </summary>
    public static class UnitsConverter
    {
        const double Foot_m = 0.3048;
        const double PoundPerCubicFoot_kg_m3 = 16.018463373960138;

        public static double ToBIHeight(double height_m) => height_m / Foot_m;

        public static double ToSIHeight(double height_ft) => height_ft * Foot_m;

        public static double ToBIDensity(double density_kg_m3) => density_kg_m3 / PoundPerCubicFoot_kg_m3;

        public static double ToSIDensity(double density_lb_ft3) => density_lb_ft3 * PoundPerCubicFoot_kg_m3;

        /// <summary>
        /// Gravity uses the foot factor because m/s² and ft/s² differ only in length, so 9.80665
        /// m/s² is about 32.17 ft/s².
        /// </summary>
        public static double ToBIGravity(double gravity_m_s2) => gravity_m_s2 / Foot_m;

        public static double ToSIGravity(double gravity_ft_s2) => gravity_ft_s2 * Foot_m;

        /// <summary>
        /// Equal systems return the value untouched; otherwise only the target decides the
        /// direction, so 10 ft to SI gives 3.048 m and 3.048 m to imperial gives 10 ft.
        /// </summary>
        public static double ToHeight(double value, UnitsType from, UnitsType to)
        {
            if (from == to) return value;
            return to == UnitsType.SI ? ToSIHeight(value) : ToBIHeight(value);
        }

        public static double ToDensity(double value, UnitsType from, UnitsType to)
        {
            if (from == to) return value;
            return to == UnitsType.SI ? ToSIDensity(value) : ToBIDensity(value);
        }

        public static double ToGravity(double value, UnitsType from, UnitsType to)
        {
            if (from == to) return value;
            return to == UnitsType.SI ? ToSIGravity(value) : ToBIGravity(value);
        }
    }
}
