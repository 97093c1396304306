using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace Obdalio.Message.NNG.Protocols
{
    /// <summary>
    /// Publish socket; NNG sockets are thread-safe, so PubSend may be called from several threads.
    /// </summary>
    public class Pub
    {
        private readonly Nng.Socket _socket;

        public Pub()
        {
            NngFunction.Check(Nng.nng_pub0_open(out _socket));
        }

        /// <summary>
        /// Returns NNG's code (e.g. EADDRINUSE on a repeated listen) and never throws.
        /// </summary>
        public int PubListen(string url) => Nng.Listen(_socket, url);

        public int PubSend<T>(string topic, T model, SerializeType serializeType)
        {
            var msg = new NngPubSubCommMsg(topic, serializeType, NngSerializer.Serialize(model, typeof(T)));
            return Nng.Send(_socket, msg.Encode());
        }
    }
}
