using IXVOTRA.BLL.App.Steps.Auto;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.BLL.ExtInterface.Modes;
using IXVOTRA.Common.Enum;
using IXVOTRA.Platform;
using IXVOTRA.Tests.Controller;
using Obdalio.Core;
using Obdalio.Core.Switch;
using Xunit;

namespace IXVOTRA.Tests.ExtSteps
{
    /// <summary>The auto step and the extended interface with a gas controller on the board stand-in.</summary>
    [Collection("COM3")]
    public class ControllerTests : IClassFixture<GasControllerFixture>
    {
        private readonly GasControllerFixture _Fixture;

        public ControllerTests(GasControllerFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void AnAutoStepControlsToEachOfItsPointsInTurn()
        {
            var controller = _Fixture.Controller;
            var manager = AutoStepManager.Instance
                .SetOption(new AutoStepOption(StepMode.Point, TravelMode.OneWay, 0, 1, 0, 10, 40, PressureUnit.kPa, PressureType.Gauge, 3))
                .SetOutput(controller);
            var targets = new List<double>();
            manager.Start();
            try
            {
                Assert.True(ControllerFixture.WaitFor(() =>
                {
                    if (targets.Count == 0 || targets[targets.Count - 1] != controller.TargetPressure) targets.Add(controller.TargetPressure);
                    return manager.RunningInfo.CycleIndex == 1;
                }, 30), $"targets so far: {string.Join(", ", targets)}");
            }
            finally
            {
                manager.Stop();
            }
            Assert.Equal(new double[] { 10, 25, 40 }, targets.Skip(targets.Count - 3));
            Assert.True(Math.Abs(_Fixture.Pressure_kPa - 40) < 0.1, $"{_Fixture.Pressure_kPa} kPa");
        }

        [Fact]
        public void AStatusModeDrivesItsOutputWhileTheControllerIsInTheSelectedStatus()
        {
            var controller = _Fixture.Controller;
            PlatformManager.Initialize();
            var service = ExtendInterfaceService.Instance;
            service.Start(controller);
            try
            {
                Assert.True(controller.SetMeasure());
                service.SetDORunningMode(ExtendInterfaceService.IO_NAME_DO2, new StatusRunningMode(SwitchStatus.Closed) { IsControllingStatusSelected = true });
                Assert.True(ControllerFixture.WaitFor(() => !InterfaceManager.IsDO2On, 2));

                controller.SetControl(PressureType.Gauge, 30, PressureUnit.kPa);
                Assert.True(ControllerFixture.WaitFor(() => InterfaceManager.IsDO2On, 3), "DO2 not on while controlling");

                Assert.True(controller.SetMeasure());
                Assert.True(ControllerFixture.WaitFor(() => !InterfaceManager.IsDO2On, 3), "DO2 still on after control");
            }
            finally
            {
                service.SetDORunningMode(ExtendInterfaceService.IO_NAME_DO2, new ManualRunningMode(SwitchStatus.Opened));
                service.Stop();
            }
        }
    }
}
