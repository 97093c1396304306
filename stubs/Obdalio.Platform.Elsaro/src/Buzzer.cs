// Stand-in for the Elsaro IPC's buzzer.
namespace Obdalio.Platform.Elsaro
{
    /// <summary>The buzzer: beeps, or sounds until switched off. The stand-in keeps its state and counts the beeps.</summary>
    public static class Buzzer
    {
        public static bool IsOn { get; private set; }

        public static int BeepCount { get; private set; }

        public static void Beep(int milliseconds, int times)
        {
            if (milliseconds > 0 && times > 0)
                BeepCount += times;
        }

        public static void Switch(bool on)
        {
            IsOn = on;
        }
    }
}
