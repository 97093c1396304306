// Stand-in for the Elsaro IPC's hardware monitor (Super-I/O temperatures and supply voltages).
namespace Obdalio.Platform.Elsaro
{
    /// <summary>
    /// Temperatures and supply voltages. The stand-in reads the CPU temperature from this machine
    /// (Linux thermal zone) where it can; the other readings are the stand-in board's own, nominal
    /// unless set.
    /// </summary>
    public static class HWMonitor
    {
        public class TemperatureReadings
        {
            private int _CpuCelsius = 40;

            public int CpuCelsius
            {
                get => int.TryParse(ReadThermalZone(), out int milliCelsius) ? milliCelsius / 1000 : _CpuCelsius;
                set => _CpuCelsius = value;
            }

            public int ChipsetCelsius { get; set; } = 40;
            public int SystemCelsius { get; set; } = 35;

            private static string ReadThermalZone()
            {
                try
                {
                    return System.IO.File.ReadAllText("/sys/class/thermal/thermal_zone0/temp").Trim();
                }
                catch (System.Exception)
                {
                    return string.Empty;
                }
            }
        }

        public class VoltageReadings
        {
            public int VCORE_mV { get; set; } = 1100;
            public int VCC5V_mV { get; set; } = 5000;
            public int VCC3V_mV { get; set; } = 3300;
            public int VBAT { get; set; } = 3000;
            public int V5_mV { get; set; } = 5000;
            public int VSB5V_mV { get; set; } = 5000;
            public int V12_mV { get; set; } = 12000;
            public int VDIMM_mV { get; set; } = 1200;
            public int VSB3V_mV { get; set; } = 3300;
        }

        public static TemperatureReadings Temperatures { get; } = new TemperatureReadings();

        public static VoltageReadings Voltages { get; } = new VoltageReadings();
    }
}
