using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace Obdalio.Message.NNG.Protocols
{
    /// <summary>
    /// Request socket: each ReqSend is followed by its RepRecv; callers serialize the pairs.
    /// </summary>
    public class Req
    {
        private readonly Nng.Socket _socket;

        public Req()
        {
            NngFunction.Check(Nng.nng_req0_open(out _socket));
        }

        public int ReqDial(string url) => Nng.Dial(_socket, url);

        /// <summary>
        /// Sets a duration option by NNG's own name ("send-timeout", "recv-timeout", "req:resend-time"; -1 = none).
        /// </summary>
        public int SocketSetMS(string option, int ms) => Nng.nng_socket_set_ms(_socket, option, ms);

        public int ReqSend<T>(string methodName, T model, SerializeType serializeType)
        {
            var msg = new NngCommMsg(serializeType, methodName, NngSerializer.Serialize(model, typeof(T)));
            return Nng.Send(_socket, msg.Encode());
        }

        public int RepRecv(ref NngCommMsg msg)
        {
            int rv = Nng.Recv(_socket, out byte[] frame);
            if (rv == 0)
                msg = NngCommMsg.Decode(frame);
            return rv;
        }
    }
}
