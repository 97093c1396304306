/*
 * Inverse of the Browse converter: an element is visible in every PressureSwitchOperateMode except
 * Browse, where it collapses; converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureSwitchOperateModeToEditVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            PressureSwitchOperateMode mode = (PressureSwitchOperateMode)value;
            return mode != PressureSwitchOperateMode.Browse ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
