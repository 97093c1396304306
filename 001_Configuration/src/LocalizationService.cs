/*
 * Applies a .NET culture to the current thread and as the default for new threads, logging and
 * swallowing any failure such as an unknown culture name.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using Obdalio.Log;

namespace Configuration
{
    public class LocalizationService
    {
        public static void SetDefaultCulture()
        {
            try
            {
                string culture = SystemConfig.Instance.DefaultCulture;
                // A non-empty user culture overrides the system default; for example,
                // DefaultCulture en-US with CurrentCulture de-DE applies de-DE.
                if (!string.IsNullOrEmpty(UserConfig.Instance.CurrentCulture)) culture = UserConfig.Instance.CurrentCulture;
                var cultureInfo = new System.Globalization.CultureInfo(culture);
                System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
                System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
                // Sets the WPF default Language for all elements from the thread's CurrentCulture
                // tag. WPF allows this metadata override once per type, so a second call throws
                // and is logged by the catch.
                FrameworkElement.LanguageProperty.OverrideMetadata(
                    typeof(FrameworkElement), new FrameworkPropertyMetadata(
                        XmlLanguage.GetLanguage(
                            System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag
                        )));
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }
        public static void SetCulture(string culture)
        {
            try
            {
                var cultureInfo = new System.Globalization.CultureInfo(culture);
                // Unlike SetDefaultCulture, this also sets the thread's formatting culture, and it
                // leaves the WPF Language property untouched.
                System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
                System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
                System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }
    }
}
