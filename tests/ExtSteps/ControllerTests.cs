/*
 * Drives the program's controller from the gas controller fixture through three paths: the
 * singleton auto-step run, manual point and custom steps, and the extended interface's DO2 status
 * mode. The tests share one controller and the process-wide system status, so each test puts both
 * back before it ends. Being in the "COM3" collection, they never run in parallel with other tests
 * of that collection.
 */
using IXVOTRA.BLL.App.Steps.Auto;
using IXVOTRA.BLL.App.Steps.Manual;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.BLL.ExtInterface.Modes;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.Platform;
using IXVOTRA.Tests.Controller;
using Obdalio.Core;
using Obdalio.Core.Switch;
using Xunit;

namespace IXVOTRA.Tests.ExtSteps
{
    /// <summary>The auto and manual steps and the extended interface with a gas controller on the board stand-in.</summary>
    [Collection("COM3")]
    public class ControllerTests : IClassFixture<GasControllerFixture>
    {
        private readonly GasControllerFixture _Fixture;
        private readonly BLL.Controller.BaseController _Controller;

        public ControllerTests(GasControllerFixture fixture)
        {
            _Fixture = fixture;
            _Controller = fixture.Controller;
            // xUnit builds a new instance for each test, so every test starts from Normal even
            // when an earlier one left FrontDoorOpen or AutoStep set.
            XEnvironment.SystemStatus = SystemStatus.Normal;
        }

        /// <summary>
        /// Works on the shared AutoStepManager singleton, so every caller must Stop the returned
        /// manager. The test below expects this option to control to 10 and then 40 kPa.
        /// </summary>
        private AutoStepManager StartAutoStep(int dwellTimeSeconds)
        {
            var manager = AutoStepManager.Instance
                .SetOption(new AutoStepOption(StepMode.Point, TravelMode.OneWay, dwellTimeSeconds, 1, 0, 10, 40, PressureUnit.kPa, PressureType.Gauge, 2))
                .SetOutput(_Controller);
            manager.Start();
            return manager;
        }

        [Fact]
        public void AnAutoStepControlsToEachOfItsPointsInTurn()
        {
            var targets = new List<double>();
            var manager = StartAutoStep(0);
            try
            {
                Assert.True(ControllerFixture.WaitFor(() =>
                {
                    // A target is recorded only when it differs from the last one recorded, so
                    // repeated polls collapse. For example, polls reading 10, 10, 40, 40 give [10,
                    // 40].
                    if (targets.Count == 0 || targets[targets.Count - 1] != _Controller.TargetPressure) targets.Add(_Controller.TargetPressure);
                    // The wait ends once the first cycle completes; on failure the message lists
                    // the targets seen so far.
                    return manager.RunningInfo.CycleIndex == 1;
                }, 30), $"targets so far: {string.Join(", ", targets)}");
                // A run that finishes by itself leaves auto stepping.
                Assert.True(ControllerFixture.WaitFor(() => XEnvironment.SystemStatus == SystemStatus.Normal, 2), $"{XEnvironment.SystemStatus}");
            }
            finally
            {
                // Stopping in finally keeps a failed wait from leaving the singleton running into
                // later tests.
                manager.Stop();
            }
            // Only the last two targets are compared, so targets recorded before the run began do
            // not matter.
            Assert.Equal(new double[] { 10, 40 }, targets.Skip(targets.Count - 2));
            Assert.True(Math.Abs(_Fixture.Pressure_kPa - 40) < 0.1, $"{_Fixture.Pressure_kPa} kPa");
            Assert.Equal(SystemStatus.Normal, XEnvironment.SystemStatus);
        }

        [Fact]
        public void AnAutoStepPausesWhenAStatusOfOtherRankComesUp()
        {
            // A 60-second dwell holds the run on its first point while the status changes below
            // are made.
            var manager = StartAutoStep(60);
            try
            {
                Assert.True(ControllerFixture.WaitFor(() => _Controller.TargetPressure == 10 && _Controller.Status == ControllerRunningStatus.Control));
                XEnvironment.SystemStatus = SystemStatus.LeakTest;
                // Read right after the assignment, so the status change has to act synchronously:
                // LeakTest leaves the run Running.
                Assert.Equal(AutoStepRunningState.Running, manager.RunningState);

                XEnvironment.SystemStatus = SystemStatus.FrontDoorOpen;
                // FrontDoorOpen pauses the run at once, and the controller then falls back to
                // Measure.
                Assert.Equal(AutoStepRunningState.Pausing, manager.RunningState);
                Assert.True(ControllerFixture.WaitFor(() => _Controller.Status == ControllerRunningStatus.Measure));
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
            var manual = new ManualStepManager(new PointStep(_Controller, PressureUnit.kPa, new List<double> { 0, 20, 40 }), StepMode.Point);
            var targets = new List<double>();
            // Starting from point 0, three moves forward give 20, 40, then wrap to 0, and the move
            // back wraps to 40.
            foreach (var move in new Func<bool>[] { manual.ManualStep.MoveToTheNext, manual.ManualStep.MoveToTheNext, manual.ManualStep.MoveToTheNext, manual.ManualStep.MoveToThePrevious })
            {
                Assert.True(move());
                targets.Add(_Controller.TargetPressure);
            }
            Assert.Equal(new double[] { 20, 40, 0, 40 }, targets);
            // Leaves the controller measuring for the next test.
            Assert.True(_Controller.SetMeasure());
        }

        [Fact]
        public void ACustomStepKeepsItsPointWhenTheControllerRefusesTheNext()
        {
            // The NaN second point is one the controller refuses.
            var step = new CustomStep(_Controller, new List<double> { 10, double.NaN }, PressureType.Gauge);
            Assert.True(step.MoveToTheNext());

            // The refused move leaves the step on index 0 and the controller still targeting 10.
            Assert.False(step.MoveToTheNext());
            Assert.Equal(0, step.PointIndex);
            Assert.Equal(10, _Controller.TargetPressure);
            Assert.True(_Controller.SetMeasure());
        }

        [Fact]
        public void AStatusModeDrivesItsOutputWhileTheControllerIsInTheSelectedStatus()
        {
            PlatformManager.Initialize();
            var service = ExtendInterfaceService.Instance;
            service.Start(_Controller);
            try
            {
                Assert.True(_Controller.SetMeasure());
                // DO2 follows the controller's Control status, and it has to be off while the
                // controller measures.
                service.SetDORunningMode(ExtendInterfaceService.IO_NAME_DO2, new StatusRunningMode(SwitchStatus.Closed) { IsControllingStatusSelected = true });
                Assert.True(ControllerFixture.WaitFor(() => !InterfaceManager.IsDO2On, 2));

                _Controller.SetControl(PressureType.Gauge, 30, PressureUnit.kPa);
                Assert.True(ControllerFixture.WaitFor(() => InterfaceManager.IsDO2On, 3), "DO2 not on while controlling");

                Assert.True(_Controller.SetMeasure());
                Assert.True(ControllerFixture.WaitFor(() => !InterfaceManager.IsDO2On, 3), "DO2 still on after control");
            }
            finally
            {
                // Puts DO2 back to manual and opened and stops the singleton service, so later
                // tests do not inherit the status mode.
                service.SetDORunningMode(ExtendInterfaceService.IO_NAME_DO2, new ManualRunningMode(SwitchStatus.Opened));
                service.Stop();
            }
        }
    }
}
