using System;

namespace IXVOTRA.Remote.Instruction.PACE6000
{
    /// <summary>
    /// Maps numeric pressure unit codes to the unit names used in commands.
    /// </summary>
    public class PaceUnitList
    {
        // Set the Pressure by unit:
        public static Tuple<int, string>[] PRESSURE_UNITS = {
            Tuple.Create( 1138, "MBAR"     ),  //  1/1000 bar
            Tuple.Create( 1137, "BAR"      ),
            Tuple.Create( 1130, "PA"       ),
            Tuple.Create( 1136, "HPA"      ),
            Tuple.Create( 1133, "KPA"      ),
            Tuple.Create( 1132, "MPA"      ),
            Tuple.Create( 1158, "MMHG"     ),  //  Millimeters of mercury  
            Tuple.Create( 2009, "CMHG"     ), //  Centimeters of mercury  
            Tuple.Create( 2010, "MHG"      ),  //  Meters of mercury  
            Tuple.Create( 1156, "INHG"     ),  //  Inches of mercury  
            Tuple.Create( 1145, "KG/CM2"   ),
            Tuple.Create( 2011, "KG/M2"    ),
            Tuple.Create( 1150, "MMH2O_4"  ),  //  Millimeters of water @ +4 deg C
            Tuple.Create( 2007, "CMH2O_4"   ), //  Centimeters of water @ +4 deg C
            Tuple.Create( 2008, "MH2O_4"  ),  //  Meters of water @ +4 deg C
            Tuple.Create( 1151, "MMH2O_20"  ), //  Millimeters of water @ +20 deg C
            Tuple.Create( 2028, "CMH2O_20"  ), //  Centimeters of water @ +20 deg C
            Tuple.Create( 2030, "MH2O_20"   ), //  Meters of water @ +20 deg C
            Tuple.Create( 1139, "TORR"  ),
            Tuple.Create( 1140, "ATM"   ),  //  Atmospheres
            Tuple.Create( 1141, "PSI"   ),  //  Pounds per square inch
            Tuple.Create( 2002, "LB/FT2"   ), // Pounds per square foot
            Tuple.Create( 1147, "INH2O_4"    ), // Inches of water @ +4 deg C
            Tuple.Create( 1148, "INH2O_20"   ), // Inches of water @ +20 deg C
            Tuple.Create( 2005, "INH2O_60"   ), // Inches of water @ +60 deg F
            Tuple.Create( 1153, "FTH2O_4"   ), // Feet of water @ +4 deg C
            Tuple.Create( 1154, "FTH2O_20"   ), // Feet of water @ +20 deg C
            Tuple.Create( 2006, "FTH2O_60"   ), // Feet of water @ +60 deg F
            Tuple.Create( -1, "USER1" ),
            Tuple.Create( -2, "USER2" ),
            Tuple.Create( -3, "USER3" ),
            Tuple.Create( -4, "USER4" )
        };
    }
}
