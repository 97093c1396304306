/*
 * Runs the device's cloud session over MQTT through static fields. Enable creates the device,
 * connects and subscribes to the reply and command topics, then starts a background task that
 * registers, goes online and uploads live data in a loop. MessageProcessing dispatches incoming
 * messages by topic, sets the _IsRegister and _IsOnline flags that the background loops poll, and
 * forwards binding, status and unbind messages to the three public Action callbacks.
 * ConfirmBinding, QueryOrg, Unbind and OffOline use _Device and _MqttContext, so Enable must have
 * run first.
 */
using Lorrizo;
using Base;
using Google.Protobuf;
using IXVOTRA.CloudClient.LinkToServer;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.SysData;
using MQTTnet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Obdalio.IO.Profile;
using Obdalio.Log;
using static IXVOTRA.CloudClient.LinkToServer.ALinkLiveData;

namespace IXVOTRA.CloudClient
{
    public static class ClientWrapper
    {
        /// <summary>
        /// Receives bindverify messages, which are ignored while this is null. ConfirmBinding
        /// parses the request id and user id from the same message type to send the answer.
        /// </summary>
        public static Action<MqttSubscribeParm> BindingVerifyAction;
        /// <summary>
        /// Receives unbind_reply messages. The online and register flags are cleared only when this
        /// handler is set.
        /// </summary>
        public static Action<MqttSubscribeParm> UnBindAction;
        /// <summary>
        /// Receives status_reply messages, which are the answers to QueryOrg; they are ignored
        /// while this is null.
        /// </summary>
        public static Action<MqttSubscribeParm> RefreshGroupAction;

        /// <summary>
        /// 设备
        /// </summary>
        public static IDevice _Device;
        /// <summary>
        /// Mqtt上下文
        /// </summary>
        public static MqttContext _MqttContext;
        /// <summary>
        /// 请求Id
        /// </summary>
        public static string _RequestId;
        /// <summary>
        /// 数据上传频率
        /// </summary>
        static int _UploadInterval;
        /// <summary>
        /// 注册状态
        /// </summary>
        static bool _IsRegister;
        /// <summary>
        /// 在线状态
        /// </summary>
        static bool _IsOnline;
        /// <summary>
        /// 在线状态
        /// </summary>
        public static bool IsOnline { get { return _IsOnline; } }
        /// <summary>
        /// 设备组织
        /// </summary>
        public static OnlineData _DevRelation;
        /// <summary>
        /// 设备连接状态
        /// </summary>
        static DevState _DevState;

        static string _DevType;
        /// <summary>
        /// Reads LinkProfile once at class load, so later changes to the profile's upload interval
        /// are not seen by UpdateLiveData.
        /// </summary>
        static ClientWrapper()
        {
            _RequestId = "";
            _IsRegister = false;
            _IsOnline = false;
            _UploadInterval = LinkProfile.UpdateInterval;
            _DevRelation = new OnlineData()
            {
                OrganizationName = LinkProfile.CompanyName == "" ? string.Empty : LinkProfile.CompanyName,
            };
            _DevState = DevState.DisConnect;
            _DevType = "IXVOTRA";
        }

        public static void Enable(string sn, string productID)
        {
            // Does nothing while already online, so a repeated call cannot open a second
            // connection. After OffOline or an unbind reply clears _IsOnline, it runs again.
            if (!IsOnline)
            {
                InitDevice(sn,productID);
                MqttConnected();
                DeviceOnline();
            }
        }

        private static void InitDevice(string sn, string productID)
        {
            _Device = new ConST860(productID, sn);
        }

        /// <summary>
        /// Mqtt连接
        /// </summary>
        private static void MqttConnected()
        {
            int timeoutCount = 0;
            Dictionary<string, byte> subscribeDic = new Dictionary<string, byte>();
            // The product key and serial number scope every topic. Replies and bind verification
            // use QoS 1, and commands use QoS 0.
            subscribeDic.Add($"v2/{_Device.ProductKey}/{_Device.SN}/register_reply", 1);
            subscribeDic.Add($"v2/{_Device.ProductKey}/{_Device.SN}/status_reply", 1);
            subscribeDic.Add($"v2/{_Device.ProductKey}/{_Device.SN}/unbind_reply", 1);
            subscribeDic.Add($"v2/{_Device.ProductKey}/{_Device.SN}/cmds", 0);
            subscribeDic.Add($"v2/{_Device.ProductKey}/{_Device.SN}/bindverify", 1);
            subscribeDic.Add($"v2/{_Device.ProductKey}/{_Device.SN}/online_reply", 1);
            // The client id is the product key followed by the serial number, and
            // MessageProcessing is the callback for every subscribed topic.
            MqttClientConfig config = new MqttClientConfig(LinkProfile.ServerIP, LinkProfile.ServerPort,
                _Device.ProductKey + _Device.SN, LinkProfile.UserName, LinkProfile.Password, true,
                (ushort)LinkProfile.KeepAlivePeriod, subscribeDic, MessageProcessing);
            _MqttContext = new MqttContext(config);
            // Polls once a second for up to about 30 seconds. If the client is connected at the
            // first check the count stays 0; if it never connects, the post-increment leaves it at
            // 31 and _IsOnline stays false.
            while (!_MqttContext.MqttClient.IsConnected && timeoutCount++ <30)
            {
                Thread.Sleep(1000);
            }
            // Setting _IsOnline here makes Online exit at once, so UpdateLiveData starts as soon
            // as registration completes.
            if(timeoutCount < 30)
                _IsOnline = true;
        }

        /// <summary>
        /// 消息分发处理
        /// </summary>
        /// <param name="parm"></param>
        private static Task MessageProcessing(MqttSubscribeParm parm)
        {
            // Topics are matched by substring in this order and the first match wins. The match
            // runs over the whole topic, which also contains the product key and serial number.
            if (parm.Topic.Contains("register_reply"))                          //注册返回消息
            {
                MQResult result = MQResult.Parser.ParseFrom(parm.Message);
                if (result.Code == MQResultCode.Success)
                {
                    // Ends the retry loop in Register on its background thread.
                    _IsRegister = true;
                }
                if (LinkProfile.LogEnable)
                    LogHelper.Info($"Time:{DateTime.Now}, Topic:{parm.Topic}");
            }
            else if (parm.Topic.Contains("online_reply"))                      //上线返回消息
            {
                MQResult result = MQResult.Parser.ParseFrom(parm.Message);
                if (result.Code == MQResultCode.Success)
                {
                    // Ends the retry loop in Online and keeps UpdateLiveData running.
                    _IsOnline = true;
                }
                if (LinkProfile.LogEnable)
                    LogHelper.Info($"Time:{DateTime.Now}, Topic:{parm.Topic}");
            }
            else if (parm.Topic.Contains("cmds"))                               //下发的指令
            {
                MQRequest request = MQRequest.Parser.ParseFrom(parm.Message);
                if (request.Content.Contains("DISPlay:ACLOud:CAPTcha"))
                {
                    // Splitting on both comma and space turns, for example,
                    // "DISPlay:ACLOud:CAPTcha 1,123456" into three parts: the prefix, the flag 1
                    // and the label 123456.
                    string[] dispStr = request.Content.Split(',', ' ');
                    int temp = 0;
                    // Requires at least three parts and a numeric second part. A flag of 1 opens
                    // the verification window with the third part as label, followed by "," and
                    // the fourth part when present; 0 closes the window, and other flags do
                    // nothing.
                    if(dispStr.Length > 2 && int.TryParse(dispStr[1],out temp))
                    {
                        StringBuilder lablesb = new StringBuilder();
                        if (dispStr.Length > 2)
                            lablesb.Append(dispStr[2]);
                        if (dispStr.Length > 3)
                        {
                            lablesb.Append(",");
                            lablesb.Append(dispStr[3]);
                        }
                        if (temp == 1)
                            SystemAPI.OpenVerificationCodeWindow(lablesb.ToString());
                        else if (temp == 0)
                            SystemAPI.ShutdownVerificationCodeWindow();
                    }

                    if (LinkProfile.LogEnable) LogHelper.Info("Link绑定验证码:" + dispStr[1]);
                }
                else
                {
                    // Any other command goes to the device over its local TCP link. A reply is
                    // published only when the device returned text, so a command with no output
                    // gets no answer.
                    string action = _Device.ComAction(request.Content);
                    if (!string.IsNullOrEmpty(action))
                    {
                        ComReply(action, request.RequestId);
                    }
                }
                if (LinkProfile.LogEnable)
                    LogHelper.Info($"Time:{DateTime.Now}, Topic:{parm.Topic}");
            }
            else if (parm.Topic.Contains("bindverify"))                        //绑定确认请求
            {
                Bindverify(parm);
            }
            else if (parm.Topic.Contains("status_reply"))                      //直接状态回复
            {
                if (RefreshGroupAction != null)
                {
                    RefreshGroupAction(parm);
                }
            }
            else if (parm.Topic.Contains("unbind_reply"))
            {
                if (UnBindAction!=null)
                {
                    UnBindAction(parm);
                    // Clearing _IsOnline stops the UpdateLiveData loop and lets Enable run again.
                    // Clearing _IsRegister makes the next Register call send again.
                    _IsOnline = false;
                    _IsRegister = false;
                }
            }
            else
            {
                MQResult result = MQResult.Parser.ParseFrom(parm.Message);
                if (LinkProfile.LogEnable)
                    LogHelper.Info($"Time:{DateTime.Now}, Topic:{parm.Topic}");
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// 设备指令回复
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="requestId"></param>
        private static void ComReply(string cmd, string requestId)
        {
            // The reply topic carries the command's request id as a segment, and the payload is
            // the device's reply as raw UTF-8 text.
            string replyTopic = $"v2/{_Device.ProductKey}/{_Device.SN}/{requestId}/cmds_reply";
            var cmdsend = Convert.ToBase64String(Encoding.UTF8.GetBytes(cmd));
            var cmdss = Encoding.UTF8.GetBytes(cmd);
            MqttSendParm param = new MqttSendParm(replyTopic, Encoding.UTF8.GetBytes(cmd));
            _MqttContext.Publish(param);
            if (LinkProfile.LogEnable)
                LogHelper.Info($"Time:{DateTime.Now}, Topic:{replyTopic}");
        }

        /// <summary>
        /// 绑定确认请求
        /// </summary>
        /// <param name="param"></param>
        private static void Bindverify(MqttSubscribeParm param)
        {
            if (BindingVerifyAction != null)
            {
                BindingVerifyAction(param);
            }
        }

        /// <summary>
        /// 绑定确认
        /// </summary>
        /// <param name="param"></param>
        public static void ConfirmBinding(MqttSubscribeParm param,bool result)
        {
            // Both branches publish the same reply shape to bindverify_reply with QoS 1, and only
            // IsAllowed differs. The incoming request id is echoed back and also stored as
            // _RequestId.
            MQRequest request = MQRequest.Parser.ParseFrom(param.Message);
            if (result)
            {
                string bindvTopic = $"v2/{_Device.ProductKey}/{_Device.SN}/bindverify_reply";
                MQResult bindResult = new MQResult();
                _RequestId = request.RequestId;
                bindResult.RequestId = _RequestId;
                bindResult.VerifyReplyInfo = new VerifyReplyInfo();
                bindResult.VerifyReplyInfo.IsAllowed = true;
                bindResult.VerifyReplyInfo.UserId = request.BindVerifyInfo.UserId;
                MqttSendParm sendParm = new MqttSendParm(bindvTopic, bindResult.ToByteArray(), QosLevel: 1);
                _MqttContext.Publish(sendParm);
                if (LinkProfile.LogEnable)
                    LogHelper.Info($"Time:{DateTime.Now}, Topic:{bindvTopic}");
            }
            else
            {
                string bindvTopic = $"v2/{_Device.ProductKey}/{_Device.SN}/bindverify_reply";
                MQResult bindResult = new MQResult();
                _RequestId = request.RequestId;
                bindResult.RequestId = _RequestId;
                bindResult.VerifyReplyInfo = new VerifyReplyInfo();
                bindResult.VerifyReplyInfo.UserId = request.BindVerifyInfo.UserId;
                bindResult.VerifyReplyInfo.IsAllowed = false;
                MqttSendParm sendParm = new MqttSendParm(bindvTopic, bindResult.ToByteArray(), QosLevel: 1);
                _MqttContext.Publish(sendParm);
                if (LinkProfile.LogEnable)
                    LogHelper.Info($"Time:{DateTime.Now}, Topic:{bindvTopic}");
            }
        }

        /// <summary>
        /// 设备上线
        /// 1.设备注册
        /// 2.设备上线
        /// 3.启动数据上传
        /// </summary>
        private static void DeviceOnline()
        { 
            // The three steps run in order on one pool thread, so Enable returns at once. Uploads
            // start only after Register and Online have returned, and this task keeps running
            // until _IsOnline is cleared.
            Task.Run(() =>
            {
                Register();
                Online();
                UpdateLiveData();
            });
        }
        /// <summary>
        /// 设备注册
        /// </summary>
        static void Register()
        {
            // Starting at 30 makes the first pass send immediately. After that, a register request
            // with a fresh request id goes out every 30 one-second sleeps until register_reply
            // reports success, with no limit on retries.
            int timeoutCount = 30;
            while (!_IsRegister)
            {
                if (timeoutCount >= 30)
                {
                    DeviceInfo deviceInfo = _Device.GetInfo();

                    string topic = $"v2/{_Device.ProductKey}/{_Device.SN}/register";
                    MQRequest request = new MQRequest();
                    _RequestId = Guid.NewGuid().ToString();
                    request.RequestId = _RequestId;
                    request.DeviceInfo = deviceInfo;

                    MqttSendParm sendParm = new MqttSendParm(topic, request.ToByteArray(), QosLevel: 1);
                    _MqttContext.Publish(sendParm);
                    if (LinkProfile.LogEnable)
                        LogHelper.Info($"Time:{DateTime.Now}, Topic:{topic}");
                    timeoutCount = 0;
                }
                Thread.Sleep(1000);
                timeoutCount++;
            }
        }
        /// <summary>
        /// 设备上线
        /// </summary>
        static void Online()
        {
            // Unlike Register, the count starts at 0, so the first online request goes out only
            // after about 30 seconds. The loop is skipped entirely when MqttConnected already set
            // _IsOnline.
            int timeoutCount = 0;
            while (!_IsOnline)
            {
                if (timeoutCount >= 30)
                {
                    DeviceInfo deviceInfo = _Device.GetInfo();

                    string topic = $"v2/{_Device.ProductKey}/{_Device.SN}/online";
                    MQRequest request = new MQRequest();
                    _RequestId = Guid.NewGuid().ToString();
                    request.RequestId = _RequestId;
                    request.Content = _Device.SN;

                    MqttSendParm sendParm = new MqttSendParm(topic, request.ToByteArray(), QosLevel: 1);
                    _MqttContext.Publish(sendParm);
                    if (LinkProfile.LogEnable)
                        LogHelper.Info($"Time:{DateTime.Now}, Topic:{topic}");
                    timeoutCount = 0;
                }
                Thread.Sleep(1000);
                timeoutCount++;
            }
        }

        /// <summary>
        /// 轮询数据上传
        /// </summary>
        private static void UpdateLiveData()
        {
            while (_IsOnline)
            {
                // _UploadInterval is passed to Thread.Sleep, so it is in milliseconds, and each
                // upload waits one interval first. While the client is disconnected the upload is
                // skipped, but the loop keeps running.
                Thread.Sleep(_UploadInterval);
                if (_MqttContext.MqttClient != null && _MqttContext.MqttClient.IsConnected)
                {
                    object obj;
                    // The out object is the unserialized snapshot; only the protobuf bytes are
                    // published.
                    var data = _Device.GetLiveData(out obj);
                    string liveTopic = $"v2/{_Device.ProductKey}/{_Device.SN}/ld";
                    MqttSendParm sendParm = new MqttSendParm(liveTopic, data);
                    _MqttContext.Publish(sendParm);
                }
            }
        }

        /// <summary>
        /// 直接状态请求
        /// </summary>
        public static void QueryOrg()
        {
            // The server's answer arrives on status_reply and is handed to RefreshGroupAction.
            string topic = $"v2/{_Device.ProductKey}/{_Device.SN}/status";
            MQRequest request = new MQRequest();
            DeviceInfo deviceInfo = _Device.GetInfo();
            _RequestId = Guid.NewGuid().ToString();
            request.RequestId = _RequestId;
            request.DeviceInfo = deviceInfo;
            request.Content = _Device.SN;
            MqttSendParm sendParm = new MqttSendParm(topic, request.ToByteArray(), QosLevel: 1);
            _MqttContext.Publish(sendParm);
        }

        /// <summary>
        /// 解绑请求
        /// </summary>
        public static void Unbind()
        {
            // The answer arrives on unbind_reply, where the flags are cleared if UnBindAction is
            // set.
            string topic = $"v2/{_Device.ProductKey}/{_Device.SN}/unbind";
            MQRequest request = new MQRequest();
            DeviceInfo deviceInfo = _Device.GetInfo();
            _RequestId = Guid.NewGuid().ToString();
            request.RequestId = _RequestId;
            request.DeviceInfo = deviceInfo;
            request.Content = _Device.SN;
            MqttSendParm sendParm = new MqttSendParm(topic, request.ToByteArray(), QosLevel: 1);
            _MqttContext.Publish(sendParm);
        }

        /// <summary>
        /// 下线请求
        /// </summary>
        public static void OffOline()
        {
            string topic = $"v2/{_Device.ProductKey}/{_Device.SN}/offline";
            MQRequest request = new MQRequest();
            DeviceInfo deviceInfo = _Device.GetInfo();
            _RequestId = Guid.NewGuid().ToString();
            request.RequestId = _RequestId;
            request.Content = _Device.SN;
            MqttSendParm sendParm = new MqttSendParm(topic, request.ToByteArray(), QosLevel: 1);
            _MqttContext.Publish(sendParm);
            // The offline request is published before the context and the device's TCP link are
            // disposed. _IsRegister is left unchanged, so after a successful registration a later
            // Enable skips the register step.
            _MqttContext.Dispose();
            _Device.Dispose();
            _IsOnline = false;
        }
    }
}
