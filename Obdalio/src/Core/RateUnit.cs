namespace Obdalio.Core
{
    /// <summary>Unit of a rate of change: per second or per minute.</summary>
    public class RateUnit : Unit
    {
        private RateUnit(int id, string name, string communicationName, double factor)
            : base(id, name, communicationName, factor)
        {
        }

        public static readonly RateUnit _1_s = new RateUnit(201, "1/s", "1/s", 1);
        public static readonly RateUnit _1_min = new RateUnit(202, "1/min", "1/min", 60);

        public static RateUnit[] Collection { get; } = { _1_s, _1_min };
    }
}
