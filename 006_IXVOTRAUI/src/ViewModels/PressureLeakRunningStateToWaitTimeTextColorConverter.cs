/*
 * One-way converter that turns a pressure-leak running state into a hex colour string for the
 * wait-time text. It highlights only the Waiting phase, uses #FFFFFF once Testing or Complete, and
 * #0053DE for Stop, Prepare and any unlisted state; ConvertBack throws.
 */
using IXVOTRA.Common.Enum;
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureLeakRunningStateToWaitTimeTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            PressureLeakTestRunningState states = (PressureLeakTestRunningState)value;

            string result;

            switch (states)
            {
                case PressureLeakTestRunningState.Stop:
                case PressureLeakTestRunningState.Prepare:
                    result = "#0053DE";
                    break;
                case PressureLeakTestRunningState.Waiting:
                    {
                        // The theme is read from UserConfig on every call: Light gives #F96400,
                        // any other theme gives #ED7B2F.
                        if (Configuration.UserConfig.Instance.Theme == ThemeType.Light)
                            result = "#F96400";
                        else
                            result = "#ED7B2F";
                    }
                    break;
                // Once the test has moved past waiting, the wait-time text shares the colour used
                // for a finished run.
                case PressureLeakTestRunningState.Testing:
                case PressureLeakTestRunningState.Complete:
                    result = "#FFFFFF";
                    break;
                default:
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
