/*
 * Converts a DPI unit index into an Obdalio.Core.PressureUnit value through a single switch. An
 * index with no case, such as 0, 21 or anything above 24, returns null, so callers must check the
 * result before using it.
 */
using IXVOTRA.Remote.Instruction.DPI.Commands;

namespace IXVOTRA.Remote.Instruction.DPI.Commands
{
    public class UnitMap
    {
        /// <summary>
        /// Uses the same 1-based numbering that CMD_SetUnits accepts; for example, index 5 returns
        /// bar and index 24 returns hPa.
        /// </summary>
        public static Obdalio.Core.PressureUnit ConverToPressureUnitFromDPIUnitIndex(int unitIndex) {
            switch (unitIndex) {
                case 1:
                    return Obdalio.Core.PressureUnit.Pa;
                case 2:
                    return Obdalio.Core.PressureUnit.kPa;
                case 3:
                    return Obdalio.Core.PressureUnit.MPa;
                case 4:
                    return Obdalio.Core.PressureUnit.mbar;
                case 5:
                    return Obdalio.Core.PressureUnit.bar;
                case 6:
                    return Obdalio.Core.PressureUnit.kg_cm2;
                case 7:
                    return Obdalio.Core.PressureUnit.kgf_m2;
                case 8:
                    return Obdalio.Core.PressureUnit.mmHg_0C;
                case 9:
                    return Obdalio.Core.PressureUnit.cmHg_0C;
                case 10:
                    return Obdalio.Core.PressureUnit.mHg_0C;
                case 11:
                    return Obdalio.Core.PressureUnit.mmH2O_4C;
                case 12:
                    return Obdalio.Core.PressureUnit.cmH2O_4C;
                case 13:
                    return Obdalio.Core.PressureUnit.mH2O_4C;
                case 14:
                    return Obdalio.Core.PressureUnit.torr;
                case 15:
                    return Obdalio.Core.PressureUnit.atm;
                case 16:
                    return Obdalio.Core.PressureUnit.psi;
                case 17:
                    return Obdalio.Core.PressureUnit.lb_ft2;
                case 18:
                    return Obdalio.Core.PressureUnit.inHg_0C;
                case 19:
                    return Obdalio.Core.PressureUnit.inH2O_4C;
                case 20:
                    return Obdalio.Core.PressureUnit.ftH2O_4C;
                case 22:
                    return Obdalio.Core.PressureUnit.inH2O_20C;
                case 23:
                    return Obdalio.Core.PressureUnit.ftH2O_20C;
                case 24:
                    return Obdalio.Core.PressureUnit.hPa;
                // Returns null instead of throwing, so an unmapped index does not stop the caller
                // and the caller decides how to handle it.
                default:
                    return null;
            }
        }
    }
}
