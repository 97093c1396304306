/*
 * Inverts a logical OR over multi-binding values: it returns false if any value's text parses as
 * true, otherwise true. Nulls and non-boolean values count as false, and an empty or null array
 * yields true. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Configuration
{
    public class MultiBooleanInverseConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
            {
                return true;
            }
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] != null && bool.TryParse(values[i].ToString(), out bool parsed) && parsed)
                {
                    return false;
                }
            }
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
