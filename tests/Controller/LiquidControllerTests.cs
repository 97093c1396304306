using IXVOTRA.BLL.Controller.Liquid;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using Obdalio.Core;
using Xunit;

namespace IXVOTRA.Tests.Controller
{
    [Collection("COM3")]
    public class LiquidControllerTests : IClassFixture<LiquidControllerFixture>
    {
        private readonly LiquidControllerFixture _Fixture;
        private readonly LiquidController _Liquid;

        public LiquidControllerTests(LiquidControllerFixture fixture)
        {
            _Fixture = fixture;
            _Liquid = Assert.IsType<LiquidController>(fixture.Controller);
        }

        private double Pressure_kPa => _Fixture.Pressure_kPa;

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

            Assert.True(ControllerFixture.WaitFor(() => Pressure_kPa > start + 500 && Pressure_kPa < target - 500), "not on its way");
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
    }
}
