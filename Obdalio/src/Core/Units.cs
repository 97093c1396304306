namespace Obdalio.Core
{
    /// <summary>
    /// All registered units of every kind, found by Id or name.
    /// </summary>
    public static class Units
    {
        private static IEnumerable<Unit> All =>
            new Unit[] { Unit.Empty }
            .Concat(PressureUnit.Collection)
            .Concat(TemperatureUnit.Collection)
            .Concat(RateUnit.Collection)
            .Concat(ElectricUnit.Collection)
            .Concat(HumidityUnit.Collection);

        /// <summary>The unit with this Id, or null.</summary>
        public static Unit GetUnitById(int id) => All.FirstOrDefault(o => o.Id == id);

        /// <summary>
        /// The unit whose Name or CommunicationName is this text, ignoring case; or null.
        /// </summary>
        public static Unit GetUnitByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            name = name.Trim();
            return All.FirstOrDefault(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? All.FirstOrDefault(o => string.Equals(o.CommunicationName, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Converts a value between two units of one kind. A null or empty unit leaves the value
        /// as it is; units of different kinds throw.
        /// </summary>
        public static double Convert(double value, Unit from, Unit to)
        {
            if (Unit.IsNullOrEmpty(from) || Unit.IsNullOrEmpty(to) || ReferenceEquals(from, to)) return value;
            if (from.GetType() != to.GetType())
                throw new ArgumentException($"Cannot convert {from.Name} to {to.Name}.");
            return to.FromBase(from.ToBase(value));
        }

        public static float Convert(float value, Unit from, Unit to) => (float)Convert((double)value, from, to);
    }
}
