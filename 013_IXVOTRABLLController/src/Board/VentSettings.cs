/*
 * Vent target pressure in kPa plus its slew-rate option. It can be built from defaults, from
 * explicit values or from a ControlOption.
 */
using IXVOTRA.Common;
using Obdalio.Core;

namespace IXVOTRA.BLL.Controller.Board
{
    public class VentSettings
    {
        public VentSettings()
        {
            this.InternalVentPressure_kPa = 100d;
            this.VentSlewRateOption = new SlewRateOption();
        }

        public VentSettings(double internalVentPressure_kPa, SlewRateOption ventSlewRateOption)
        {
            this.InternalVentPressure_kPa = internalVentPressure_kPa;
            this.VentSlewRateOption = ventSlewRateOption;
        }

        public VentSettings(ControlOption ctrlOption)
        {
            this.InternalVentPressure_kPa = ctrlOption.AutoVentPressurekPa;
            this.VentSlewRateOption = ctrlOption.VentSlewRateOption;
        }

        public double InternalVentPressure_kPa { get; private set; }

        public SlewRateOption VentSlewRateOption { get; private set; }

        /// <summary>
        /// Works on the Clone() result rather than ctrlOption's own option, and sets its custom
        /// rate to the maximum so a forced vent runs at full speed.
        /// </summary>
        public static VentSettings CreateVentSettingsForInternalVent(ControlOption ctrlOption)
        {
            SlewRateOption slewRateOption = ctrlOption.VentSlewRateOption.Clone();
            slewRateOption.CustomSlewRate_kPa_sec = slewRateOption.MaxSlewRate_kPa_sec; //强制放空要用最快的放气速率.

            return new VentSettings(ctrlOption.AutoVentPressurekPa, slewRateOption);
        }
    }
}
