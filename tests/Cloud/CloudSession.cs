using System.Buffers;
using System.Collections.Concurrent;
using System.Text;
using Base;
using CloudStandIn;
using Google.Protobuf;
using IXVOTRA.CloudClient;
using IXVOTRA.CloudClient.LinkToServer;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using MQTTnet;

namespace IXVOTRA.Tests.Cloud
{
    /// <summary>
    /// The UI process's side of the cloud, in an AppDomain of its own (021's clients and ClientWrapper are
    /// process-wide singletons): 021 on the running backend, the cloud stand-in, and a watcher MQTT client for the cloud's user.
    /// </summary>
    public class CloudSession : MarshalByRefObject
    {
        private readonly IMqttClient _Watcher = new MqttClientFactory().CreateMqttClient();
        private readonly ConcurrentDictionary<string, TaskCompletionSource<byte[]>> _Received = new ConcurrentDictionary<string, TaskCompletionSource<byte[]>>();
        private CloudService _Cloud;
        private int _ServerPort;
        private string _Device;

        /// <summary>Connects to the backend, then turns the cloud on as the UI's CloudServiceViewModel does, with the backend's product info.</summary>
        public void GoOnline(int brokerPort)
        {
            ClientManager.InitializeSync();
            for (int i = 0; i < 100 && ControllerAPI.GetLiveData() == null; i++)
                Thread.Sleep(50);
            NngProductInfo product = SystemAPI.GetProductInfo();
            _Device = $"v2/{product.Host.ProductID}/{product.Host.SN}/";

            _Cloud = new CloudService("Org A", "Tenant A");
            _Cloud.StartAsync("127.0.0.1", brokerPort).Wait();
            _Watcher.ApplicationMessageReceivedAsync += args =>
            {
                Expect(args.ApplicationMessage.Topic).TrySetResult(args.ApplicationMessage.Payload.ToArray());
                return Task.CompletedTask;
            };
            _Watcher.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", brokerPort).WithClientId("watcher").Build()).Wait();
            _Watcher.SubscribeAsync(new MqttClientFactory().CreateSubscribeOptionsBuilder().WithTopicFilter(_Device + "ld").WithTopicFilter(_Device + "+/cmds_reply").Build()).Wait();

            // LinkSettings.config points the client at 127.0.0.1; the port is this test's broker.
            _ServerPort = LinkProfile.ServerPort;
            LinkProfile.ServerPort = brokerPort;
            ClientWrapper.Enable(product.Host.SN, product.Host.ProductID);
        }

        /// <summary>The next live-data record uploaded on "ld" (uploads start once the device has registered).</summary>
        public byte[] NextLiveData()
        {
            _Received.TryRemove(_Device + "ld", out _);
            return Wait(_Device + "ld");
        }

        /// <summary>The cloud's reply to ClientWrapper.QueryOrg, as handed to RefreshGroupAction.</summary>
        public byte[] QueryOrg()
        {
            var reply = new TaskCompletionSource<byte[]>();
            ClientWrapper.RefreshGroupAction = parm => reply.TrySetResult(parm.Message);
            ClientWrapper.QueryOrg();
            return reply.Task.Wait(10000) ? reply.Task.Result : null;
        }

        /// <summary>The device info sent on register: its components' versions and its properties, each a JSON text.</summary>
        public string[] DeviceInfoJson()
        {
            var info = ClientWrapper._Device.GetInfo();
            return new[] { info.ComponentsVersion, info.Properties };
        }

        /// <summary>Sends an SCPI command as the cloud does, on "cmds"; returns the device's reply.</summary>
        public string SendCommand(string requestId, string command)
        {
            var request = new MQRequest { RequestId = requestId, Content = command };
            _Watcher.PublishAsync(new MqttApplicationMessageBuilder().WithTopic(_Device + "cmds").WithPayload(request.ToByteArray()).Build()).Wait();
            byte[] reply = Wait(_Device + requestId + "/cmds_reply");
            return reply == null ? null : Encoding.UTF8.GetString(reply);
        }

        public void GoOffline()
        {
            ClientWrapper.OffOline();
            LinkProfile.ServerPort = _ServerPort;
            _Watcher.Dispose();
            _Cloud.Dispose();
        }

        private TaskCompletionSource<byte[]> Expect(string topic) => _Received.GetOrAdd(topic, _ => new TaskCompletionSource<byte[]>());

        private byte[] Wait(string topic)
        {
            var task = Expect(topic).Task;
            return task.Wait(10000) ? task.Result : null;
        }
    }
}
