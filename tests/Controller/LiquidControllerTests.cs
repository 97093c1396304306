using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.BLL.Controller.Liquid;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using Obdalio.Core;
using Xunit;

namespace IXVOTRA.Tests.Controller
{
    /// <summary>
    /// Shares the static COM3 link with the gas controller tests, so the two classes never run at
    /// once.
    /// </summary>
    [Collection("COM3")]
    public class LiquidControllerTests : IClassFixture<LiquidControllerFixture>
    {
        private readonly LiquidControllerFixture _Fixture;
        private readonly LiquidController _Liquid;

        public LiquidControllerTests(LiquidControllerFixture fixture)
        {
            _Fixture = fixture;
            // Fails the test when the reported firmware category led the fixture to build a gas
            // controller.
            _Liquid = Assert.IsType<LiquidController>(fixture.Controller);
        }

        private double Pressure_kPa => _Fixture.Pressure_kPa;

        private LiquidControlBoard Board => _Liquid.LiquidBoard;

        /// <summary>starts a board control task as the backend's handlers do and waits for its end</summary>
        private void RunTask(Func<bool> start, double seconds)
        {
            // The task must be accepted, must end within seconds, must report success and must
            // have reached 100 percent; the messages carry the progress reached.
            Assert.True(start());
            Assert.True(ControllerFixture.WaitFor(() => !Board.IsControlTaskRunning, seconds), $"still running at {Board.ControlExecutingProgress} %");
            Assert.True(XResult.IsSuccess(Board.LastControlTaskResult.Result), $"{Board.LastControlTaskResult}, progress {Board.ControlExecutingProgress}");
            Assert.Equal(100, Board.ControlExecutingProgress);
        }

        [Fact]
        public void InitializeBringsTheBoardsModulesOnline()
        {
            Assert.True(_Fixture.IsInitialized);
            Assert.True(_Liquid.LiquidBoard.IPMH.IsOnline && _Liquid.LiquidBoard.IPML.IsOnline && _Liquid.LiquidBoard.ATMRefModule.IsOnline);
            Assert.Equal(70000, _Liquid.LiquidBoard.IPMH.Channel.UnionRange.URV);
        }

        // Liquid sends the target, then the mode.
        [Fact]
        public void ControlDrivesTheLivePressureToTheTarget()
        {
            double start = Pressure_kPa, target = start + 6000;
            Assert.True(XResult.IsSuccess(_Liquid.SetControl(PressureType.Gauge, target, PressureUnit.kPa)));

            // A reading between start + 500 and target - 500 shows the pressure moving there
            // rather than jumping to the target.
            Assert.True(ControllerFixture.WaitFor(() => Pressure_kPa > start + 500 && Pressure_kPa < target - 500), "not on its way");
            // Within 0.1 kPa of a target 6000 kPa above the start, inside the default 10 seconds.
            Assert.True(ControllerFixture.WaitFor(() => Math.Abs(Pressure_kPa - target) < 0.1), $"{Pressure_kPa} kPa, not {target}");
            Assert.Equal(ControllerRunningStatus.Control, _Liquid.Board.BoardLiveData.ControlStatus);
        }

        [Fact]
        public void VentReturnsThePressureToAtmosphere()
        {
            Assert.True(XResult.IsSuccess(_Liquid.SetControl(PressureType.Gauge, 3000, PressureUnit.kPa)));
            Assert.True(ControllerFixture.WaitFor(() => Math.Abs(Pressure_kPa - 3000) < 0.1), $"{Pressure_kPa} kPa, not 3000");

            Assert.True(_Liquid.SetVent());

            Assert.True(ControllerFixture.WaitFor(() => Math.Abs(Pressure_kPa) < 0.1), $"{Pressure_kPa} kPa after vent");
            Assert.Equal(ControllerRunningStatus.Vent, _Liquid.Board.BoardLiveData.ControlStatus);
        }

        // Exhaust, valve pulses with the pump source checked, then the board's accumulator process test.
        [Fact]
        public void AccumulatorCheckFinishesWithThePressureAndItsDate()
        {
            try
            {
                RunTask(Board.StartCheckingAccumulatorTask, 30);

                Assert.True(Board.AccumulatorPressureInWorkRange, $"{Board.AccumulatorPressure_kPa} kPa");
                // The accumulator pressure must have been updated by this task, within the last 30
                // seconds.
                Assert.True(DateTime.Now - Board.AccumulatorPressure_UpdateDatetime < TimeSpan.FromSeconds(30));
            }
            finally
            {
                // Stops any task still running when an assertion fails, so it does not carry over
                // into other tests.
                Board.StopCurrentControlTask();
            }
        }

        // Pumps the pump source up and lets it down through the valves, then checks that it holds.
        [Fact]
        public void CleaningValveCompletes()
        {
            try
            {
                RunTask(Board.StartCleaningValveTask, 60);
            }
            finally
            {
                Board.StopCurrentControlTask();
            }
        }

        // The Current block is eight floats; the stand-in sends 0.01 mA for both excitation currents.
        [Fact]
        public void TheCurrentLiveDataReadsTheExcitationCurrents()
        {
            // Reads the Current block of live data with index 0 through the static board commands.
            Assert.True(LiquidControlBoard.Commands.GetLiveData(LiquidBoardLiveDataType.Current, 0, out var live));
            Assert.Equal(0.01f, live.CurrentData.PinExcitationCurrent);
            Assert.Equal(0.01f, live.CurrentData.PctlExcitationCurrent);
        }

        // The zero returner vents a liquid board until the average rate over its window is below its limit.
        [Fact]
        public void TheAverageRateIsTheChangeOverTheTimeItsSamplesSpan()
        {
            var calculator = new PressureChangeRateCalculator(5000, 500);
            // Ten samples falling 1 kPa each, from 0 to -9, all taken in Vent status.
            for (int i = 0; i < 10; i++)
                calculator.AddPressureKpa(-i, ControllerRunningStatus.Vent);

            // Expects -2 kPa per second to three decimals, with 3 passed to
            // CalculateAvgRateKpaPerSecond.
            Assert.Equal(-2, calculator.CalculateAvgRateKpaPerSecond(3), 3);
        }
    }
}
