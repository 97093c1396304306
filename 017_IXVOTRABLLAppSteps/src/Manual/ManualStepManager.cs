/*
 * Holds a manual stepping strategy and its step mode exactly as given; it does no stepping itself.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Business.Output;

namespace IXVOTRA.BLL.App.Steps.Manual
{
    public class ManualStepManager
    {
        public IManualStep? ManualStep { get; private set; }
        public StepMode ManualStepMode { get; private set; }

        public ManualStepManager(IManualStep? manualStep, StepMode stepMode)
        {
            ManualStep = manualStep;
            ManualStepMode = stepMode;
        }
    }
}
