/*
 * Turns published screen check topics into ScreenCheckAPI events. A lazily created singleton dials
 * ConfigDefine.ScSubTcpURI through ClientBase's retry loop. Once connected, it subscribes five
 * topics and starts receiving, and each handler calls the ScreenCheckAPI raiser of the same name.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Protocols;

namespace IXVOTRA.NngClient
{
    internal class ScreenCheckSubClient : ClientBase
    {
        #region Singleton

        private static readonly Lazy<ScreenCheckSubClient> _Entity = new(() => new ScreenCheckSubClient());
        private static Sub _Instance;

        internal static ScreenCheckSubClient Entity => _Entity.Value;

        /// <summary>
        /// Creating the Sub here ties it to the first access of Entity.
        /// </summary>
        private ScreenCheckSubClient()
        {
            _Instance = new Sub();
        }

        #endregion

        protected override bool Connect()
        {
            var result = _Instance.SubDial(ConfigDefine.ScSubTcpURI);
            return result == 0;
        }

        protected override void Initialize()
        {
            // Handlers are registered before StartReceive, so receiving begins with every topic
            // already subscribed.
            RegisterMessageHandler();
            _Instance.StartReceive();
        }

        private static void RegisterMessageHandler(Topic topic, Action<NngPubSubCommMsg> handler)
        {
            // The subscription key is the Topic enum name, so the publisher must send under that
            // exact string.
            _Instance.Subscribe(topic.ToString(), handler);
        }

        private static void RegisterMessageHandler()
        {
            RegisterMessageHandler(Topic.MenuPage, MenuPage);
            RegisterMessageHandler(Topic.DeadPixelsTest, DeadPixelsTest);
            RegisterMessageHandler(Topic.AudioTest, AudioTest);
            RegisterMessageHandler(Topic.LightTest, LightTest);
            RegisterMessageHandler(Topic.TouchTest, TouchTest);
        }

        /// <summary>
        /// The message content is not read; only the topic's arrival matters.
        /// </summary>
        private static void MenuPage(NngPubSubCommMsg obj)
        {
            ScreenCheckAPI.MenuPage();
        }

        private static void DeadPixelsTest(NngPubSubCommMsg obj)
        {
            ScreenCheckAPI.DeadPixelsTest();
        }

        private static void AudioTest(NngPubSubCommMsg obj)
        {
            ScreenCheckAPI.AudioTest();
        }

        private static void LightTest(NngPubSubCommMsg obj)
        {
            ScreenCheckAPI.LightTest();
        }

        private static void TouchTest(NngPubSubCommMsg obj)
        {
            ScreenCheckAPI.TouchTest();
        }

    }
}
