/*
 * Common contract for manual stepping: each move starts output toward a new target and reports
 * whether it started.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Business.Output;

namespace IXVOTRA.BLL.App.Steps.Manual
{
    public interface IManualStep
    {
        StepMode Mode { get; }
        IOutputable Output { get; }
        bool MoveToThePrevious();
        bool MoveToTheNext();
    }

}
