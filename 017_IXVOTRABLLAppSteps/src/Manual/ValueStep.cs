/*
 * Manual stepping by a fixed increment around a value set through SetCurrent; each move targets
 * Current plus or minus StepValue. Neither move updates Current, so repeated calls request the
 * same target until SetCurrent is called again, and StepValue stays zero until SetStep.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Business.Output;
using Obdalio.Core;

namespace IXVOTRA.BLL.App.Steps.Manual
{
    public class ValueStep : IManualStep
    {
        public Unit Unit { get; private set; }
        public double Current { get; private set; }
        public double StepValue { get; private set; }

        public StepMode Mode => StepMode.Value;

        public IOutputable Output { get; private set; }

        public ValueStep(IOutputable output)
        {
            Output = output;
        }

        public bool MoveToThePrevious()
        {
            var targetValue = Current - StepValue;
            var ret = Output.StartOuput(Unit, targetValue);
            return ret;
        }

        public bool MoveToTheNext()
        {
            var targetValue = Current + StepValue;
            var ret = Output.StartOuput(Unit, targetValue);
            return ret;
        }

        public ValueStep SetStep(double stepValue)
        {
            this.StepValue = stepValue;
            return this;
        }

        public ValueStep SetCurrent(Unit unit, double currentValue)
        {
            this.Unit = unit;
            this.Current = currentValue;
            return this;
        }
    }
}
