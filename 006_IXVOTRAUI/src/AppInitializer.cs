using Configuration;
using Framework;
using IconPacks;
using IXVOTRA.Common.Enum;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using System.Windows;

namespace IXVOTRA.UI
{
    /// <summary>
    /// Start-up of the UI: Initialize creates the application object and its resources,
    /// SettingsInitialize applies the user's tones, theme and language to them.
    /// </summary>
    public class AppInitializer
    {
        /// <summary>
        /// No message loop runs, so the application is shut down explicitly (Program exits the
        /// process) rather than when a window closes.
        /// </summary>
        public void Initialize()
        {
            App app = new App
            {
                ShutdownMode = ShutdownMode.OnExplicitShutdown
            };
            // Screen-size, window-state and touch resources the windows bind to.
            ResizeService.Instance(app);
        }

        public void SettingsInitialize()
        {
            UserConfig userConfig = UserConfig.Instance;

            SoundHelper.IsEnableKeyTone = userConfig.IsEnableButtonTone;
            SoundHelper.IsEnablePromptTone = userConfig.IsEnablePromptTone;

            bool isDark = userConfig.Theme == ThemeType.Dark;
            new PaletteHelper().SetLightDark(isDark);
            new SvgIconHelper().SetLightDark(isDark);

            // The language dictionary and its font and font-size dictionaries, as a language
            // change loads them (LanguageHelper.SetCurrentLanguage).
            string culture = userConfig.CurrentCulture;
            bool isCustom = userConfig.IsCustomCulture;
            ExCultureInfo cultureInfo = isCustom ? LanguageHelper.GetCustomCultureInfo(culture) : LanguageHelper.GetSystemCultureInfo(culture);
            var resources = Application.Current.Resources;
            resources.MergedDictionaries.Add(LanguageHelper.GetFileResource(ResourceType.Language, culture + ".xaml", isCustom));
            resources.MergedDictionaries.Add(LanguageHelper.GetFileResource(ResourceType.Font, cultureInfo.FontCode + ".xaml", isCustom));
            resources.MergedDictionaries.Add(LanguageHelper.GetFileResource(ResourceType.FontSize, cultureInfo.FontSize + ".xaml", isCustom));
            LanguageHelper.GetCurrentLanguageResource();
            LocalizationService.SetDefaultCulture();
        }
    }
}
