// Stand-in for the Elsaro IPC's PWM output board driver (duty ratio of the DRV outputs).
namespace Obdalio.Platform.Elsaro.NGIO.PIO1
{
    /// <summary>PWM channels; the stand-in keeps each channel's duty ratio (0 to 1).</summary>
    public static class PIO1
    {
        public const int ChannelCount = 2;

        private static readonly float[] s_Duty = new float[ChannelCount];

        /// <summary>False for a channel that does not exist or a ratio outside 0 to 1.</summary>
        public static bool SetDuty(int channel, float ratio)
        {
            if (channel < 0 || channel >= ChannelCount || ratio < 0 || ratio > 1) return false;
            s_Duty[channel] = ratio;
            return true;
        }

        public static float GetDuty(int channel) => s_Duty[channel];
    }
}
