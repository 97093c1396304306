/*
 * Height correction settings: a metric flag, height, density, gravity, and temperature in two
 * fields with limits and a unit id and text. Enabled starts false.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngHeightCorrection
    {
        public bool IsMetric { get; set; }
        public double Height { get; set; }
        public double Density { get; set; }
        public double Gravity { get; set; }
        public double Temperature { get; set; }
        public double Temperature_Celsius { get; set; }
        public double TemperatureLowerLimit { get; set; }
        public double TemperatureUpperLimit { get; set; }
        public int TemperatureUnitId { get; set; }
        public string TemperatureUnitText { get; set; }
        public bool Enabled { get; set; } = false;
    }
}
