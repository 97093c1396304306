namespace Obdalio.Business.Config
{
    /// <summary>
    /// System of units of the height-correction inputs (height, density, gravity). The metric and
    /// the imperial system each go by several names.
    /// </summary>
    public enum UnitsType
    {
        SI = 0,
        Metric = 0,
        MetricSystem = 0,
        Imperial = 1,
        ImperialSystem = 1,
        US = 1,
        CSTM = 1,
    }

    /// <summary>
    /// System of units chosen on the head-height settings page.
    /// </summary>
    public enum SystemOfUnit
    {
        MetricSystem = 0,
        ImperialSystem = 1,
    }
}
