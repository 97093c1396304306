namespace Obdalio.Core.Switch
{
    /// <summary>
    /// Which switching value (the one reached rising or falling) a pressure-switch test reports.
    /// </summary>
    public enum SwitchActionTypeByValue
    {
        High = 0,
        Low = 1,
    }
}
