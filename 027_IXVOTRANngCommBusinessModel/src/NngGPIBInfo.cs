using IXVOTRA.ConfigCenter.Config;

namespace IXVOTRA.NngComm.BusinessModel
{
    /// <summary>
    /// The configured GPIB address (GPIBConfig) with the USB-GPIB adapter it applies to.
    /// </summary>
    public class NngGPIBInfo : GPIBConfig
    {
        public string DeviceID { get; set; }
        public string PortName { get; set; }
        public string Product { get; set; }
    }
}
