using System.Buffers;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Base;
using CloudStandIn;
using Google.Protobuf;
using IXVOTRA.CloudClient;
using IXVOTRA.CloudClient.LinkToServer;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.SysData;
using MQTTnet;
using MQTTnet.Protocol;
using Obdalio.Message.NNG.Protocols;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.Tests.Cloud
{
    /// <summary>
    /// The UI process's side of the cloud, in an AppDomain of its own (021's clients and ClientWrapper are
    /// process-wide singletons): a Rep and a Pub stand in for the backend as in tests/NngClient, a TCP
    /// listener on 127.0.0.1:8008 for Remote's SCPI server, and a watcher MQTT client for the cloud's user.
    /// </summary>
    public class CloudSession : MarshalByRefObject
    {
        public const string SN = "SN860001", ProductKey = "PK860", Identity = "Contoso,860,SN860001,1.0";
        public static readonly NngLiveData Frame = new NngLiveData
        {
            BoardType = ControllerBoardType.Gas, UnitID = 3, UnitName = "kPa", UnitText = "kPa", RateUnitText = "/s", ValueText = "12.345", TargetValue = 12.5,
            AuxiliaryInfo = new List<string>(), ManualStepInfo = new NngManualStepInfo { ValueStep = new NngValueStep { ValueStepText = "0.5" } },
        };

        private readonly Rep _Rep = new Rep();
        private readonly Pub _Pub = new Pub();
        private readonly TcpListener _Remote = new TcpListener(IPAddress.Loopback, 8008);
        private readonly IMqttClient _Watcher = new MqttClientFactory().CreateMqttClient();
        private readonly ConcurrentDictionary<string, TaskCompletionSource<byte[]>> _Received = new ConcurrentDictionary<string, TaskCompletionSource<byte[]>>();
        private CloudService _Cloud;
        private int _ServerPort;

        public string RemoteReceived { get; private set; }

        public void GoOnline(int brokerPort)
        {
            string repUrl = "tcp://127.0.0.1:" + Mosquitto.FreePort(), pubUrl = "tcp://127.0.0.1:" + Mosquitto.FreePort();
            ConfigDefine.ReqTcpURI = repUrl;
            ConfigDefine.ModuleSubTcpURI = ConfigDefine.SystemSubTcpURI = ConfigDefine.ScSubTcpURI = pubUrl;
            _Rep.RegisterMessageHandler(MethodName.GetProductInfo.ToString(), msg => new NngProductInfo { Host = { SN = SN, ProductID = ProductKey, FirmwareVersion = "1.0" } });
            _Rep.RepListen(repUrl);
            _Rep.StartReceive();
            _Pub.PubListen(pubUrl);
            ClientManager.InitializeSync();
            for (int i = 0; i < 100 && ControllerAPI.GetLiveData() == null; i++)
            {
                _Pub.PubSend(Topic.LiveData.ToString(), Frame, SerializeType.NervOs);
                Thread.Sleep(50);
            }

            _Remote.Start();
            Task.Run(AnswerScpi);

            _Cloud = new CloudService("Org A", "Tenant A");
            _Cloud.StartAsync("127.0.0.1", brokerPort).Wait();
            _Watcher.ApplicationMessageReceivedAsync += args =>
            {
                Expect(args.ApplicationMessage.Topic).TrySetResult(args.ApplicationMessage.Payload.ToArray());
                return Task.CompletedTask;
            };
            _Watcher.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", brokerPort).WithClientId("watcher").Build()).Wait();
            _Watcher.SubscribeAsync(new MqttClientFactory().CreateSubscribeOptionsBuilder().WithTopicFilter($"v2/{ProductKey}/{SN}/ld")
                .WithTopicFilter($"v2/{ProductKey}/{SN}/+/cmds_reply").Build()).Wait();

            // LinkSettings.config points the client at 127.0.0.1; the port is this test's broker.
            _ServerPort = LinkProfile.ServerPort;
            LinkProfile.ServerPort = brokerPort;
            ClientWrapper.Enable(SN, ProductKey);
        }

        /// <summary>The first live-data record uploaded on "ld": sent only once the device has registered.</summary>
        public byte[] FirstLiveData() => Wait($"v2/{ProductKey}/{SN}/ld");

        /// <summary>The cloud's reply to ClientWrapper.QueryOrg, as handed to RefreshGroupAction.</summary>
        public byte[] QueryOrg()
        {
            var reply = new TaskCompletionSource<byte[]>();
            ClientWrapper.RefreshGroupAction = parm => reply.TrySetResult(parm.Message);
            ClientWrapper.QueryOrg();
            return reply.Task.Wait(10000) ? reply.Task.Result : null;
        }

        /// <summary>Sends an SCPI command as the cloud does, on "cmds"; returns the device's reply.</summary>
        public string SendCommand(string requestId, string command)
        {
            var request = new MQRequest { RequestId = requestId, Content = command };
            _Watcher.PublishAsync(new MqttApplicationMessageBuilder().WithTopic($"v2/{ProductKey}/{SN}/cmds").WithPayload(request.ToByteArray()).Build()).Wait();
            byte[] reply = Wait($"v2/{ProductKey}/{SN}/{requestId}/cmds_reply");
            return reply == null ? null : Encoding.UTF8.GetString(reply);
        }

        public void GoOffline()
        {
            ClientWrapper.OffOline();
            LinkProfile.ServerPort = _ServerPort;
            _Watcher.Dispose();
            _Cloud.Dispose();
            _Remote.Stop();
        }

        private TaskCompletionSource<byte[]> Expect(string topic) => _Received.GetOrAdd(topic, _ => new TaskCompletionSource<byte[]>());

        private byte[] Wait(string topic)
        {
            var task = Expect(topic).Task;
            return task.Wait(10000) ? task.Result : null;
        }

        // Remote's SCPI server in brief: one CRLF-terminated command per line, answered on the same connection.
        private void AnswerScpi()
        {
            using (var client = _Remote.AcceptTcpClient())
            using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    RemoteReceived = line;
                    byte[] answer = Encoding.ASCII.GetBytes((line == "*IDN?" ? Identity : "") + "\r\n");
                    client.GetStream().Write(answer, 0, answer.Length);
                }
            }
        }
    }
}
