using Obdalio.Core;

namespace IXVOTRA.Remote.Instruction.RenraRex
{
    public class CPCUnitList
    {
        public CPCUnitList()
        {
        }

        /// <summary>
        /// CPC4000 special units.
        /// </summary>
        private static PressureUnit[] unitUser = PressureUnit.Collection.Where(o => o.Id < 0).ToArray();

        /// <summary>
        /// Unit list.
        /// </summary>
        public static Tuple<int, string, PressureUnit>[] PRESSURE_UNITS
        = [
            new Tuple<int, string, PressureUnit>(1, "psi", PressureUnit.psi), // "PSI" - pound/sq. inch
            new Tuple<int, string, PressureUnit>(2, "INHGOC", PressureUnit.inHg_0C), // "inHgoC" - inch Mercury @ 0oC
            new Tuple<int, string, PressureUnit>(3, "INHG60F", PressureUnit.inHg_60F), // "inHg60oF" - inch Mercury @ 60oF
            new Tuple<int, string, PressureUnit>(4, "inH2O_4C", PressureUnit.inH2O_4C), // "inH2O4oC" - inch water @ 4oC
            new Tuple<int, string, PressureUnit>(5, "inH2O_20C", PressureUnit.inH2O_20C), // "inH2O20oC" - inch water @ 20oC
            new Tuple<int, string, PressureUnit>(6, "INH2O60F", PressureUnit.inH2O_60F), // "inH2O60oF" - inch water @ 60oF
            new Tuple<int, string, PressureUnit>(7, "FTH2O4C", PressureUnit.ftH2O_4C), // "ftH2O4oC" - ft. water @ 4oC
            new Tuple<int, string, PressureUnit>(8, "FTH2O20C", PressureUnit.ftH2O_20C), // "ftH2O20oC" - ft. water @ 20oC
            new Tuple<int, string, PressureUnit>(9, "FTH2O60F", PressureUnit.ftH2O_60F), // "ftH2O60oF" - ft. water @ 60oF
            new Tuple<int, string, PressureUnit>(10, "MTORR", PressureUnit.mtorr), // "mTorr" - milliTorr
            new Tuple<int, string, PressureUnit>(11, "INSW", unitUser[0]), // "inSW" - inch salt water
            new Tuple<int, string, PressureUnit>(12, "FTSW", unitUser[0]), // "ftSW" - ft. salt water
            new Tuple<int, string, PressureUnit>(13, "ATM", PressureUnit.atm), // "atm" - atmosphere
            new Tuple<int, string, PressureUnit>(14, "BAR", PressureUnit.bar), // "bar" - bar
            new Tuple<int, string, PressureUnit>(15, "MBAR", PressureUnit.mbar), // "mbar" - millibar
            new Tuple<int, string, PressureUnit>(16, "MMH2O4C", PressureUnit.mmH2O_4C), // "mmH2O4oC" - millimeter water @ 4oC
            new Tuple<int, string, PressureUnit>(17, "CMH2O4C", PressureUnit.cmH2O_4C), // "cmH2O4oC" - centimeter water @ 4oC
            new Tuple<int, string, PressureUnit>(18, "MH2O4C", PressureUnit.mH2O_4C), // "mH2O4oC" - meter water @ 4oC
            new Tuple<int, string, PressureUnit>(19, "MMHG0C", PressureUnit.mmHg_0C), // "mmHg0oC" - millimeter Mercury @ 0oC
            new Tuple<int, string, PressureUnit>(20, "CMHG0C", PressureUnit.cmHg_0C), // "cmHg0oC" - centimeter Mercury @ 0oC
            new Tuple<int, string, PressureUnit>(21, "TORR", PressureUnit.torr), // "Torr" - Torr
            new Tuple<int, string, PressureUnit>(22, "KPA", PressureUnit.kPa), // "kPa" - kiloPascal
            new Tuple<int, string, PressureUnit>(23, "PA", PressureUnit.Pa), // "Pa" - Pascal
            new Tuple<int, string, PressureUnit>(24, "DYN/CM 2", unitUser[0]), // "Dyn/cm2" - dyne/sq. centimeter
            new Tuple<int, string, PressureUnit>(25, "G/CM 2", PressureUnit.g_cm2), // "g/cm2" - gram/sq. centimeter
            new Tuple<int, string, PressureUnit>(26, "KG/CM 2", PressureUnit.kg_cm2), // "kg/cm2" - kilogram/sq. centimeter
            new Tuple<int, string, PressureUnit>(27, "MSW", unitUser[0]), // "mSW" - meter salt water
            new Tuple<int, string, PressureUnit>(28, "OSI", unitUser[0]), // "oSI" - OSI (oil weight PPG times TVD) 
            new Tuple<int, string, PressureUnit>(29, "PSF", PressureUnit.lb_ft2), // "psf" - pounds/sq. foot
            new Tuple<int, string, PressureUnit>(30, "TSF", unitUser[0]), // "tsf" - tons/sq. foot
            new Tuple<int, string, PressureUnit>(31, "%OFRANGE", unitUser[0]), // "%ofRange" - % of Range
            new Tuple<int, string, PressureUnit>(32, "UHG0C", unitUser[0]), // "uHg0oC" - micron Mercury @ 0oC
            new Tuple<int, string, PressureUnit>(33, "TSI", PressureUnit.tsi), // "Tsi" - ton/sq. inch
            new Tuple<int, string, PressureUnit>(34, "MHG0C", PressureUnit.mHg_0C), // "mHg0oC" - meter hg @ 0oC
            new Tuple<int, string, PressureUnit>(35, "HPA", PressureUnit.hPa), // "hPa" - hectoPascal
            new Tuple<int, string, PressureUnit>(36, "MPA", PressureUnit.MPa), // "MPa" - MegaPascal
            new Tuple<int, string, PressureUnit>(37, "MMH2O20C", PressureUnit.mmH2O_20C), // "mmH2O20oC" - millimeter water @ 20oC
            new Tuple<int, string, PressureUnit>(38, "CMH2O20C", PressureUnit.cmH2O_20C), // "cmH2O20oC" - centimeter water @ 20oC
            new Tuple<int, string, PressureUnit>(39, "MH2O20C", PressureUnit.mH2O_20C), // "mH2O20oC" - meter water @ 20oC
            new Tuple<int, string, PressureUnit>(40, "USER1", unitUser[0]), // "User1"
            new Tuple<int, string, PressureUnit>(41, "USER2", unitUser[1]), // "User2"
        ];
    }
}
