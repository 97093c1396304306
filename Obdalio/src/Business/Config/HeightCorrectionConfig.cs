using Obdalio.Core;

namespace Obdalio.Business.Config
{
    /// <summary>
    /// Settings of the head (height) correction: height of the device under test above the
    /// reference, medium density and local gravity in the system of UnitsType, and the medium
    /// temperature.
    /// </summary>
    public class HeightCorrectionConfig
    {
        public bool Enable { get; set; }

        public UnitsType UnitsType { get; set; } = UnitsType.Metric;

        public double Height { get; set; }

        /// <summary>medium density; for a gas, the density at 0 °C and 101.325 kPa</summary>
        public double Density { get; set; } = 1.293;

        public double Gravity { get; set; } = 9.80665;

        public double TemperatureValue { get; set; } = 20;

        public Unit TemperatureUnit { get; set; } = Core.TemperatureUnit.C;

        /// <summary>height in m</summary>
        public double GetHeight_SI() => UnitsConverter.ToHeight(Height, UnitsType, UnitsType.SI);

        /// <summary>density in kg/m³</summary>
        public double GetDensity_SI() => UnitsConverter.ToDensity(Density, UnitsType, UnitsType.SI);

        /// <summary>gravity in m/s²</summary>
        public double GetGravity_SI() => UnitsConverter.ToGravity(Gravity, UnitsType, UnitsType.SI);
    }
}
