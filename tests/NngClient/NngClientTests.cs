/*
 * Checks the client layer the UI calls, against a Rep and a Pub served on loopback. The fixture
 * points ConfigDefine's request and subscribe addresses at two free ports before calling
 * ClientManager.InitializeSync, so the clients it starts dial them. Its handler computes unit
 * conversions and fills in unit names. One test calls APPAPI and checks the converted reply. The
 * other publishes a raw NngLiveData frame and checks the LiveData that ControllerAPI raises and
 * keeps.
 */
using System.Net;
using System.Net.Sockets;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.APP;
using IXVOTRA.NngComm.BusinessModel.Controller;
using Obdalio.Core;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Protocols;
using Obdalio.Message.NNG.Serialization;
using Xunit;

namespace IXVOTRA.Tests.NngClient
{
    /// <summary>
    /// 021's clients are process-wide singletons dialing ConfigDefine's addresses: point them once at free
    /// ports on 127.0.0.1, where a Rep and a Pub stand in for 025's RepService and pub services.
    /// </summary>
    public class NngClientFixture
    {
        public Rep Rep { get; } = new Rep();
        public Pub Pub { get; } = new Pub();

        public NngClientFixture()
        {
            string repUrl = FreeTcpUrl(), pubUrl = FreeTcpUrl();
            ConfigDefine.ReqTcpURI = repUrl;
            // All three subscribe addresses share one Pub, which publishes every topic.
            ConfigDefine.ModuleSubTcpURI = ConfigDefine.SystemSubTcpURI = ConfigDefine.ScSubTcpURI = pubUrl;

            // Registered as 025 does: RegisterMessageHandler(MethodName.X.ToString(), handler method group).
            Rep.RegisterMessageHandler(MethodName.GetPressureUnitsConvert.ToString(), GetPressureUnitsConvert);
            Rep.RepListen(repUrl);
            Rep.StartReceive();
            Pub.PubListen(pubUrl);

            ClientManager.InitializeSync();
        }

        // What 025's handler of the same name does: fill in each unit's name and the reference value in it.
        private static NngPressureUnitConvert GetPressureUnitsConvert(NngCommMsg msg)
        {
            var convert = msg.GetNngModel<NngPressureUnitConvert>();
            Unit u1 = Units.GetUnitById(convert.RefUnit.UnitId);
            convert.RefUnit.UnitName = u1.Name;
            foreach (var unit in convert.Units)
            {
                Unit u = Units.GetUnitById(unit.UnitId);
                // Each unit's Coefficient becomes the reference coefficient converted from the
                // reference unit into that unit; 2 kPa, for example, becomes 2000 Pa.
                unit.Coefficient = Units.Convert(convert.RefUnit.Coefficient, u1, u);
                unit.UnitName = u.Name;
            }
            return convert;
        }

        private static string FreeTcpUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "tcp://127.0.0.1:" + port;
        }
    }

    public class NngClientTests : IClassFixture<NngClientFixture>
    {
        private readonly NngClientFixture _Fixture;

        public NngClientTests(NngClientFixture fixture) => _Fixture = fixture;

        [Fact]
        public void UnitConversionAsTheUICallsItComesBackFromTheService()
        {
            var param = new NngPressureUnitConvert
            {
                RefUnit = new NngConvertPUnitInfo { UnitId = PressureUnit.kPa.Id, Coefficient = 2 },
                Units = new List<NngConvertPUnitInfo> { new NngConvertPUnitInfo { UnitId = PressureUnit.Pa.Id } },
            };

            // Goes through the client's request path to the fixture's Rep, so the reply carries
            // both the conversion and the name filled in there.
            var result = APPAPI.GetNngPressureUnitConvert(param);

            Assert.Equal(2000, result.Units[0].Coefficient, 6);
            Assert.Equal(PressureUnit.Pa.Name, result.Units[0].UnitName);
        }

        [Fact]
        public void LiveDataPublishedOnTheControllerTopicReachesTheUIAsLiveData()
        {
            // Which asserts below hold depends on how LiveData decodes UnitID, PMStatus and
            // ExtendInterfaceStatus; changing any of these values changes the expected flags.
            var frame = new NngLiveData
            {
                BoardType = ControllerBoardType.Gas,
                UnitID = -3, UnitText = "cu", RateUnitText = "1/s", ValueText = "12.345",
                PMStatus = 0x0D, ExtendInterfaceStatus = 0x91,
                AuxiliaryInfo = new List<string>(),
            };
            LiveData received = null;
            var got = new ManualResetEventSlim();
            // Setting the event stops the publish loop at the first frame delivered.
            Action<LiveData> handler = data => { received = data; got.Set(); };
            ControllerAPI.LiveDataReceived += handler;
            try
            {
                // A subscription takes effect only after the connection is up, so publish until one arrives.
                for (int i = 0; i < 100 && !got.IsSet; i++)
                {
                    _Fixture.Pub.PubSend(Topic.LiveData.ToString(), frame, SerializeType.NervOs);
                    got.Wait(50);
                }
            }
            finally
            {
                // Unsubscribed in finally so the static event does not keep this test's handler.
                ControllerAPI.LiveDataReceived -= handler;
            }

            Assert.True(got.IsSet);
            Assert.Equal("12.345", received.ValueText);
            Assert.True(received.IsCustomUnit);
            Assert.False(received.IPMLIsOnline);
            Assert.True(received.ExtendInterfaceStatus.DO1 && received.ExtendInterfaceStatus.Switch && !received.ExtendInterfaceStatus.DO2);
            Assert.Equal(5, received.StatisticsInfo.Count);
            // GetLiveData returns the same instance the event delivered, so the client holds the
            // latest frame itself.
            Assert.Same(received, ControllerAPI.GetLiveData());
        }
    }
}
