using Obdalio.Core;

namespace IXVOTRA.Remote.Instruction.GlobalFeature
{
    /// <summary>
    /// A pressure unit as the TelroRel protocol knows it: its unit code and its name.
    /// </summary>
    public class TelroRelPUnit
    {
        public int Id { get; }

        public string Name { get; }

        public TelroRelPUnit(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }

    /// <summary>
    /// The pressure units of the TelroRel protocol, keyed by the system's unit. Codes count from 1
    /// in the order below; the name is the unit's communication name ("kPa", "inHg").
    /// </summary>
    public static class TelroRelPUnitCollection
    {
        private static readonly PressureUnit[] s_Units =
        {
            PressureUnit.Pa, PressureUnit.kPa, PressureUnit.MPa, PressureUnit.mbar, PressureUnit.bar,
            PressureUnit.kg_cm2, PressureUnit.kgf_m2, PressureUnit.mmHg_0C, PressureUnit.cmHg_0C, PressureUnit.mHg_0C,
            PressureUnit.mmH2O_4C, PressureUnit.cmH2O_4C, PressureUnit.mH2O_4C, PressureUnit.torr, PressureUnit.atm,
            PressureUnit.psi, PressureUnit.lb_ft2, PressureUnit.inHg_0C, PressureUnit.inH2O_4C, PressureUnit.ftH2O_4C,
            PressureUnit.inH2O_20C, PressureUnit.ftH2O_20C, PressureUnit.hPa,
        };

        public static Dictionary<PressureUnit, TelroRelPUnit> Map { get; } =
            s_Units.Select((unit, i) => (unit, i)).ToDictionary(o => o.unit, o => new TelroRelPUnit(o.i + 1, o.unit.CommunicationName));

        /// <summary>
        /// The protocol's name of a system unit; null for a unit the protocol does not know.
        /// </summary>
        public static string GetTelroRelPUnitName(PressureUnit unit)
        {
            return unit != null && Map.TryGetValue(unit, out var pUnit) ? pUnit.Name : null;
        }

        public static string GetTelroRelPUnitName(int unitId)
        {
            return GetTelroRelPUnitName(Units.GetUnitById(unitId) as PressureUnit);
        }
    }
}
