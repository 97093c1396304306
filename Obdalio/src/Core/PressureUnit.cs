/*
 * Defines pressure units by how many kPa one unit holds and stores the reciprocal as Factor, so
 * every conversion multiplies or divides by Factor on either side of kPa. The built-in units are
 * static fields in a fixed list. Custom units live in a separate array that RegisterCustomUnits
 * and RemoveCustomUnits replace whole under a lock, and Collection joins both lists into a fresh
 * array on each read. The conversion helpers treat a null unit as kPa.
 */
namespace Obdalio.Core
{
    /// <summary>
    /// A pressure unit. Values convert through kPa: value in this unit = value in kPa * Factor.
    /// Built-in units have positive Ids, the unit codes the remote plug-ins and configs send (kPa 1133,
    /// psi 1141, ...); custom units (RegisterCustomUnits) have negative Ids.
    /// </summary>
    public class PressureUnit : Unit
    {
        /// <summary>
        /// Factor is 1 / kPaPerUnit: one bar holds 100 kPa, so Factor is 0.01 and 250 kPa * 0.01 =
        /// 2.5 bar. The type is Gauge unless ENGLISH is passed.
        /// </summary>
        private static PressureUnit Define(short id, string name, string communicationName, double kPaPerUnit, PressureUnitType type = PressureUnitType.Gauge)
            => new PressureUnit(id, name, communicationName, 1 / kPaPerUnit, type);

        private PressureUnit(short id, string name, string communicationName, double factor, PressureUnitType type)
            : base(id, name, communicationName, factor)
        {
            PUnitType = type;
        }

        /// <summary>
        /// A custom unit defined against baseUnit: one baseUnit is factor of this unit.
        /// </summary>
        public PressureUnit(short id, string name, PressureUnit baseUnit, double factor)
            : this(id, name, name, baseUnit.Factor * factor, baseUnit.PUnitType)
        {
        }

        /// <summary>
        /// Comes from the definition, or for a custom unit from its base unit.
        /// </summary>
        public PressureUnitType PUnitType { get; }

        public bool IsCustomized { get; set; }

        // kPa per unit: mercury at 0 °C 13595.1 kg/m³, water at 4 °C 999.972, at 20 °C 998.2071,
        // at 60 °F 999.0; standard gravity 9.80665 m/s².
        public static readonly PressureUnit Pa = Define(1130, "Pa", "Pa", 0.001);
        /// <summary>
        /// kPa has Factor 1, so both conversions return the value unchanged for it, the same result
        /// as a null unit.
        /// </summary>
        public static readonly PressureUnit kPa = Define(1133, "kPa", "kPa", 1);
        public static readonly PressureUnit MPa = Define(1132, "MPa", "MPa", 1000);
        public static readonly PressureUnit mbar = Define(1138, "mbar", "mbar", 0.1);
        public static readonly PressureUnit bar = Define(1137, "bar", "bar", 100);
        public static readonly PressureUnit kg_cm2 = Define(1145, "kgf/cm²", "kgf/cm2", 98.0665);
        public static readonly PressureUnit kgf_m2 = Define(2011, "kgf/m²", "kgf/m2", 0.00980665);
        public static readonly PressureUnit mmHg_0C = Define(1158, "mmHg@0°C", "mmHg", 0.133322387415);
        /// <summary>
        /// The cmHg and mHg rows scale mmHg@0°C by 10 and 1000.
        /// </summary>
        public static readonly PressureUnit cmHg_0C = Define(2009, "cmHg@0°C", "cmHg", 1.33322387415);
        public static readonly PressureUnit mHg_0C = Define(2010, "mHg@0°C", "mHg", 133.322387415);
        public static readonly PressureUnit mmH2O_4C = Define(1150, "mmH2O@4°C", "mmH2O", 0.00980637540);
        public static readonly PressureUnit cmH2O_4C = Define(2007, "cmH2O@4°C", "cmH2O", 0.0980637540);
        public static readonly PressureUnit mH2O_4C = Define(2008, "mH2O@4°C", "mH2O", 9.80637540);
        /// <summary>
        /// One atmosphere is 101.325 kPa and 760 Torr, so one Torr is about 0.133322 kPa.
        /// </summary>
        public static readonly PressureUnit torr = Define(1139, "Torr", "Torr", 101.325 / 760);
        public static readonly PressureUnit atm = Define(1140, "atm", "atm", 101.325);
        public static readonly PressureUnit psi = Define(1141, "psi", "psi", 6.894757293168, PressureUnitType.ENGLISH);
        /// <summary>
        /// A square foot is 144 square inches, so lb/ft² holds psi's kPa divided by 144.
        /// </summary>
        public static readonly PressureUnit lb_ft2 = Define(2002, "lb/ft²", "lb/ft2", 6.894757293168 / 144, PressureUnitType.ENGLISH);
        public static readonly PressureUnit inHg_0C = Define(1156, "inHg@0°C", "inHg", 3.386388640341, PressureUnitType.ENGLISH);
        public static readonly PressureUnit inH2O_4C = Define(1147, "inH2O@4°C", "inH2O", 0.249081935, PressureUnitType.ENGLISH);
        public static readonly PressureUnit ftH2O_4C = Define(1153, "ftH2O@4°C", "ftH2O", 2.98898322, PressureUnitType.ENGLISH);
        public static readonly PressureUnit inH2O_20C = Define(1148, "inH2O@20°C", "inH2O20", 0.248642103, PressureUnitType.ENGLISH);
        public static readonly PressureUnit ftH2O_20C = Define(1154, "ftH2O@20°C", "ftH2O20", 2.98370524, PressureUnitType.ENGLISH);
        public static readonly PressureUnit hPa = Define(1136, "hPa", "hPa", 0.1);
        public static readonly PressureUnit inHg_60F = Define(2024, "inHg@60°F", "inHg60F", 3.37685, PressureUnitType.ENGLISH);
        public static readonly PressureUnit inH2O_60F = Define(2005, "inH2O@60°F", "inH2O60F", 0.248843, PressureUnitType.ENGLISH);
        public static readonly PressureUnit ftH2O_60F = Define(2006, "ftH2O@60°F", "ftH2O60F", 2.986116, PressureUnitType.ENGLISH);
        /// <summary>
        /// A mTorr is a thousandth of a Torr, hence 760000 as the divisor.
        /// </summary>
        public static readonly PressureUnit mtorr = Define(28, "mTorr", "mTorr", 101.325 / 760000);
        public static readonly PressureUnit g_cm2 = Define(29, "gf/cm²", "gf/cm2", 0.0980665);
        /// <summary>
        /// tsi holds 2000 times the kPa of psi.
        /// </summary>
        public static readonly PressureUnit tsi = Define(30, "tsi", "tsi", 6.894757293168 * 2000, PressureUnitType.ENGLISH);
        public static readonly PressureUnit mmH2O_20C = Define(1151, "mmH2O@20°C", "mmH2O20", 0.00978903642);
        public static readonly PressureUnit cmH2O_20C = Define(2028, "cmH2O@20°C", "cmH2O20", 0.0978903642);
        public static readonly PressureUnit mH2O_20C = Define(2030, "mH2O@20°C", "mH2O20", 9.78903642);

        /// <summary>
        /// Static initializers run in textual order, so this array must stay after the unit fields;
        /// placed earlier it would hold nulls. It lists the built-ins in Collection's order, not in
        /// declaration order.
        /// </summary>
        private static readonly PressureUnit[] _DefaultUnits =
        {
            Pa, hPa, kPa, MPa, mbar, bar, psi, lb_ft2, tsi, atm, torr, mtorr, kg_cm2, kgf_m2, g_cm2,
            mmHg_0C, cmHg_0C, mHg_0C, inHg_0C, inHg_60F,
            mmH2O_4C, cmH2O_4C, mH2O_4C, inH2O_4C, ftH2O_4C,
            mmH2O_20C, cmH2O_20C, mH2O_20C, inH2O_20C, ftH2O_20C, inH2O_60F, ftH2O_60F,
        };

        /// <summary>
        /// Replaced whole rather than changed in place, so an array Collection has already returned
        /// keeps its contents.
        /// </summary>
        private static PressureUnit[] _CustomUnits = new PressureUnit[0];

        /// <summary>The built-in units followed by the registered custom units.</summary>
        public static PressureUnit[] Collection => _DefaultUnits.Concat(_CustomUnits).ToArray();

        /// <summary>The built-in units, with the custom units after them when asked for.</summary>
        public static PressureUnit[] GetDefaultUnits(bool includeCustomUnits)
            => includeCustomUnits ? Collection : (PressureUnit[])_DefaultUnits.Clone();

        /// <summary>Adds custom units; one with the Id of a registered custom unit replaces it.</summary>
        public static void RegisterCustomUnits(PressureUnit[] units)
        {
            // _DefaultUnits is never reassigned, so it serves as the lock object that orders
            // concurrent registrations and removals.
            lock (_DefaultUnits)
            {
                var ids = units.Select(o => o.Id).ToList();
                // With custom Ids -1 and -2 registered, registering a new -2 keeps -1, drops the
                // old -2 and appends the new one at the end. Two units with the same Id inside one
                // call are both kept.
                _CustomUnits = _CustomUnits.Where(o => !ids.Contains(o.Id)).Concat(units).ToArray();
            }
        }

        public static void RemoveCustomUnits()
        {
            lock (_DefaultUnits)
            {
                _CustomUnits = new PressureUnit[0];
            }
        }

        /// <summary>
        /// Example: psi's Factor is 1 / 6.894757293168 ≈ 0.145038, so 100 kPa becomes about 14.5038
        /// psi.
        /// </summary>
        public static double ConvertFromKPa(double value_kPa, PressureUnit unit) => unit is null ? value_kPa : value_kPa * unit.Factor;

        public static float ConvertFromKPa(float value_kPa, PressureUnit unit) => (float)ConvertFromKPa((double)value_kPa, unit);

        /// <summary>
        /// Divides by Factor: 2.5 bar / 0.01 = 250 kPa.
        /// </summary>
        public static double ConverttoKPa(double value, PressureUnit unit) => unit is null ? value : value / unit.Factor;

        public static float ConverttoKPa(float value, PressureUnit unit) => (float)ConverttoKPa((double)value, unit);

        /// <summary>
        /// Goes through kPa: 1 bar / 0.01 = 100 kPa, then 100 * 0.145038 ≈ 14.5038 psi. A null from
        /// or to stands for kPa.
        /// </summary>
        public static double Convert(double value, PressureUnit from, PressureUnit to) => ConvertFromKPa(ConverttoKPa(value, from), to);
    }

    public static class PressureUnitExtensions
    {
        /// <summary>
        /// Lets a double in kPa call ConvertFromKPa(unit) directly, with the same null-unit rule.
        /// </summary>
        public static double ConvertFromKPa(this double value_kPa, PressureUnit unit) => PressureUnit.ConvertFromKPa(value_kPa, unit);
    }
}
