using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;

namespace Obdalio.Business.Config
{
    /// <summary>
    /// Settings of a stability judgement: the value must stay within ±StabilityValue (single side,
    /// in StabilityUnit, or a percentage of the span) for StabilityTimeSeconds.
    /// </summary>
    public class StabilityConfig
    {
        public bool Enable { get; set; } = true;

        public StabilityType StabilityType { get; set; } = StabilityType.First_Order;

        public bool IsStabilityValueInPercent { get; set; }

        public double StabilityValueInPercent { get; set; } = 0.01;

        public double StabilityValue { get; set; } = 0.01;

        public Unit StabilityUnit { get; set; } = PressureUnit.kPa;

        public int StabilityTimeSeconds { get; set; } = 10;
    }
}
