/*
 * A WPF value converter that turns a RemindType into display text. It parses the value's string
 * form into the enum. FixedDateTime gives the timed-reminder label and every other value gives the
 * periodic-reminder label. Converting back always throws NotSupportedException.
 */
using System;
using System.Windows.Data;

using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.ViewModels
{
    public class RemindTypeToLanguageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            RemindType countingType;
            // If parsing fails, countingType holds the enum's default value, and the label then
            // depends on whether that default is FixedDateTime.
            Enum.TryParse(value.ToString(), out countingType);
            if (countingType == RemindType.FixedDateTime)
                return "定时提醒";
            else
                return "周期提醒";
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
