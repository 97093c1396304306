/*
 * Defines the single relative humidity unit %RH, with factor 1 and its name reused as its
 * communication name.
 */
namespace Obdalio.Core
{
    /// <summary>Unit of relative humidity.</summary>
    public class HumidityUnit : Unit
    {
        private HumidityUnit(int id, string name)
            : base(id, name, name, 1)
        {
        }

        public static readonly HumidityUnit RH = new HumidityUnit(401, "%RH");

        public static HumidityUnit[] Collection { get; } = { RH };
    }
}
