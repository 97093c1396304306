using Base;
using IXVOTRA.CloudClient.LinkToServer;
using IXVOTRA.MqttR.Client;
using Xunit;

namespace IXVOTRA.Tests.Cloud
{
    /// <summary>ClientWrapper.Enable against mosquitto and the cloud stand-in (stubs/cloud), once for the tests below.</summary>
    public sealed class CloudFixture : IDisposable
    {
        private readonly Mosquitto _Broker = new Mosquitto();
        private readonly AppDomain _Domain = AppDomain.CreateDomain("Cloud", null, AppDomain.CurrentDomain.SetupInformation);

        public CloudSession Session { get; }

        public CloudFixture()
        {
            Session = (CloudSession)_Domain.CreateInstanceAndUnwrap(typeof(CloudSession).Assembly.FullName, typeof(CloudSession).FullName);
            try
            {
                Session.GoOnline(_Broker.Port);
            }
            catch
            {
                _Broker.Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            Session.GoOffline();
            _Broker.Dispose();
        }
    }

    public class CloudClientTests : IClassFixture<CloudFixture>
    {
        private readonly CloudSession _Session;

        public CloudClientTests(CloudFixture fixture) => _Session = fixture.Session;

        [Fact]
        public void EnableRegistersWithTheCloudAndUploadsTheBackendsLiveData()
        {
            byte[] upload = _Session.FirstLiveData();
            Assert.NotNull(upload);
            ALinkLiveData liveData = new ProtobufSerializer().Deserialize<ALinkLiveData>(upload);
            Assert.Equal(CloudSession.Frame.UnitName, liveData.UnitName);
            Assert.Equal(CloudSession.Frame.TargetValue, liveData.SetPoint);

            // The stand-in bound the device to its organisation when it registered.
            MQResult status = MQResult.Parser.ParseFrom(_Session.QueryOrg());
            Assert.Equal(MQResultCode.Success, status.Code);
            Assert.Equal("Org A", status.DeviceBindingInfo.OrgName);
        }

        [Fact]
        public void CloudScpiCommandIsAnsweredThroughRemotesPort8008()
        {
            Assert.Equal(CloudSession.Identity + "\r\n", _Session.SendCommand("req-1", "*IDN?"));
            Assert.Equal("*IDN?", _Session.RemoteReceived);
        }
    }
}
