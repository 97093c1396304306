using System.Collections.Concurrent;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace Obdalio.Message.NNG.Protocols
{
    /// <summary>
    /// Reply socket: dispatches each request to the handler registered under its method name and always
    /// answers (IsOK false with a message for an unknown method or a failing handler), so no requester waits forever.
    /// </summary>
    public class Rep
    {
        private readonly Nng.Socket _socket;
        private readonly ConcurrentDictionary<string, Func<NngCommMsg, object>> _handlers = new();

        public Rep()
        {
            NngFunction.Check(Nng.nng_rep0_open(out _socket));
        }

        /// <summary>
        /// Returns NNG's code (e.g. EADDRINUSE on a repeated listen) and never throws.
        /// </summary>
        public int RepListen(string url) => Nng.Listen(_socket, url);

        public void RegisterMessageHandler(string methodName, Func<NngCommMsg, object> handler)
        {
            _handlers[methodName] = handler;
        }

        public void StartReceive()
        {
            // Mono's Environment.Exit waits for every thread to leave native code: closing first ends the wait in nng_recv.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Close();
            new Thread(ReceiveLoop) { IsBackground = true, Name = "NNG Rep" }.Start();
        }

        /// <summary>Closes the socket: its address is free again and the receive loop ends.</summary>
        public void Close() => Nng.nng_close(_socket);

        private void ReceiveLoop()
        {
            while (true)
            {
                int rv = Nng.Recv(_socket, out byte[] frame);
                if (rv == Nng.NNG_ECLOSED)
                    return;
                if (rv != 0)
                    continue;

                NngCommMsg request = null, reply;
                try
                {
                    request = NngCommMsg.Decode(frame);
                    if (!_handlers.TryGetValue(request.MethodName, out var handler))
                        throw new KeyNotFoundException($"No handler for method '{request.MethodName}'");
                    object model = handler(request);
                    reply = new NngCommMsg(request.SerializeType, request.MethodName, NngSerializer.Serialize(model, typeof(object)));
                }
                catch (Exception e)
                {
                    reply = new NngCommMsg(request?.SerializeType ?? default, request?.MethodName, Array.Empty<byte>()) { IsOK = false, Msg = e.Message };
                }
                Nng.Send(_socket, reply.Encode());
            }
        }
    }
}
