using IXVOTRA.BLL.App.Steps.Auto;
using IXVOTRA.BLL.App.Steps.Manual;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using Obdalio.Business.Output;
using Obdalio.Core;
using Xunit;

namespace IXVOTRA.Tests.ExtSteps
{
    /// <summary>
    /// The steps drive an IOutputable (the controller in the program). No controller runs on a
    /// board stand-in here yet, so a test double takes its place: it takes every target at once
    /// (or refuses all when Refuse is set) and reports it settled.
    /// </summary>
    public class StepTests
    {
        private sealed class SettlingOutput : IOutputable
        {
            public readonly List<double> Targets = new List<double>();
            public bool Refuse, IsStopped;
            public bool IsAutoSource => true;
            public double Value => TargetValue;
            public string ValueText => Value.ToString();
            public Unit Unit { get; private set; } = PressureUnit.kPa;
            public string UnitText => Unit.ToString();
            public double TargetValue { get; private set; }
            public string TargetValueText => TargetValue.ToString();
            public bool IsTargetStabled => !IsStopped;
            public bool StopOutput() => IsStopped = true;
            public bool ResetOutput() => true;
            public bool StartOutput(Unit targetUnit, double targetValue, OutputOption option) => StartOuput(targetUnit, targetValue);

            public bool StartOuput(Unit targetUnit, double targetValue)
            {
                if (Refuse) return false;
                lock (Targets) Targets.Add(targetValue);
                (Unit, TargetValue, IsStopped) = (targetUnit, targetValue, false);
                return true;
            }
        }

        private static AutoStepManager StartAutoStep(SettlingOutput output, int dwellTimeSeconds)
        {
            XEnvironment.SystemStatus = SystemStatus.Normal;
            var manager = AutoStepManager.Instance
                .SetOption(new AutoStepOption(StepMode.Point, TravelMode.RoundTrip, dwellTimeSeconds, 1, 0, 0, 100, PressureUnit.kPa, PressureType.Gauge, 3))
                .SetOutput(output);
            manager.Start();
            return manager;
        }

        [Fact]
        public void AnAutoStepRunsUpAndDownThroughItsPointsForItsCycles()
        {
            var output = new SettlingOutput();
            var manager = StartAutoStep(output, 0);
            try
            {
                Assert.True(SpinWait.SpinUntil(() => manager.RunningInfo.CycleIndex == 1, 5000));
                Assert.Equal(new double[] { 0, 50, 100, 100, 50, 0 }, output.Targets);
                Assert.Equal(SystemStatus.AutoStep, XEnvironment.SystemStatus);
            }
            finally
            {
                manager.Stop();
            }
            Assert.Equal(SystemStatus.Normal, XEnvironment.SystemStatus);
        }

        [Fact]
        public void AnAutoStepPausesItsOutputWhenAStatusOfOtherRankComesUp()
        {
            var output = new SettlingOutput();
            var manager = StartAutoStep(output, 60);
            try
            {
                Assert.True(SpinWait.SpinUntil(() => output.Targets.Count == 1, 2000));
                XEnvironment.SystemStatus = SystemStatus.LeakTest;
                Assert.Equal(AutoStepRunningState.Running, manager.RunningState);
                XEnvironment.SystemStatus = SystemStatus.FrontDoorOpen;
                Assert.Equal(AutoStepRunningState.Pausing, manager.RunningState);
                Assert.True(output.IsStopped);
            }
            finally
            {
                XEnvironment.SystemStatus = SystemStatus.AutoStep;
                manager.Stop();
            }
        }

        [Fact]
        public void APointStepMovesToTheNextAndPreviousPointWrappingAtTheEnds()
        {
            var output = new SettlingOutput();
            var manual = new ManualStepManager(new PointStep(output, PressureUnit.kPa, new List<double> { 0, 50, 100 }), StepMode.Point);

            Assert.True(manual.ManualStep.MoveToTheNext());
            Assert.True(manual.ManualStep.MoveToTheNext());
            Assert.True(manual.ManualStep.MoveToTheNext());
            Assert.True(manual.ManualStep.MoveToThePrevious());

            Assert.Equal(new double[] { 50, 100, 0, 100 }, output.Targets);
        }

        [Fact]
        public void ACustomStepKeepsItsPointWhenTheOutputRefusesTheMove()
        {
            var output = new SettlingOutput();
            var step = new CustomStep(output, new List<double> { 0, 50 }, PressureType.Gauge);
            Assert.True(step.MoveToTheNext());

            output.Refuse = true;
            Assert.False(step.MoveToTheNext());
            Assert.Equal(0, step.PointIndex);
            output.Refuse = false;
            Assert.True(step.MoveToThePrevious());

            Assert.Equal(new double[] { 0, 50 }, output.Targets);
        }
    }
}
