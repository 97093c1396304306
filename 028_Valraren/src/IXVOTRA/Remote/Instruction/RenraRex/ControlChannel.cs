namespace IXVOTRA.Remote.Instruction.RenraRex
{
    /// <summary>
    /// The slew-rate channel ControllerAPI.SetSlewRate takes first: 1 is the controller's own rate
    /// (the one the other instruction sets pass as 1).
    /// </summary>
    public enum ControlChannel : byte { Primary = 1 };
}
