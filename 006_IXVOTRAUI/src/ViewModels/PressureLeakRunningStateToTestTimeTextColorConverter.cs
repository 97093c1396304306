/*
 * One-way converter that turns a pressure-leak running state into a hex colour string for the
 * test-time text. It highlights only the Testing phase and shows #FFFFFF once Complete; Stop,
 * Prepare, Waiting and any unlisted state get #0053DE. It returns a string, not a Brush, and
 * ConvertBack throws.
 */
using IXVOTRA.Common.Enum;
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureLeakRunningStateToTestTimeTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            PressureLeakTestRunningState states = (PressureLeakTestRunningState)value;

            string result;

            switch (states)
            {
                case PressureLeakTestRunningState.Stop:
                case PressureLeakTestRunningState.Prepare:
                case PressureLeakTestRunningState.Waiting:
                    result = "#0053DE";
                    break;
                case PressureLeakTestRunningState.Testing:
                    {
                        // The theme is read from UserConfig on every call: Light gives #F96400,
                        // any other theme gives #ED7B2F.
                        if (Configuration.UserConfig.Instance.Theme == ThemeType.Light)
                            result = "#F96400";
                        else
                            result = "#ED7B2F";
                    }
                    break;

                case PressureLeakTestRunningState.Complete:
                    result = "#FFFFFF";
                    break;
                default:
                    // Unlisted enum values fall back to the same colour as the idle states.
                    result = "#0053DE";
                    break;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
