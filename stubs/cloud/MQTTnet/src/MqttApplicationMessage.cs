// Stand-in for the MQTTnet 5 client (net8.0 only, so not usable from net48): its option, message and topic types.
using System.Buffers;
using MQTTnet.Packets;
using MQTTnet.Protocol;

namespace MQTTnet.Protocol
{
    public enum MqttQualityOfServiceLevel
    {
        AtMostOnce = 0,
        AtLeastOnce = 1,
        ExactlyOnce = 2
    }
}

namespace MQTTnet.Packets
{
    public class MqttTopicFilter
    {
        public string Topic { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
    }
}

namespace MQTTnet
{
    public class MqttApplicationMessage
    {
        public string Topic { get; set; }
        public ReadOnlySequence<byte> Payload { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
        public bool Retain { get; set; }
    }

    public class MqttApplicationMessageBuilder
    {
        private readonly MqttApplicationMessage _Message = new MqttApplicationMessage();

        public MqttApplicationMessageBuilder WithTopic(string topic) { _Message.Topic = topic; return this; }
        public MqttApplicationMessageBuilder WithPayload(byte[] payload) { _Message.Payload = new ReadOnlySequence<byte>(payload ?? new byte[0]); return this; }
        public MqttApplicationMessageBuilder WithQualityOfServiceLevel(MqttQualityOfServiceLevel level) { _Message.QualityOfServiceLevel = level; return this; }
        public MqttApplicationMessageBuilder WithRetainFlag(bool value = true) { _Message.Retain = value; return this; }
        /// <summary>
        /// Build hands back the single message this builder fills, so a later With call also
        /// changes a message already built. MQTTnet's builder instead makes a new message on each
        /// Build, and it throws when no topic is set.
        /// </summary>
        public MqttApplicationMessage Build() => _Message;
    }

    public class MqttClientOptions
    {
        public string Host { get; set; }
        public int Port { get; set; } = 1883;
        public string ClientId { get; set; } = "";
        public string UserName { get; set; }
        public string Password { get; set; }
        public TimeSpan KeepAlivePeriod { get; set; } = TimeSpan.FromSeconds(15);
        public bool CleanSession { get; set; } = true;
    }

    public class MqttClientOptionsBuilder
    {
        private readonly MqttClientOptions _Options = new MqttClientOptions();

        public MqttClientOptionsBuilder WithTcpServer(string host, int? port = null) { _Options.Host = host; _Options.Port = port ?? 1883; return this; }
        public MqttClientOptionsBuilder WithClientId(string clientId) { _Options.ClientId = clientId; return this; }
        public MqttClientOptionsBuilder WithCredentials(string userName, string password) { _Options.UserName = userName; _Options.Password = password; return this; }
        public MqttClientOptionsBuilder WithKeepAlivePeriod(TimeSpan value) { _Options.KeepAlivePeriod = value; return this; }
        public MqttClientOptionsBuilder WithCleanSession(bool value = true) { _Options.CleanSession = value; return this; }
        public MqttClientOptions Build() => _Options;
    }

    public class MqttClientSubscribeOptions
    {
        public List<MqttTopicFilter> TopicFilters { get; set; } = new List<MqttTopicFilter>();
    }

    public class MqttClientUnsubscribeOptions
    {
        public List<string> TopicFilters { get; set; } = new List<string>();
    }

    public class MqttClientSubscribeOptionsBuilder
    {
        private readonly MqttClientSubscribeOptions _Options = new MqttClientSubscribeOptions();

        public MqttClientSubscribeOptionsBuilder WithTopicFilter(string topic, MqttQualityOfServiceLevel qualityOfServiceLevel = MqttQualityOfServiceLevel.AtMostOnce)
        {
            _Options.TopicFilters.Add(new MqttTopicFilter { Topic = topic, QualityOfServiceLevel = qualityOfServiceLevel });
            return this;
        }

        public MqttClientSubscribeOptions Build() => _Options;
    }

    public class MqttClientConnectedEventArgs : EventArgs
    {
    }

    public class MqttClientDisconnectedEventArgs : EventArgs
    {
    }

    public class MqttApplicationMessageReceivedEventArgs : EventArgs
    {
        public MqttApplicationMessageReceivedEventArgs(MqttApplicationMessage applicationMessage) => ApplicationMessage = applicationMessage;

        public MqttApplicationMessage ApplicationMessage { get; }
    }
}
