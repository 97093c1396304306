/*
 * WPF binding converters. Two map booleans to Visibility through configurable TrueTreatment and
 * FalseTreatment, and a third negates a boolean. The Visibility converters derive from
 * MarkupExtension so XAML can use them inline, and ProvideValue returns a fresh converter carrying
 * the configured treatments. Null or non-boolean input counts as false. Converting back returns
 * true only for one fixed Visibility value, regardless of the configured treatments.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Configuration
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public Visibility TrueTreatment { get; set; }
        public Visibility FalseTreatment { get; set; }
        /// <summary>
        /// Defaults: true shows the element and false collapses it; XAML may override either.
        /// </summary>
        public BooleanToVisibilityConverter()
        {
            TrueTreatment = Visibility.Visible;
            FalseTreatment = Visibility.Collapsed;
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool flag = false;
            // Null and non-bool values fall to false, so they get FalseTreatment.
            if (value != null && value is bool)
            {
                flag = (bool)value;
            }
            return flag ? TrueTreatment : FalseTreatment;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Checks only for Visible, so Hidden and Collapsed both convert back to false.
            return (value is Visibility) && (((Visibility)value) == Visibility.Visible);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns a separate converter object with the same treatments rather than the
            // extension instance itself.
            return new BooleanToVisibilityConverter
            {
                FalseTreatment = this.FalseTreatment,
                TrueTreatment = this.TrueTreatment
            };
        }
    }

    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanToVisibilityInverseConverter : MarkupExtension, IValueConverter
    {

        public Visibility TrueTreatment { get; set; }
        public Visibility FalseTreatment { get; set; }

        public BooleanToVisibilityInverseConverter()
        {
            // Reversed defaults: true collapses the element and false shows it.
            TrueTreatment = Visibility.Collapsed;
            FalseTreatment = Visibility.Visible;
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            bool flag = false;
            if (value != null && value is bool)
            {
                flag = (bool)value;
            }
            return flag ? TrueTreatment : FalseTreatment;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // True only for Collapsed; Visible and Hidden give false.
            return (value is Visibility) && (((Visibility)value) == Visibility.Collapsed);

        }
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new BooleanToVisibilityInverseConverter
            {
                FalseTreatment = this.FalseTreatment,
                TrueTreatment = this.TrueTreatment
            };
        }
    }

    public class BoolenInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Negates bools in both directions; any other value, including null, gives false.
            if (value is bool)
            {
                var data = (bool)value;
                return !data;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                var data = (bool)value;
                return !data;
            }

            return false;
        }
    }

}
