/*
 * Step option whose raw points are a caller-given list rather than generated from the range.
 * GetStepPoints returns that same list object, so changes to _StepPoints show up in later
 * ConvertToProcessPoints calls.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.BLL.App.Steps.Auto
{
    public class CustomAutoStepOption : AutoStepOption
    {
        public List<double> _StepPoints;

        public CustomAutoStepOption(TravelMode travelMode, int dwellTimeSeconds, int cycles, int cyclesIntervalTimeSeconds
            , double rangeLower, double rangeUpper, Unit unit, PressureType ptype, List<double> points)
            : base(StepMode.Custom, travelMode, dwellTimeSeconds, cycles, cyclesIntervalTimeSeconds
                  , rangeLower, rangeUpper, unit, ptype)
        {
            _StepPoints = points;
        }

        public override List<double> GetStepPoints()
        {
            return _StepPoints;
        }
    }
}
