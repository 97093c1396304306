/*
 * Defines the two electrical signal units, V and mA, each with factor 1 and its name reused as its
 * communication name, and lists both in Collection.
 */
namespace Obdalio.Core
{
    /// <summary>Unit of an electrical signal; V or mA.</summary>
    public class ElectricUnit : Unit
    {
        private ElectricUnit(int id, string name, double factor)
            : base(id, name, name, factor)
        {
        }

        public static readonly ElectricUnit V = new ElectricUnit(301, "V", 1);
        public static readonly ElectricUnit mA = new ElectricUnit(311, "mA", 1);

        public static ElectricUnit[] Collection { get; } = { V, mA };
    }
}
