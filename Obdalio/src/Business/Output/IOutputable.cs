using Obdalio.Core;

namespace Obdalio.Business.Output
{
    /// <summary>
    /// A source that can be driven to a target value (a pressure controller, a calibrator...)
    /// and watched until the output has settled.
    /// </summary>
    public interface IOutputable
    {
        /// <summary>true when the source reaches the target by itself (closed loop)</summary>
        bool IsAutoSource { get; }

        /// <summary>present value in <see cref="Unit"/></summary>
        double Value { get; }

        string ValueText { get; }

        Unit Unit { get; }

        string UnitText { get; }

        /// <summary>target value in <see cref="Unit"/></summary>
        double TargetValue { get; }

        string TargetValueText { get; }

        /// <summary>true once the output has settled at its target</summary>
        bool IsTargetStabled { get; }

        bool StopOutput();

        bool ResetOutput();

        bool StartOuput(Unit targetUnit, double targetValue);

        bool StartOutput(Unit targetUnit, double targetValue, OutputOption option);
    }
}
