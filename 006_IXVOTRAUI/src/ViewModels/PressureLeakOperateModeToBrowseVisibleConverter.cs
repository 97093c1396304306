/*
 * WPF one-way value converter that makes an element Visible only while the pressure-leak operate
 * mode is Browse and Collapsed for every other mode; ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureLeakOperateModeToBrowseVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if the bound value is null or is not a PressureLeakOperateMode.
            PressureLeakOperateMode operateMode = (PressureLeakOperateMode)value;

            if (operateMode == PressureLeakOperateMode.Browse)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
