using System.Collections.Concurrent;
using System.Diagnostics;
using Obdalio.Message.NNG.CommMsg;

namespace Obdalio.Message.NNG.Protocols
{
    /// <summary>
    /// Subscribe socket: delivers each message to the handler of exactly its topic, on one background thread.
    /// </summary>
    public class Sub
    {
        private readonly Nng.Socket _socket;
        private readonly ConcurrentDictionary<string, Action<NngPubSubCommMsg>> _handlers = new();

        public Sub()
        {
            NngFunction.Check(Nng.nng_sub0_open(out _socket));
        }

        public int SubDial(string url) => Nng.Dial(_socket, url);

        public void Subscribe(string topic, Action<NngPubSubCommMsg> handler)
        {
            _handlers[topic] = handler;
            byte[] prefix = NngPubSubCommMsg.TopicPrefix(topic);
            NngFunction.Check(Nng.nng_socket_set(_socket, "sub:subscribe", prefix, (UIntPtr)prefix.Length));
        }

        public void StartReceive()
        {
            new Thread(ReceiveLoop) { IsBackground = true, Name = "NNG Sub" }.Start();
        }

        private void ReceiveLoop()
        {
            while (true)
            {
                int rv = Nng.Recv(_socket, out byte[] frame);
                if (rv == Nng.NNG_ECLOSED)
                    return;
                if (rv != 0)
                    continue;

                try
                {
                    var msg = NngPubSubCommMsg.Decode(frame);
                    if (_handlers.TryGetValue(msg.Topic, out var handler))
                        handler(msg);
                }
                catch (Exception e)
                {
                    // A failing handler or a malformed frame must not end the receive loop.
                    Trace.TraceError(e.ToString());
                }
            }
        }
    }
}
