/*
 * Runs the native SCPI handlers that use backend data against a local request/reply socket with
 * fixed answers and a local publisher of one live-data frame. The fixture creates and starts the
 * session once per test class. Each test then passes a command line through the session's protocol
 * and reads back the reply that the recording connection collected. Replies that carry protobuf
 * arrive as base64 text, and the tests decode them back into their message types.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Remote;
using Obdalio.Comm.Client;
using Obdalio.Message.NNG.Protocols;
using Obdalio.Message.NNG.Serialization;
using ProtoBuf;
using ProtoData;
using Xunit;

namespace IXVOTRA.Tests.Remote
{
    /// <summary>
    /// Native SCPI in an AppDomain of its own (021's clients are process-wide singletons), with a Rep and a Pub
    /// on 127.0.0.1 standing in for the backend: product info, the control setup (keeping the last slew rate
    /// set) and one over-range live-data frame.
    /// </summary>
    public class RemoteBackendSession : MarshalByRefObject
    {
        private readonly Rep _Rep = new Rep();
        private readonly Pub _Pub = new Pub();
        private readonly LocalSCPIInstruction _Instruction = new LocalSCPIInstruction();
        private readonly RecordingConnection _Connection = new RecordingConnection();
        /// <summary>
        /// The GetControlSetupInfo handler reports this value and the SetSlewRate handler replaces
        /// it. With type 1 and 2.5 per second, PRES:CONT:SLEW? reads "1,2.5,KPA".
        /// </summary>
        private NngSlewRate _SlewRate = new NngSlewRate { SlewRateType = 1, SlewRateValuePerSecond = 2.5, ControlPressureRateUpperPerSecond = 9 };

        public void Start()
        {
            string repUrl = "tcp://127.0.0.1:" + FreePort(), pubUrl = "tcp://127.0.0.1:" + FreePort();
            ConfigDefine.ReqTcpURI = repUrl;
            ConfigDefine.ModuleSubTcpURI = ConfigDefine.SystemSubTcpURI = ConfigDefine.ScSubTcpURI = pubUrl;
            _Rep.RegisterMessageHandler(MethodName.GetProductInfo.ToString(), msg => new NngProductInfo { Host = { SN = "SN860001", ProductID = "P25x" } });
            _Rep.RegisterMessageHandler(MethodName.GetControlSetupInfo.ToString(), msg => new NngControlSetupInfo { ControlSlewRate = _SlewRate, PressureUnitCommucationText = "KPA" });
            _Rep.RegisterMessageHandler(MethodName.SetSlewRate.ToString(), msg => { _SlewRate = msg.GetNngModel<NngSlewRate>(); return new NngBooleanModel(true); });
            _Rep.RepListen(repUrl);
            _Rep.StartReceive();
            _Pub.PubListen(pubUrl);
            ClientManager.InitializeSync();
            var frame = new NngLiveData
            {
                BoardType = ControllerBoardType.Gas, ControllerPMType = BoardPMType.PMH, IsOverRange = true, UnitText = "kPa", RateUnitText = "1/s",
                ManualStepInfo = new NngManualStepInfo { ValueStep = { ValueStepText = "0.5" } }, AuxiliaryInfo = new List<string>(),
            };
            // Published messages reach only subscribers that are already connected. The frame is
            // therefore sent again every 50 ms until live data shows up, for at most 100 tries
            // (about 5 seconds), and the loop ends without failing if nothing arrives.
            for (int i = 0; i < 100 && ControllerAPI.GetLiveData() == null; i++)
            {
                _Pub.PubSend(Topic.LiveData.ToString(), frame, SerializeType.NervOs);
                Thread.Sleep(50);
            }
            _Instruction.Initialize("SCPI");
        }

        /// <summary>
        /// A new protocol is built for each line and fed that line plus a newline as one received
        /// buffer. What it parsed is then dispatched, and the first reply within 5 seconds is
        /// returned with its trailing newlines trimmed, or null.
        /// </summary>
        public string Ask(string line)
        {
            var protocol = _Instruction.CreateProtocol();
            protocol.Dispatcher(protocol.OnReceive(_Connection, new List<byte>(Encoding.UTF8.GetBytes(line + "\n")), 0));
            return _Connection.Sent.TryTake(out var reply, 5000) ? reply.TrimEnd('\n') : null;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    public class RemoteBackendFixture
    {
        /// <summary>
        /// Built from the current domain's setup information, so it loads the same assemblies.
        /// </summary>
        private readonly AppDomain _Domain = AppDomain.CreateDomain("Remote", null, AppDomain.CurrentDomain.SetupInformation);

        public RemoteBackendSession Session { get; }

        public RemoteBackendFixture()
        {
            // The session is a MarshalByRefObject, so this is a proxy and each call runs inside
            // the new domain.
            Session = (RemoteBackendSession)_Domain.CreateInstanceAndUnwrap(typeof(RemoteBackendSession).Assembly.FullName, typeof(RemoteBackendSession).FullName);
            Session.Start();
        }
    }

    public class RemoteBackendTests : IClassFixture<RemoteBackendFixture>
    {
        private readonly RemoteBackendSession _Session;

        public RemoteBackendTests(RemoteBackendFixture fixture) => _Session = fixture.Session;

        /// <summary>
        /// A null reply makes Convert.FromBase64String throw, which fails the test.
        /// </summary>
        private T Proto<T>(string command) => Serializer.Deserialize<T>(new MemoryStream(Convert.FromBase64String(_Session.Ask(command))));

        [Fact]
        public void DeviceInfoComesAsBase64ProtobufOfTheProductInfo()
        {
            var info = Proto<DeviceInfo>("DATA:DEV?");
            Assert.Equal("SN860001", info.serial_number);
            Assert.Equal("P25x", info.product_key);
        }

        [Fact]
        public void LiveDataCarriesTheMeasureStateAndTheSwitchAsItsOwnSubtype()
        {
            var live = Proto<ALinkLiveData>("DATA:LIV?");
            // The frame's IsOverRange gives state OR, and its step text "0.5" becomes Step 0.5.
            Assert.Equal(MesaureState.OR, live.CurrentModuleInfo.MesaureState);
            Assert.Equal(0.5, live.Step);
            Assert.Contains(live.ExtendInfos, info => info is ExtendSwitch);
        }

        [Fact]
        public void SlewRateSetToMaxReadsBackAsMax()
        {
            Assert.Equal("1,2.5,KPA", _Session.Ask("PRES:CONT:SLEW?"));
            // The read-back depends on SetSlewRate storing the new rate into _SlewRate, where
            // GetControlSetupInfo then returns it.
            Assert.StartsWith("0,", _Session.Ask("PRES:CONT:SLEW:MAX;SYST:ERR?"));
            Assert.Equal("0,MAX,KPA", _Session.Ask("PRES:CONT:SLEW?"));
        }
    }
}
