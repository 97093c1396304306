/*
 * Binding converter that shows an element only while a PressureSwitchOperateMode value is Browse
 * and collapses it in every other mode; it converts one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureSwitchOperateModeToBrowseVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing a null or non-enum value throws.
            PressureSwitchOperateMode mode = (PressureSwitchOperateMode)value;
            return mode == PressureSwitchOperateMode.Browse ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
