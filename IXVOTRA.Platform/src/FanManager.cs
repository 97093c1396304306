using Obdalio.Platform.Elsaro.Fan;

namespace IXVOTRA.Platform
{
    /// <summary>The system fan: smart (temperature-driven) or manual at a duty ratio.</summary>
    public static class FanManager
    {
        public enum SystemFanRunningMode
        {
            Auto,
            Manual,
            // the name the service reads the automatic mode under
            SmartMode = Auto,
        }

        public static SystemFanRunningMode RunningMode => SystemFan.IsSmartMode ? SystemFanRunningMode.Auto : SystemFanRunningMode.Manual;

        public static bool SetRunningMode(SystemFanRunningMode mode) => SystemFan.SetSmartMode(mode == SystemFanRunningMode.Auto);

        public static bool SetFan1DutyRatio(float ratio) => SystemFan.SetDutyRatio(ratio);

        public static bool GetFan1DutyRatio(out float ratio) => SystemFan.GetDutyRatio(out ratio);
    }
}
