/*
 * Publishes screen check commands to subscribers over NNG, as a lazily created singleton. Listen
 * binds the IPC and TCP publish addresses, and Initialize does nothing. Each command method sends
 * its topic name with an integer 0 payload in the Ixvotra serialization. The count returned by
 * Send is discarded by every caller.
 */
using System;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.BLL.NngService
{
    internal class ScreenCheckPubService : ServiceBase
    {
        static readonly Lazy<ScreenCheckPubService> _Entity = new Lazy<ScreenCheckPubService>(() => new ScreenCheckPubService());
        internal static ScreenCheckPubService Entity { get { return _Entity.Value; } }

        private ScreenCheckPubService()
        {
            _Instance = new Obdalio.Message.NNG.Protocols.Pub();
        }

        protected override void Initialize()
        {
        }

        protected override void Listen()
        {
            _Instance.PubListen(ConfigDefine.ScPubIpcURI);
            _Instance.PubListen(ConfigDefine.ScPubTcpURI);
        }

        static Obdalio.Message.NNG.Protocols.Pub _Instance;

        /// <summary>
        /// The Topic enum name becomes the topic string. The static publisher exists only after
        /// Entity has been created.
        /// </summary>
        static int Send<T>(Topic topic, T model, SerializeType serializeType = SerializeType.Ixvotra)
        {
            return _Instance.PubSend<T>(topic.ToString(), model, serializeType);
        }

        internal static void ScreenCheckTouchTest()
        {
            Send(Topic.TouchTest, 0, SerializeType.Ixvotra);
        }
        internal static void ScreenCheckDeadPixelsTest()
        {
            Send(Topic.DeadPixelsTest, 0, SerializeType.Ixvotra);
        }
        internal static void ScreenCheckAudioTest()
        {
            Send(Topic.AudioTest, 0, SerializeType.Ixvotra);
        }
        internal static void ScreenCheckLightTest()
        {
            Send(Topic.LightTest, 0, SerializeType.Ixvotra);
        }
        
        internal static void ScreenCheckGoHomepage()
        {
            Send(Topic.MenuPage, 0, SerializeType.Ixvotra);
        }

    }
}
