/*
 * Exercises a GasController on the gas board that GasControllerFixture connects over COM3. The
 * fixture is shared across the class through IClassFixture, and the COM3 collection makes these
 * tests take turns with the other controller tests. Because one controller and board persist from
 * test to test, each test drives the pressure to its own starting target with ControlTo. In a
 * finally, each test restores any option, unit, zero, switch or door state it changed, so the next
 * test starts in gauge kPa with checks off. Pressure is read from the board's live data, and every
 * wait polls through ControllerFixture.WaitFor to a tolerance of 0.01 kPa or a timeout.
 */
using BoardStandIn;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Gas;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using Obdalio.Business.PressureModule;
using Obdalio.Business.Pressure;
using Obdalio.Core;
using Xunit;

namespace IXVOTRA.Tests.Controller
{
    [Collection("COM3")]
    public class GasControllerTests : IClassFixture<GasControllerFixture>
    {
        private readonly GasControllerFixture _Fixture;
        private readonly GasController _Gas;

        public GasControllerTests(GasControllerFixture fixture)
        {
            _Fixture = fixture;
            // Assert.IsType checks that the fixture built a GasController rather than a
            // LiquidController, and returns it typed; with a liquid firmware category, every test
            // here fails at construction.
            _Gas = Assert.IsType<GasController>(fixture.Controller);
        }

        private double Pressure_kPa => _Fixture.Pressure_kPa;

        /// <summary>
        /// Sets a gauge target in kPa and blocks, for WaitFor's default 10 s, until the live
        /// pressure is within 0.01 kPa of it, giving the rest of the test a known start.
        /// </summary>
        private void ControlTo(double target_kPa)
        {
            Assert.True(XResult.IsSuccess(_Gas.SetControl(PressureType.Gauge, target_kPa, PressureUnit.kPa)));
            Assert.True(ControllerFixture.WaitFor(() => Math.Abs(Pressure_kPa - target_kPa) < 0.01), $"{Pressure_kPa} kPa, not {target_kPa}");
        }

        [Fact]
        public void InitializeBringsTheBoardsModulesOnline()
        {
            Assert.True(_Fixture.IsInitialized);
            Assert.True(_Gas.GasBoard.IPMH.IsOnline && _Gas.GasBoard.IPML.IsOnline && _Gas.GasBoard.OuterBPM.IsOnline);
            // The high-range module's channel has an upper range value of 2000, and after
            // Initialize that same channel object is the one selected for control.
            Assert.Equal(2000, _Gas.GasBoard.IPMH.Channel.UnionRange.URV);
            Assert.Same(_Gas.GasBoard.IPMH.Channel, _Gas.SelectedControllingFuncItem.Channel);
        }

        [Fact]
        public void ControlDrivesTheLivePressureToTheTarget()
        {
            // The target is relative to wherever the previous test left the pressure, so this test
            // does not depend on test order.
            double start = Pressure_kPa, target = start + 60;
            Assert.True(XResult.IsSuccess(_Gas.SetControl(PressureType.Gauge, target, PressureUnit.kPa)));

            // Requires a reading more than 5 kPa from both ends. For example, with start 40 and
            // target 100, some poll must fall in (45, 95), showing the pressure ramps rather than
            // jumps.
            Assert.True(ControllerFixture.WaitFor(() => Pressure_kPa > start + 5 && Pressure_kPa < target - 5), "not on its way");
            Assert.True(ControllerFixture.WaitFor(() => Math.Abs(Pressure_kPa - target) < 0.01), $"{Pressure_kPa} kPa, not {target}");
            Assert.Equal(ControllerRunningStatus.Control, _Gas.Board.BoardLiveData.ControlStatus);
        }

        [Fact]
        public void VentReturnsThePressureToAtmosphere()
        {
            ControlTo(40);

            // After vent, gauge pressure must fall to within 0.01 kPa of 0, and the board must
            // then report Vent.
            Assert.True(_Gas.SetVent());

            Assert.True(ControllerFixture.WaitFor(() => Math.Abs(Pressure_kPa) < 0.01), $"{Pressure_kPa} kPa after vent");
            Assert.Equal(ControllerRunningStatus.Vent, _Gas.Board.BoardLiveData.ControlStatus);
        }

        [Fact]
        public void SwitchingToAbsoluteMovesTheTargetByTheBarometersAtmosphere()
        {
            ControlTo(100);
            // The copy from Clone is what gets changed; the controller's option changes only when
            // the copy is passed to SetControlOption.
            var option = _Gas.ControlOption.Clone();
            option.PressureType = PressureType.Absolute;
            try
            {
                Assert.True(_Gas.SetControlOption(option));

                // The physical setpoint is kept: 100 kPa gauge plus the 101.325 kPa atmosphere the
                // board reports gives 201.325 kPa absolute.
                Assert.True(Math.Abs(_Gas.TargetPressure - 201.325) < 0.01, $"target {_Gas.TargetPressure} kPa abs, not 100 kPa plus the stand-in's 101.325");
                Assert.True(ControllerFixture.WaitFor(() => Math.Abs(Pressure_kPa - 201.325) < 0.01), $"{Pressure_kPa} kPa abs, not 201.325");
            }
            finally
            {
                // Cloned again from the controller, so the restore changes only the pressure type.
                // The wait lets the next test start in gauge.
                option = _Gas.ControlOption.Clone();
                option.PressureType = PressureType.Gauge;
                _Gas.SetControlOption(option);
                ControllerFixture.WaitFor(() => _Gas.PressureType == PressureType.Gauge);
            }
        }

        [Fact]
        public void ZeroMakesTheControllingModuleReadZeroAtThePresentPressure()
        {
            ControlTo(20);
            // Measure mode is set first, so the zero is taken with the pressure held at 20 kPa and
            // no control running.
            Assert.True(_Gas.SetMeasure());
            // The finally resets the controlling module's zero; without it, later tests would read
            // about 20 kPa low.
            try
            {
                Assert.True(_Gas.Zero());

                Assert.True(ControllerFixture.WaitFor(() => Math.Abs(Pressure_kPa) < 0.01), $"{Pressure_kPa} kPa after zero");
            }
            finally
            {
                ((TelveriaPressureModule)_Gas.Board.ControllingModule).PMCommands.ResetZero();
            }
        }

        [Fact]
        public void ChangedUnitShowsThePressureInIt()
        {
            ControlTo(50);
            try
            {
                // 50 kPa is 0.5 bar, so the controlling channel's process variable must report
                // both the bar unit and 0.5 to within 0.0001.
                Assert.True(_Gas.SetPressureUnit(PressureUnit.bar));

                var pv = (TPressureVar)_Gas.SelectedControllingFuncItem.VarMgr.Ref.PV;
                Assert.True(ControllerFixture.WaitFor(() => pv.PUnit == PressureUnit.bar && Math.Abs(pv.Value - 0.5) < 0.0001), $"{pv.Value} {pv.PUnit}");
            }
            finally
            {
                // Restored so later tests, which set and compare in kPa, see kPa again.
                _Gas.SetPressureUnit(PressureUnit.kPa);
            }
        }

        [Fact]
        public void SwitchTestReportsTheSwitchsClosingAndOpeningPressures()
        {
            var board = Assert.IsType<GasBoardStandIn>(_Fixture.Board);
            ControlTo(40);
            Assert.True(_Gas.SetMeasure());
            // With a 50 kPa set point and a 4 kPa dead band, the board's switch closes at 50 kPa
            // and opens again at 46 kPa, the two values SwitchAction must report.
            board.SwitchDeadBand_kPa = 4;
            board.SwitchSetPoint_kPa = 50;
            try
            {
                // The finally repeats this call with only the first argument changed, from 1 to 2.
                Assert.True(GasControlBoard.Commands.SetSwichTestParameters(1, 0, 40, 60, 5));

                var action = _Gas.Board.SwitchAction;
                // Waits up to 20 s, longer than the default, for OpenValue to stop being NaN,
                // which is the sign that it has been recorded.
                Assert.True(ControllerFixture.WaitFor(() => !double.IsNaN(action.OpenValue.Value_kPa), 20), "the switch did not open");
                Assert.Equal(50, action.ClosedValue.Value_kPa, 0.01);
                Assert.Equal(46, action.OpenValue.Value_kPa, 0.01);
            }
            finally
            {
                GasControlBoard.Commands.SetSwichTestParameters(2, 0, 40, 60, 5);
                board.SwitchSetPoint_kPa = double.NaN;
            }
        }

        [Fact]
        public void OpeningTheFrontDoorWhileControllingVents()
        {
            var board = Assert.IsType<GasBoardStandIn>(_Fixture.Board);
            ControlTo(40);
            // The door check and its 1 s waiting time are set on Feature before FrontDoorManager
            // is initialized for this controller.
            _Gas.Feature.FrontDoor_CheckEnable = true;
            _Gas.Feature.FrontDoor_OpenWaitingTimeSeconds = 1;
            FrontDoorManager.Instance.Initialize(_Gas);
            try
            {
                board.IsFrontDoorOpen = true;

                // Up to 20 s for the door wait plus the vent to bring the pressure to 0 kPa with
                // the status at Vent.
                Assert.True(ControllerFixture.WaitFor(() => _Gas.Board.BoardLiveData.ControlStatus == ControllerRunningStatus.Vent && Math.Abs(Pressure_kPa) < 0.01, 20), $"{Pressure_kPa} kPa with the door open");
            }
            finally
            {
                board.IsFrontDoorOpen = false;
                // Uninitialized before the check is disabled, reversing the setup order.
                FrontDoorManager.Instance.Uninitialize();
                _Gas.Feature.FrontDoor_CheckEnable = false;
            }
        }

        // The backend changes an option on a copy from Clone and sets the copy back.
        [Fact]
        public void ACopiedControlOptionKeepsItsSetpointLimits()
        {
            // A fresh option built from Feature, not the controller's live one, so nothing on the
            // controller changes.
            var option = new ControlOption(_Gas.Feature);

            var copy = option.Clone();

            // Clone must copy SetpointLimits deeply: a different instance with equal bounds, so
            // editing the copy's limits leaves the original's untouched.
            Assert.NotSame(option.SetpointLimits, copy.SetpointLimits);
            Assert.Equal(option.SetpointLimits.Lower_kPa, copy.SetpointLimits.Lower_kPa);
            Assert.Equal(option.SetpointLimits.Upper_kPa, copy.SetpointLimits.Upper_kPa);
        }
    }
}
