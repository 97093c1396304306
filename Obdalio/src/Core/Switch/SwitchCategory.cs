namespace Obdalio.Core.Switch
{
    /// <summary>
    /// Kind of pressure switch wired to the board. The integer crosses NNG; the UI tags use
    /// 2 for PNP and 3 for NPN.
    /// </summary>
    public enum SwitchCategory
    {
        None = 0,
        MechanicalSwitch = 1,
        ElectronicPnp = 2,
        ElectronicNpn = 3,
        Normal_OC_Switch = 4,
        OnOffFeedback = 5,
        Switch = 6,
        Sensor = 7,
        Module = 8,
    }
}
