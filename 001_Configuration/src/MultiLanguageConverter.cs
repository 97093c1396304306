/*
 * Joins the ToString text of each bound value into one label, separated by a space except when the
 * current culture is zh-Hans, zh-Hant or ja-JP, where the parts are run together.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Configuration
{
    public class MultiLanguageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length > 0)
            {
                string value = string.Empty;
                string flag = " ";

                string currentCulture = UserConfig.Instance.CurrentCulture;

                if (currentCulture == "zh-Hans" || currentCulture == "zh-Hant" || currentCulture == "ja-JP")
                {
                    flag = string.Empty;
                }

                for (int i = 0; i < values.Length; i++)
                {
                    if (i == 0)
                    {
                        // Null values add no text but still get a separator; for example, ["A",
                        // null, "B"] gives "A  B" with two spaces.
                        value += values[i]?.ToString();
                    }
                    else
                    {
                        value += flag + values[i]?.ToString();
                    }
                }
                return value;
            }
            else
            {
                return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
