/*
 * Holds two static lookup tables keyed by pressure unit: the display label for each unit, and the
 * factor that turns a value in pascals into that unit. Both tables list the same 27 keys, so a
 * unit found in one is also found in the other. Mercury and water labels carry the reference
 * temperature they assume. The five user units have factor 1, which leaves pascal values
 * unchanged.
 */
using IXVOTRA.Common.Enum;
using System.Collections.Generic;


namespace IXVOTRA.UI.Models
{
    /// <summary>
    /// 工况单位数据仓储
    /// </summary>
    public static class UnitRepository
    {
        /// <summary>
        /// 压力单位
        /// </summary>
        public static Dictionary<PressureUnit, string> dicPressureUnits = new Dictionary<PressureUnit, string>() {
            { PressureUnit.Pa, "Pa" },
            { PressureUnit.hPa, "hPa" },
            { PressureUnit.KPa, "kPa" },
            { PressureUnit.MPa, "MPa" },
            { PressureUnit.mbar, "mbar" },
            { PressureUnit.bar, "bar" },
            { PressureUnit.Psi, "Psi" }, 
            { PressureUnit.mmHg, "mmHg@0℃" },
            { PressureUnit.cmHg, "cmHg@0℃" },
            { PressureUnit.mHg, "mHg@0℃" }, 
            { PressureUnit.inHg, "inHg@0℃"},
            { PressureUnit.mmH2O_4, "mmH2O@4℃" },
            { PressureUnit.mmH2O_20, "mmH2O@20℃" },
            { PressureUnit.mH2O_20, "mH2O@20℃" },
            { PressureUnit.nH2O_20, "nH2O@20℃" },
            { PressureUnit.kgf_m2, "kgf/m2" },
            { PressureUnit.kgf_cm2, "kgf/cm2" },
            { PressureUnit.mtOrr, "mtOrr" }, 
            { PressureUnit.torr,"torr"},
            { PressureUnit.atm, "atm"},
            { PressureUnit.lb_ft2, "lb/ft2"},
            { PressureUnit.tsi, "tsi"},
            { PressureUnit.USER1,"USER1"},
            { PressureUnit.USER2,"USER2"},
            { PressureUnit.USER3,"USER3"},
            { PressureUnit.USER4, "USER4"},
            { PressureUnit.USER5, "USER5"}
        };

        /// <summary>
        /// Multiply a pascal value by the factor to get the target unit. For example, 101325 Pa ×
        /// 0.00001 gives 1.01325 bar, and 101325 Pa × 0.001 gives 101.325 kPa; dividing by the
        /// factor goes back to pascals. A unit missing from the table makes the indexer throw
        /// KeyNotFoundException, which TryGetValue avoids.
        /// </summary>
        public static Dictionary<PressureUnit, double> dicPressureUnitsConvert = new Dictionary<PressureUnit, double>()
        {
            { PressureUnit.Pa, 1 },
            { PressureUnit.hPa, 0.01 },
            { PressureUnit.KPa, 0.001 },
            { PressureUnit.MPa, 0.000001 },
            { PressureUnit.mbar, 0.01 },
            { PressureUnit.bar, 0.00001 },
            { PressureUnit.Psi, 0.000145 },
            { PressureUnit.mmHg, 0.0075006 },
            { PressureUnit.cmHg, 0.00075006 },
            { PressureUnit.mHg, 0.0000075006 },
            { PressureUnit.inHg, 0.0002953 },            
            { PressureUnit.mmH2O_4, 0.101972 },
            { PressureUnit.mmH2O_20, 0.1022 },
            { PressureUnit.mH2O_20, 0.0001 },
            { PressureUnit.nH2O_20, 0.004022 },
            { PressureUnit.kgf_m2, 0.1019716 },
            { PressureUnit.kgf_cm2, 0.0000102 },
            { PressureUnit.mtOrr, 7.5006 },
            { PressureUnit.torr, 0.0075006 },
            { PressureUnit.atm, 0.00000986923 },
            { PressureUnit.lb_ft2, 0.0208854 },
            { PressureUnit.tsi, 0.0000000725189},
            { PressureUnit.USER1,1},
            { PressureUnit.USER2,1},
            { PressureUnit.USER3,1},
            { PressureUnit.USER4, 1},
            { PressureUnit.USER5, 1}
        };
    }
}
