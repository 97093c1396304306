/*
 * Carries a pressure type, a liquid flag, pressure and atmospheric values in kPa, an
 * atmospheric-reference flag, height, density, gravity and a Celsius temperature, with no logic.
 */
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngACHeightCorrection
    {
        public PressureType PressureType { get; set; }
        public bool IsLiquid { get; set; }
        public double Pressure_Kpa { get; set; }
        public double ATM_Kpa { get; set; }
        public bool IsATMRefEnable { get; set; }
        public double Height { get; set; }
        public double Density { get; set; }
        public double Gravity { get; set; }
        public double Temperature_Celsius { get; set; }
    }
}
