/*
 * A WPF one-way converter that shows a bound PressureType as localized text. Gauge and Absolute
 * have their own keys, and any other enum value gets the differential text.
 */
using System;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Data;
using Configuration;
using Framework;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.UI.Util
{
    public class PressureTypeToLanguageConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or is not a PressureType.
            PressureType source = (PressureType)value;

            if (source == PressureType.Gauge)
                return LanguageHelper.LanguageResource["LAN_Gauge"];
            else if (source == PressureType.Absolute)
                return LanguageHelper.LanguageResource["LAN_Absolute"];
            else
                return LanguageHelper.LanguageResource["LAN_Differential"];

        }
        /// <summary>
        /// Converting back is not supported, so the binding must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
