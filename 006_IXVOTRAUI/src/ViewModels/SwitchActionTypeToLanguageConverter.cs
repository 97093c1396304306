/*
 * Turns a SwitchActionTypeByValue into a localized label: High gives the high-switching text and
 * every other value the low-switching text, both read from the current language resource at
 * conversion time; back conversion is unsupported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Configuration;
using Obdalio.Core.Switch;

namespace IXVOTRA.UI.ViewModels
{
    public class SwitchActionTypeToLanguageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SwitchActionTypeByValue swithcActionType = (SwitchActionTypeByValue)value;
            return swithcActionType == SwitchActionTypeByValue.High ? LanguageHelper.LanguageResource["LAN_HighSwitching"] : LanguageHelper.LanguageResource["LAN_LowSwitching"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
