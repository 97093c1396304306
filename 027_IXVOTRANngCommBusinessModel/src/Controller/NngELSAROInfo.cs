/*
 * Holds integer board readings, grouped under one container: CPU, chipset and system temperatures
 * in Celsius, and rail voltages, most of them named in millivolts.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <remarks> Elsaro 主板的相關資訊 </remarks>
    public class NngELSAROInfo
    {
        /// <summary>
        /// Both nested objects are created when the container is constructed, so a new
        /// NngELSAROInfo has non-null temperature and voltage members until a caller replaces them.
        /// </summary>
        public NngELSAROTemperatures ELSAROTemperatures = new NngELSAROTemperatures();
        public NngELSAROVoltages ELSAROVoltages = new NngELSAROVoltages();
    }
    public class NngELSAROTemperatures
    {
        public int CpuCelsius { get; set; }
        public int ChipsetCelsius { get; set; }
        public int SystemCelsius { get; set; }
    }
    public class NngELSAROVoltages
    {
        public int VCORE_mV { get; set; }
        public int VCC5V_mV { get; set; }
        public int VCC3V_mV { get; set; }
        public int VBAT { get; set; }
        public int V5_mV { get; set; }
        public int VSB5V_mV { get; set; }
        public int V12_mV { get; set; }
        public int VDIMM_mV { get; set; }
        public int VSB3V_mV { get; set; }
    }
}
