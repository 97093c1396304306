// Stand-in for the vendor's cloud service: answers a device's register, status and unbind requests over the MQTT broker.
using System.Buffers;
using System.Collections.Concurrent;
using Base;
using Google.Protobuf;
using MQTTnet;
using MQTTnet.Protocol;

namespace CloudStandIn
{
    /// <summary>
    /// Requests come on v2/{ProductKey}/{SN}/{register|status|unbind} as Base.MQRequest and are answered on
    /// the same topic + "_reply" as Base.MQResult with the request's id. A device that registers is bound
    /// to this service's organisation; status reports the binding (empty when none), unbind removes it.
    /// </summary>
    public class CloudService : IDisposable
    {
        private readonly IMqttClient _Client = new MqttClientFactory().CreateMqttClient();
        private readonly DeviceBindingInfo _Organisation;
        private readonly ConcurrentDictionary<string, DeviceBindingInfo> _Bindings = new ConcurrentDictionary<string, DeviceBindingInfo>();

        public CloudService(string orgName, string tenantName)
        {
            _Organisation = new DeviceBindingInfo { OrgName = orgName, TenantName = tenantName };
            _Client.ApplicationMessageReceivedAsync += Answer;
        }

        /// <summary>Connects to the broker; returns once the request topics are subscribed.</summary>
        public async Task StartAsync(string host, int port)
        {
            await _Client.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer(host, port).WithClientId("cloud-stand-in").Build());
            var topics = new MqttClientFactory().CreateSubscribeOptionsBuilder();
            foreach (string request in new[] { "register", "status", "unbind" })
                topics.WithTopicFilter("v2/+/+/" + request, MqttQualityOfServiceLevel.AtLeastOnce);
            await _Client.SubscribeAsync(topics.Build());
        }

        private Task Answer(MqttApplicationMessageReceivedEventArgs args)
        {
            string topic = args.ApplicationMessage.Topic;
            string[] levels = topic.Split('/');
            string device = levels[1] + "/" + levels[2];
            MQRequest request = MQRequest.Parser.ParseFrom(args.ApplicationMessage.Payload.ToArray());
            var result = new MQResult { RequestId = request.RequestId, Code = MQResultCode.Success };
            if (levels[3] == "register")
                _Bindings[device] = _Organisation;
            else if (levels[3] == "unbind")
                _Bindings.TryRemove(device, out _);
            else
                result.DeviceBindingInfo = _Bindings.TryGetValue(device, out var binding) ? binding : new DeviceBindingInfo();
            Console.WriteLine($"{levels[3]} from {device} ({request.DeviceInfo?.Model}): {(_Bindings.ContainsKey(device) ? "bound to " + _Organisation.OrgName : "not bound")}");
            return _Client.PublishAsync(new MqttApplicationMessageBuilder().WithTopic(topic + "_reply").WithPayload(result.ToByteArray())
                .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce).Build());
        }

        public void Dispose() => _Client.Dispose();
    }
}
