using MQTTnet;
using System.Collections.Generic;

namespace IXVOTRA.CloudClient;

/// <summary>
/// MQTT 客户端配置
/// </summary>
/// <param name="Host">主机(Ip地址/域名)</param>
/// <param name="Port">端口号</param>
/// <param name="ClientId">客户端ID</param>
/// <param name="Username">账号，设置<see langword="null"/> 则不验证</param>
/// <param name="Password">密码，设置<see langword="null"/> 则不验证</param>
/// <param name="CleanSession">清理会话</param>
/// <param name="KeepAlivePeriod">心跳频率</param>
/// <param name="SubscribeTopics">订阅的主题列表</param>
/// <param name="MsgPublishReceivedAction">收到订阅的消息的委托</param>
public record MqttClientConfig(string Host, int Port, string ClientId, string Username, string Password,
    bool CleanSession, ushort KeepAlivePeriod, Dictionary<string, byte> SubscribeTopics,
    Func<MqttSubscribeParm, Task> MsgPublishReceivedAction, Action<MqttClientFactory, IMqttClient>? SubscribeAction = null);

/// <summary>
/// 发布的消息
/// </summary>
/// <param name="Topic">发布的主题名称</param>
/// <param name="Message">消息内容</param>
public record MqttSendParm(string Topic, byte[] Message, byte QosLevel = 0, bool Retain = false);

/// <summary>
/// 订阅的消息
/// </summary>
/// <param name="Topic">订阅的主题名称</param>
/// <param name="Message">订阅到的消息</param>
public record MqttSubscribeParm(string Topic, byte[] Message);
