/*
 * WPF one-way value converter, the inverse of the Browse converter: Visible for every operate mode
 * except Browse, Collapsed for Browse; ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureLeakOperateModeToEditVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if the bound value is null or is not a PressureLeakOperateMode.
            PressureLeakOperateMode operateMode = (PressureLeakOperateMode)value;

            if (operateMode != PressureLeakOperateMode.Browse)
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
