/*
 * Defines three temperature units, each the Celsius value times a factor plus an offset, and
 * converts values to and from Celsius.
 */
namespace Obdalio.Core
{
    /// <summary>A temperature unit; values convert through degrees Celsius.</summary>
    public class TemperatureUnit : Unit
    {
        private TemperatureUnit(int id, string name, string communicationName, double factor, double offset)
            : base(id, name, communicationName, factor, offset)
        {
        }

        public static readonly TemperatureUnit C = new TemperatureUnit(101, "°C", "C", 1, 0);
        /// <summary>
        /// 100 °C gives 100 × 1.8 + 32 = 212 °F; back again, (212 − 32) / 1.8 = 100.
        /// </summary>
        public static readonly TemperatureUnit F = new TemperatureUnit(102, "°F", "F", 1.8, 32);
        public static readonly TemperatureUnit K = new TemperatureUnit(103, "K", "K", 1, 273.15);

        public static TemperatureUnit[] Collection { get; } = { C, F, K };

        /// <summary>
        /// Null returns the value unchanged.
        /// </summary>
        public static double ConvertToCelsius(double value, TemperatureUnit unit) => unit is null ? value : unit.ToBase(value);

        public static double ConvertFromCelsius(double value, TemperatureUnit unit) => unit is null ? value : unit.FromBase(value);
    }
}
