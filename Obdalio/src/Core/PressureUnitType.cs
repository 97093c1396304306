namespace Obdalio.Core
{
    /// <summary>
    /// Kind of a pressure unit. A Gauge unit names gauge pressure, so an absolute reading shown in
    /// it gets ".a" after the name.
    /// </summary>
    public enum PressureUnitType
    {
        Gauge = 0,
        ENGLISH = 1,
        SpecialUnit = 2,
    }
}
