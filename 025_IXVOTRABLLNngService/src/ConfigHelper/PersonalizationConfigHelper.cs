/*
 * Applies the saved personalization settings to the device: system volume, screen brightness and
 * the over-range alarm and switch-action tone switches.
 */
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.Platform;
using Obdalio.OS.Audio;
using Obdalio.Platform.Elsaro;

namespace IXVOTRA.BLL.NngService.ConfigHelper
{
    public class PersonalizationConfigHelper
    {
        internal static void LoadingPersonalizationConfig()
        {
            PersonalizationConfig config = UserConfigManager.GetPersonalizationConfig();
            // Unmutes before setting the level, so a saved volume is audible after loading.
            VolumeHelper.Mute = false;
            SetSystemVolume(config.VolumeValue);
            // Brightness is clamped to 10–100, e.g. 5 becomes 10 and 120 becomes 100.
            Backlight.SetBrightness(config.BrightValue > 100 ? 100 : (config.BrightValue < 10 ? 10 : config.BrightValue));

            SoundManager.OverRangeAlarmEnable = config.EnableAlarmTone;
            SoundManager.SwitchActionPromptEnable = config.EnablePressureSwitchTone;
        }

        internal static bool SetSystemVolume(double volume)
        {
            // 声音调节范围从20%~55%
            if (volume > 100) volume = 100;
            if (volume < 0) volume = 0;
            // Maps the clamped 0–100 user value linearly onto 20–55, e.g. 0 gives 20, 50 gives
            // 37.5 and 100 gives 55.
            volume = 20 + 0.35 * volume;
            if (volume > 55) volume = 55; else if (volume < 20) volume = 20;
            return VolumeHelper.SetSystemVolume(volume);
        }

    }
}
