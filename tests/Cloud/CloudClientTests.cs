/*
 * Runs the cloud client end to end, once for the whole class. The fixture starts a private MQTT
 * broker and the Remote backend, then creates a CloudSession in its own AppDomain, which returns a
 * proxy because the session is a MarshalByRefObject, and puts it online on the broker's port. The
 * tests drive the backend through Remote and read back what the cloud side received: live data,
 * the organisation binding, device info and SCPI replies.
 */
using Base;
using IXVOTRA.CloudClient.LinkToServer;
using IXVOTRA.MqttR.Client;
using IXVOTRA.NngClient.API;
using IXVOTRA.Tests.Backend;
using IXVOTRA.Tests.RemoteBackend;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IXVOTRA.Tests.Cloud
{
    /// <summary>
    /// ClientWrapper.Enable against mosquitto and the cloud stand-in (stubs/cloud), beside the backend with the
    /// board stand-in and Remote (tests/RemoteBackend), once for the tests below.
    /// </summary>
    public sealed class CloudFixture : IDisposable
    {
        private readonly Mosquitto _Broker = new Mosquitto();
        private readonly AppDomain _Domain = AppDomain.CreateDomain("Cloud", null, AppDomain.CurrentDomain.SetupInformation);

        public RemoteFixture Remote { get; }
        public CloudSession Session { get; }

        public CloudFixture()
        {
            // The session needs both the broker and the backend, so they are set up first. If
            // anything throws, the catch releases what was already started, because a fixture
            // whose constructor fails is never disposed.
            try
            {
                Remote = new RemoteFixture();
                Session = (CloudSession)_Domain.CreateInstanceAndUnwrap(typeof(CloudSession).Assembly.FullName, typeof(CloudSession).FullName);
                Session.GoOnline(_Broker.Port);
            }
            catch
            {
                Remote?.Dispose();
                _Broker.Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            // Shuts down in reverse order of start-up: the client goes offline before the backend
            // and broker it talks to are stopped.
            Session.GoOffline();
            Remote.Dispose();
            _Broker.Dispose();
        }
    }

    /// <summary>
    /// Shares the Backend collection so these tests never run beside the other backend tests.
    /// </summary>
    [Collection("Backend")]
    public class CloudClientTests : IClassFixture<CloudFixture>
    {
        private readonly CloudFixture _F;

        public CloudClientTests(CloudFixture fixture) => _F = fixture;

        [Fact]
        public void EnableRegistersWithTheCloudAndUploadsTheBackendsLiveData()
        {
            Assert.Equal("0,\"No error\"", _F.Remote.Ask("PRES:TARG 150;SYST:ERR?"));
            ALinkLiveData liveData = null;
            // Each NextLiveData call waits up to 10 s for a fresh upload. The loop keeps reading
            // until one shows the setpoint of 150 just sent through Remote.
            Assert.True(BackendFixture.WaitFor(() => (liveData = new ProtobufSerializer().Deserialize<ALinkLiveData>(_F.Session.NextLiveData())).SetPoint == 150));
            Assert.Equal(_F.Remote.Call(() => ControllerAPI.GetNngLiveData().UnitName), liveData.UnitName);
            Assert.Single(liveData.ExtendInfos.OfType<ExtendSwitch>());

            // The stand-in bound the device to its organisation when it registered.
            MQResult status = MQResult.Parser.ParseFrom(_F.Session.QueryOrg());
            Assert.Equal(MQResultCode.Success, status.Code);
            Assert.Equal("Org A", status.DeviceBindingInfo.OrgName);
        }

        // The cloud reads the versions and the pressure range out of the register request as JSON.
        [Fact]
        public void DeviceInfoCarriesTheVersionsAndRangeAsJson()
        {
            string[] json = _F.Session.DeviceInfoJson();
            Assert.Equal(_F.Remote.Call(() => SystemAPI.GetProductInfo().Controller.FirmwareVersion), (string)JObject.Parse(json[0])["ControlBoardVersion_Firmware"]);
            // json[0] is a JSON object of component versions. json[1] is an array whose first
            // element carries the Range.
            Assert.Equal(_F.Remote.Call(() => SystemAPI.GetProductInfo().Host.ControlPressureRange), (string)JArray.Parse(json[1])[0]["Range"]);
        }

        [Fact]
        public void CloudScpiCommandIsAnsweredThroughRemotesPort8008()
        {
            // The cloud's reply is the device's SCPI answer with CRLF appended.
            Assert.Equal(_F.Remote.Ask("*IDN?") + "\r\n", _F.Session.SendCommand("req-1", "*IDN?"));
        }
    }
}
