/*
 * Maps device and UI events to buzzer patterns. The short (100 ms) and long (500 ms) beeps repeat
 * a given number of times, and the over-range alarm is a continuous tone switched on and off.
 */
using Obdalio.Platform.Elsaro;

namespace IXVOTRA.Platform
{
    /// <summary>Prompts and alarms on the buzzer; the over-range alarm sounds until stopped.</summary>
    public static class SoundManager
    {
        private const int ShortBeepMilliseconds = 100;
        private const int LongBeepMilliseconds = 500;

        public static bool OverRangeAlarmEnable { get; set; } = true;

        public static bool SwitchActionPromptEnable { get; set; } = true;

        public static void OnlinePrompt() => Buzzer.Beep(ShortBeepMilliseconds, 2);

        public static void OfflinePrompt() => Buzzer.Beep(LongBeepMilliseconds, 1);

        public static void PlayDeviceOnline() => Buzzer.Beep(ShortBeepMilliseconds, 2);

        public static void StabilityPrompt() => Buzzer.Beep(ShortBeepMilliseconds, 1);

        public static void SwitchActionPrompt()
        {
            // Cleared, this flag silences only this prompt; the other prompts always beep.
            if (SwitchActionPromptEnable)
                Buzzer.Beep(ShortBeepMilliseconds, 1);
        }

        public static void StartOverRangeAlarm()
        {
            if (OverRangeAlarmEnable)
                Buzzer.Switch(true);
        }

        /// <summary>
        /// Not gated by OverRangeAlarmEnable, so an alarm already sounding can still be stopped
        /// after the flag is cleared.
        /// </summary>
        public static void StopOverRangeAlarm() => Buzzer.Switch(false);
    }
}
