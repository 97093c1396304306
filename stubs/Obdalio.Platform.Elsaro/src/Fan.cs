// Stand-in for the Elsaro IPC's system fan controller.
namespace Obdalio.Platform.Elsaro.Fan
{
    /// <summary>
    /// The system fan: in smart mode the controller sets the speed from the temperature, in manual
    /// mode it runs at the duty ratio given. The stand-in keeps the mode and the ratio (0 to 1).
    /// </summary>
    public static class SystemFan
    {
        public static bool IsSmartMode { get; private set; } = true;

        private static float s_DutyRatio = 1;

        public static bool SetSmartMode(bool smart)
        {
            IsSmartMode = smart;
            return true;
        }

        /// <summary>False for a ratio outside 0 to 1.</summary>
        public static bool SetDutyRatio(float ratio)
        {
            if (ratio < 0 || ratio > 1) return false;
            s_DutyRatio = ratio;
            return true;
        }

        public static bool GetDutyRatio(out float ratio)
        {
            ratio = s_DutyRatio;
            return true;
        }
    }
}
