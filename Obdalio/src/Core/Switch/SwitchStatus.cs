namespace Obdalio.Core.Switch
{
    /// <summary>
    /// State of a switch contact or digital output: Closed is on (active), Opened is off.
    /// </summary>
    public enum SwitchStatus
    {
        Opened = 0,
        Closed = 1,
    }
}
