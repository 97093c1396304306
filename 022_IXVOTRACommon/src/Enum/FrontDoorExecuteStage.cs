/*
 * Numbers front-door stages from None at 0: the Open stages run 1 to 4 and the Close stages 5 to
 * 6.
 */
namespace IXVOTRA.Common.Enum
{
    public enum FrontDoorExecuteStage
    {
        None = 0,
        OpenWaiting = 1,
        OpenVenting = 2,
        OpenAccumulatorChecking = 3,
        OpenFinished = 4,
        CloseAccumulatorChecking = 5,
        CloseFinished = 6
    }
}
