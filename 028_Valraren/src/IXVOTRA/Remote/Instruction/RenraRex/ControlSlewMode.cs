/*
 * Names four slew settings; Slow is 0, and the rest count upward.
 */
namespace IXVOTRA.Remote.Instruction.RenraRex
{
    public enum ControlSlewMode { Slow = 0, Medium, Fast, Variable };
}
