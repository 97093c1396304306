/*
 * Wraps one MQTTnet client built from a MqttClientConfig. The constructor starts CreateClient,
 * which builds the options, sets up the subscription path, forwards incoming messages to
 * MsgPublishReceivedAction and reconnects on disconnect, then connects. Subscribe, Unsubscribe and
 * Publish act on that client afterwards. IsReconnect is shared between the disconnect handler and
 * Dispose: Dispose clears it before releasing the client, so a disconnect caused by disposal does
 * not lead to a reconnect.
 */
using MQTTnet;
using MQTTnet.Packets;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using Obdalio.Log;
using Google.Protobuf;
using System.Threading.Tasks;

namespace IXVOTRA.CloudClient
{
    public class MqttContext : IDisposable
    {
        private readonly MqttClientConfig config;
        public IMqttClient MqttClient { get; set; }
        //是否尝试重新连接
        private bool IsReconnect = true;

        /// <summary>
        /// Leaves config unset and creates no client, so MqttClient stays null until it is assigned
        /// from outside.
        /// </summary>
        public MqttContext()
        {
        }

        /// <summary>
        /// mqtt初始化
        /// </summary>
        /// <param name="config">mqtt配置</param>
        public MqttContext(MqttClientConfig config)
        {
            this.config = config;
            // CreateClient is async void. It assigns MqttClient before its first await, so the
            // property is set when the constructor returns, but the connection may still be in
            // progress. A connect failure shows up only in the log.
            CreateClient(config);
        }

        /// <summary>
        /// mqtt订阅(批量)
        /// </summary>
        /// <param name="topics">主题</param>
        /// <param name="qosLevels">QOS(个数要与topics中的主题个数对应)</param>
        public void Subscribe(string[] topics, byte[] qosLevels)
        {
            if (topics == null || topics.Length == 0)
            {
                return;
            }
            LogHelper.Trace("Mqtt Subscribe. Host:" + config.Host + ",topics:" + string.Join(",", topics));
            // This check comes after the empty test, so empty topics with null qosLevels still
            // return quietly. A count mismatch throws before anything is sent.
            if (qosLevels == null || qosLevels.Length != topics.Length)
            {
                throw new Exception("when Subscribe topic, qosLevels count is not equals topics count!");
            }
            MqttClientSubscribeOptions mqttSubscribeOptions = new MqttClientSubscribeOptions();
            mqttSubscribeOptions.TopicFilters = new List<MqttTopicFilter>();
            // Topics and QoS levels are paired by index: topics {a, b} with qosLevels {0, 1}
            // subscribe a at QoS 0 and b at QoS 1. Each byte is cast straight to
            // MqttQualityOfServiceLevel.
            for (int i = 0; i < topics.Length; i++)
            {
                MqttTopicFilter mqttTopicFilter = new MqttTopicFilter()
                {
                    Topic = topics[i],
                    QualityOfServiceLevel = (MQTTnet.Protocol.MqttQualityOfServiceLevel)qosLevels[i]
                };
                mqttSubscribeOptions.TopicFilters.Add(mqttTopicFilter);
            }
            //订阅
            MqttClient.SubscribeAsync(mqttSubscribeOptions);
        }

        /// <summary>
        /// mqtt取消订阅(批量)
        /// </summary>
        /// <param name="topics">主题</param>
        public void Unsubscribe(string[] topics)
        {
            if (topics == null || topics.Length == 0)
            {
                return;
            }
            LogHelper.Trace("Mqtt Unsubscribe. Host:" + config.Host + ",topics:" + string.Join(",", topics));
            //取消订阅
            MqttClientUnsubscribeOptions mqttUnSubscribeOptions = new MqttClientUnsubscribeOptions()
            {
                TopicFilters = topics.ToList<string>()
            };
            MqttClient.UnsubscribeAsync(mqttUnSubscribeOptions);
        }

        /// <summary>
        /// Mqtt发布
        /// </summary>
        /// <param name="pram">发布参数</param>
        public async Task Publish(MqttSendParm pram)
        {
            // Any failure while building or sending is logged and passed on to the caller.
            try
            {
                // A null parameter is ignored without sending or logging.
                if (pram != null)
                {
                    MqttApplicationMessage message = new MqttApplicationMessageBuilder()
                    .WithTopic(pram.Topic)
                    .WithPayload(pram.Message)
                    .WithQualityOfServiceLevel((MQTTnet.Protocol.MqttQualityOfServiceLevel)pram.QosLevel)
                    .WithRetainFlag(pram.Retain)
                    .Build();
                    if (MqttClient != null)
                    {
                        await MqttClient.PublishAsync(message);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("MQTT publish failed! R:" + ex.Message);
                // A bare throw rethrows the same exception with its original stack trace, after
                // the log entry.
                throw;
            }
        }

        /// <summary>
        /// mqtt客户端初始化
        /// </summary>
        private async void CreateClient(MqttClientConfig config)
        {
            var mqttClientOptions = new MqttClientOptionsBuilder()
                .WithTcpServer(config.Host, config.Port)
                .WithClientId(config.ClientId)
                .WithCredentials(config.Username, config.Password)
                .WithKeepAlivePeriod(TimeSpan.FromSeconds(config.KeepAlivePeriod))
                .WithCleanSession(config.CleanSession)
                .Build();

            var mqttFactory = new MqttClientFactory();
            MqttClient = mqttFactory.CreateMqttClient();

            // A SubscribeAction takes over subscribing completely: it receives the factory and the
            // new client, and SubscribeTopics is then ignored.
            if (config.SubscribeAction != null)
            {
                config.SubscribeAction.Invoke(mqttFactory, MqttClient);
            }
            else if (config.SubscribeTopics != null && config.SubscribeTopics.Count() > 0)
            {
                var mqttSubscribeOptions = mqttFactory.CreateSubscribeOptionsBuilder();
                foreach (var topic in this.config.SubscribeTopics)
                {
                    // Each entry's Key is the topic filter and its Value is the QoS byte, so an
                    // entry {a/b, 1} adds a/b at QoS 1.
                    mqttSubscribeOptions.WithTopicFilter(topic.Key, (MQTTnet.Protocol.MqttQualityOfServiceLevel)topic.Value);
                }
                // Subscribing on every Connected event sends the same filters again after each
                // successful reconnect. The handler is attached before ConnectAsync, so the first
                // connection is covered too.
                MqttClient.ConnectedAsync += Sub;
                LogHelper.Info("MQTT Subscrib topic success,Topic: " + string.Join(",", this.config.SubscribeTopics));
                //订阅
                async Task Sub(MqttClientConnectedEventArgs args) => await MqttClient.SubscribeAsync(mqttSubscribeOptions.Build());
            }
            MqttClient.ApplicationMessageReceivedAsync += async (args) =>
            {
                // The payload arrives as a byte sequence and is copied into an array before it is
                // handed over with its topic. This callback completes only when the task returned
                // by MsgPublishReceivedAction completes.
                await config.MsgPublishReceivedAction(new MqttSubscribeParm(args.ApplicationMessage.Topic, args.ApplicationMessage.Payload.ToArray()));
            };

            MqttClient.DisconnectedAsync += async e =>
            {
                LogHelper.Error(this.config.Host + " MQTT disconnect! Trying again.");
                // Makes one attempt per disconnect event: wait 2 seconds, then call
                // ReconnectAsync, which reuses the options from the earlier connect. A failed
                // attempt is only logged.
                if (IsReconnect)
                {
                    await Task.Delay(TimeSpan.FromSeconds(2));
                    try
                    {
                        await MqttClient.ReconnectAsync();
                        LogHelper.Info(this.config.Host + " MQTT ReConnect Success");
                    }
                    catch
                    {
                        LogHelper.Error(this.config.Host + " MQTT reconnect failed! ");
                    }
                }
            };

            try
            {
                // ConfigureAwait(false) lets the logging after the connect run on any thread
                // instead of the caller's context.
                await MqttClient.ConnectAsync(mqttClientOptions).ConfigureAwait(false);
                LogHelper.Info(config.Host + " MQTT Connect Success");
            }
            catch (Exception ex)
            {
                LogHelper.Error(config.Host + " MQTT connect failed! R:" + ex.Message);
            }
        }

        public void Dispose()
        {
            IsReconnect = false;
            MqttClient?.Dispose();
            // Setting the property to null makes later Publish calls skip sending instead of using
            // a disposed client.
            MqttClient = null;
        }
    }
}
