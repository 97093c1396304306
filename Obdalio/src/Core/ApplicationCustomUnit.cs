namespace Obdalio.Core
{
    /// <summary>
    /// A user's custom unit as an application keeps it: one reference unit is Factor of it.
    /// </summary>
    public class ApplicationCustomUnit
    {
        public string Name { get; set; }

        public int RefUnitId { get; set; }

        public string RefUnitName { get; set; }

        public double Factor { get; set; }
    }
}
