using Newtonsoft.Json;

namespace Obdalio.Core
{
    /// <summary>
    /// A unit of measure. Each kind (pressure, temperature, rate, ...) converts through one base
    /// unit of that kind: a value in this unit is the base value times Factor plus Offset.
    /// Stored in JSON as its Id, so a loaded setting is the registered unit object itself.
    /// </summary>
    [JsonConverter(typeof(UnitJsonConverter))]
    public class Unit
    {
        protected Unit(int id, string name, string communicationName, double factor, double offset = 0)
        {
            Id = id;
            Name = name;
            CommunicationName = communicationName;
            Factor = factor;
            Offset = offset;
        }

        public int Id { get; }

        public string Name { get; }

        public string CommunicationName { get; }

        /// <summary>Units of this unit per base unit.</summary>
        protected internal double Factor { get; }

        protected internal double Offset { get; }

        /// <summary>No unit: converting to or from it leaves a value as it is.</summary>
        public static Unit Empty { get; } = new Unit(0, string.Empty, string.Empty, 1);

        public static bool IsNullOrEmpty(Unit unit) => unit is null || ReferenceEquals(unit, Empty);

        /// <summary>Units compare as references, except that null (no unit found) compares equal to Empty.</summary>
        public static bool operator ==(Unit a, Unit b) => ReferenceEquals(a, b) || IsNullOrEmpty(a) && IsNullOrEmpty(b);

        public static bool operator !=(Unit a, Unit b) => !(a == b);

        /// <summary>An object's equality stays that of its reference.</summary>
        public override bool Equals(object obj) => ReferenceEquals(this, obj);

        public override int GetHashCode() => base.GetHashCode();

        public static double Convert(double value, Unit from, Unit to) => Units.Convert(value, from, to);

        internal double FromBase(double value) => value * Factor + Offset;

        internal double ToBase(double value) => (value - Offset) / Factor;

        public override string ToString() => Name;
    }

    internal class UnitJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(Unit).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var unit = Units.GetUnitById(System.Convert.ToInt32(reader.Value));
            return objectType.IsInstanceOfType(unit) ? unit : (objectType == typeof(Unit) ? Unit.Empty : null);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((Unit)value).Id);
        }
    }
}
