namespace IXVOTRA.Remote.Instruction.RenraRex
{
    /// <summary>
    /// Bits of the live data's PMStatus byte: 0x04 is set while the barometer module is online.
    /// </summary>
    [Flags]
    public enum ModuleStatus { Barometer = 0x04 };
}
