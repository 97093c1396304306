/*
 * Maps a SwitchCategory to its localized name for display. MechanicalSwitch and ElectronicPnp have
 * their own labels, and any other value, not only an NPN one, falls through to the NPN label.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Configuration;
using Obdalio.Core.Switch;

namespace IXVOTRA.UI.ViewModels
{
    public class SwitchCategoryToLanguageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast requires a boxed SwitchCategory; null or any other type throws before a
            // lookup is made.
            SwitchCategory switchCategory = (SwitchCategory)value;

            if (switchCategory == SwitchCategory.MechanicalSwitch)
            {
                return LanguageHelper.LanguageResource["LAN_MechanicalSwitch"];
            }
            else if (switchCategory == SwitchCategory.ElectronicPnp)
            {
                return LanguageHelper.LanguageResource["LAN_ElectronicSwitchPNP"];
            }
            else
            {
                return LanguageHelper.LanguageResource["LAN_ElectronicSwitchNPN"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
