using IXVOTRA.ConfigCenter.Config;

namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngModuleCalibrationRemind
    {
        public NngRemindTime InnerModuleRemindTime { get; set; } = new NngRemindTime();
        public NngRemindTime ExterModuleRemindTime { get; set; } = new NngRemindTime();
        public NngRemindTime ATMModuleRemindTime { get; set; } = new NngRemindTime();
    }

    /// <summary>
    /// A module calibration reminder as the configuration keeps it (RemindTime).
    /// </summary>
    public class NngRemindTime : RemindTime
    {
    }
}
