using IXVOTRA.NngClient.API;
using Obdalio.Core;
using Xunit;

namespace IXVOTRA.Tests.Backend
{
    /// <summary>The restart the UI and the SCPI restart command make after a factory reset, on a backend of its own.</summary>
    [Collection("Backend")]
    public class RestartTests : IClassFixture<BackendFixture>
    {
        private readonly BackendFixture _F;

        public RestartTests(BackendFixture fixture) => _F = fixture;

        [Fact]
        public void AfterAFactoryResetTheRestartedBackendServesLiveDataWithTheShippedSettings()
        {
            double? shipped = _F.Call(() => ControllerAPI.GetControlSetupInfo().VentPressure.VentPressureValue);
            Assert.True(_F.Call(() => ControllerAPI.SetVentPressure(5, PressureUnit.kPa.Id, PressureType.Gauge)));

            Assert.True(_F.Call(() => SystemAPI.SetFactoryDataReset() && SystemAPI.SetIXVOTRARestart()));
            // Like the UI, asks nothing more until the old backend has gone.
            Thread.Sleep(3000);
            Assert.True(BackendFixture.WaitFor(() => _F.Call(() => ControllerAPI.GetControlSetupInfo()?.VentPressure.VentPressureValue) == shipped, 60));
            Assert.True(BackendFixture.WaitFor(() => _F.Call(() => ControllerAPI.GetNngLiveData() != null)));
        }
    }
}
