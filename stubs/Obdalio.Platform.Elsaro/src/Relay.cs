// Stand-in for the Elsaro IPC's relay outputs driver (the control board's power supply).
namespace Obdalio.Platform.Elsaro.ElsaroRelay
{
    /// <summary>Relay channels; the stand-in keeps whether each is closed.</summary>
    public static class Relay
    {
        public const int ChannelCount = 2;

        private static readonly bool[] s_Closed = new bool[ChannelCount];

        public static bool Set(int channel, bool closed)
        {
            if (channel < 0 || channel >= ChannelCount) return false;
            s_Closed[channel] = closed;
            return true;
        }

        public static bool Get(int channel) => channel >= 0 && channel < ChannelCount && s_Closed[channel];
    }
}
