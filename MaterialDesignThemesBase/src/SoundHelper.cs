/*
 * Plays UI sounds from wav files in the program folder and falls back to a Windows system sound
 * when a file is absent. Key tones and prompt tones each have their own switch, and the screenshot
 * sound ignores both. Key tones are debounced against the time of the last tone actually played.
 */
using System;
using System.IO;
using System.Media;

namespace MaterialDesignThemesBase
{
    /// <summary>
    /// 界面提示音:按键音、错误音、弹窗音、截图音。声音文件为程序目录下 resources\sounds\*.wav,没有文件时用系统声音
    /// </summary>
    public static class SoundHelper
    {
        /// <summary>
        /// 两次按键音的最小间隔,毫秒(一次触摸产生的重复点击只响一次)
        /// </summary>
        private const double KeyToneIntervalMilliseconds = 50;

        /// <summary>
        /// DateTime.MinValue makes the first key tone always pass the interval check.
        /// </summary>
        private static DateTime _LastClickTime = DateTime.MinValue;

        /// <summary>
        /// 是否启用按键音
        /// </summary>
        public static bool IsEnableKeyTone { get; set; } = true;

        /// <summary>
        /// 是否启用提示音
        /// </summary>
        public static bool IsEnablePromptTone { get; set; } = true;

        /// <summary>
        /// 按键音
        /// </summary>
        public static void PlayKeyTone()
        {
            if (!IsEnableKeyTone) return;
            DateTime now = DateTime.Now;
            // Measured from the last tone played, not the last click. For example, clicks at 0, 30
            // and 60 ms sound at 0 and 60, since 60 − 0 ≥ 50.
            if ((now - _LastClickTime).TotalMilliseconds < KeyToneIntervalMilliseconds) return;
            _LastClickTime = now;
            Play("KeyTone", SystemSounds.Beep);
        }

        /// <summary>
        /// 系统时间被修改后调用,使下一次按键音不受旧的点击时间影响
        /// </summary>
        public static void ResetLastClickTime()
        {
            _LastClickTime = DateTime.MinValue;
        }

        /// <summary>
        /// 输入错误提示音
        /// </summary>
        public static void PlayErrorAudio()
        {
            if (!IsEnablePromptTone) return;
            Play("Error", SystemSounds.Hand);
        }

        /// <summary>
        /// 弹窗提示音
        /// </summary>
        public static void PlayShowDialog()
        {
            if (!IsEnablePromptTone) return;
            Play("ShowDialog", SystemSounds.Asterisk);
        }

        /// <summary>
        /// 截图提示音
        /// </summary>
        public static void PlayScreenShot()
        {
            Play("ScreenShot", SystemSounds.Exclamation);
        }

        private static void Play(string name, SystemSound fallback)
        {
            try
            {
                // The file is looked up on every call, so a file added or removed while running
                // takes effect on the next sound.
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resources", "sounds", name + ".wav");
                if (File.Exists(file))
                {
                    // SoundPlayer.Play plays asynchronously, so the calling thread is not held for
                    // the sound's length.
                    new SoundPlayer(file).Play();
                }
                else
                {
                    fallback.Play();
                }
            }
            catch (Exception)
            {
                // 没有声音设备时不提示
            }
        }
    }
}
