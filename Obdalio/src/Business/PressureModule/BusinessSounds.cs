using System;

namespace Obdalio.Business.PressureModule
{
    /// <summary>
    /// The sounds of a module's events. The module itself plays the over-range alarm; the other
    /// prompts are played by the board that owns it.
    /// </summary>
    public class BusinessSounds
    {
        public BusinessSounds(Action startOverRangeAlarm, Action stopOverRangeAlarm, Action onlinePrompt, Action offlinePrompt,
            Action? stabilityPrompt = null, Action? switchActionPrompt = null)
        {
            StartOverRangeAlarm = startOverRangeAlarm;
            StopOverRangeAlarm = stopOverRangeAlarm;
        }

        public Action StartOverRangeAlarm { get; }

        public Action StopOverRangeAlarm { get; }
    }
}
