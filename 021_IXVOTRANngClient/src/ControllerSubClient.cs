/*
 * Subscribes to the controller's published live data. A lazily created singleton dials
 * ConfigDefine.ModuleSubTcpURI through ClientBase's retry loop, then registers the LiveData
 * handler and starts receiving. Each LiveData message replaces NngControllerData.NngLiveData and
 * then signals ControllerAPI.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.NngData;
using IXVOTRA.NngComm.BusinessModel.Controller;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Protocols;

namespace IXVOTRA.NngClient
{
    internal class ControllerSubClient : ClientBase
    {
        #region Singleton

        private static readonly Lazy<ControllerSubClient> _Entity = new(() => new ControllerSubClient());
        private static Sub _Instance;

        internal static ControllerSubClient Entity => _Entity.Value;

        /// <summary>
        /// The Sub is held in a static field but created here, so it exists only once Entity is
        /// first read.
        /// </summary>
        private ControllerSubClient()
        {
            _Instance = new Sub();
        }

        #endregion

        protected override bool Connect()
        {
            var result = _Instance.SubDial(ConfigDefine.ModuleSubTcpURI);

            return result == 0;
        }

        protected override void Initialize()
        {
            RegisterMessageHandler();
            _Instance.StartReceive();
        }

        private static void RegisterMessageHandler(Topic topic, Action<NngPubSubCommMsg> handler)
        {
            // The Topic enum's name string is the subscription key, so the publisher must send
            // under that same name.
            _Instance.Subscribe(topic.ToString(), handler);
        }

        private static void RegisterMessageHandler()
        {
            RegisterMessageHandler(Topic.LiveData, LiveDataReceived);
        }

        private static void LiveDataReceived(NngPubSubCommMsg msg)
        {
            var nngLiveData = msg.GetNngModel<NngLiveData>();
            NngControllerData.NngLiveData = nngLiveData;
            ControllerAPI.SetLiveDataReceived();
        }
    }
}
