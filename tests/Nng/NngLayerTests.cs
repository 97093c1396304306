/*
 * Exercises the NNG request/reply and publish/subscribe layer directly over loopback TCP. Each
 * test takes a fresh free port. It then either sets up a Rep with two handlers plus a dialed Req,
 * or a Pub plus a Sub. The tests check what crosses the wire: a model keeps its runtime subclass,
 * a missing or throwing handler still produces a reply with IsOK false, and a subscriber sees only
 * frames of its own topic. Connect follows a fixed order: dial before listen, then a repeated
 * listen, then receive, then dial again and set options.
 */
using System.Net;
using System.Net.Sockets;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Protocols;
using Obdalio.Message.NNG.Serialization;
using Xunit;

namespace IXVOTRA.Tests.Nng
{
    public class NngLayerTests
    {
        // Stand in for a RemoteConfigBase and one of its subclasses: sent as the base, must arrive as the subclass.
        public class ConfigBase { public int Protocol { get; set; } }
        public class ConfigPace : ConfigBase { public string Prefix { get; set; } }

        /// <summary>
        /// Binding port 0 lets the OS choose a free port; the port number is read and the listener
        /// released so that NNG can listen there.
        /// </summary>
        private static string FreeTcpUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "tcp://127.0.0.1:" + port;
        }

        // Registered as 025 does: RegisterMessageHandler(MethodName.X.ToString(), handler method group).
        private static object GetRemoteProtocolConfig(NngCommMsg msg)
        {
            // The model is read as ConfigBase yet cast to ConfigPace, which works only if the
            // serializer carried the subclass type. The reply adds 1 to Protocol and "!" to
            // Prefix, so 4 and "P" come back as 5 and "P!".
            var config = (ConfigPace)msg.GetNngModel<ConfigBase>();
            return new ConfigPace { Protocol = config.Protocol + 1, Prefix = msg.GetNngModel<ConfigPace>().Prefix + "!" };
        }

        /// <summary>
        /// Throws so a test can check that the exception's message becomes the reply's Msg.
        /// </summary>
        private static object Throws(NngCommMsg msg) => throw new InvalidOperationException("handler failed");

        private static (Rep, Req) Connect(string url)
        {
            var rep = new Rep();
            rep.RegisterMessageHandler("GetRemoteProtocolConfig", GetRemoteProtocolConfig);
            rep.RegisterMessageHandler("SetRemoteProtocolConfig", Throws);
            var req = new Req();
            Assert.NotEqual(0, req.ReqDial(url)); // nothing listens yet: the client keeps retrying
            Assert.Equal(0, rep.RepListen(url));
            Assert.NotEqual(0, rep.RepListen(url)); // a repeated listen returns NNG's code, no exception
            rep.StartReceive();
            Assert.Equal(0, req.ReqDial(url));
            // A resend time of -1 turns off automatic resending, and the receive timeout limits
            // each wait for a reply to 5000 ms.
            Assert.Equal(0, req.SocketSetMS("req:resend-time", -1));
            Assert.Equal(0, req.SocketSetMS("recv-timeout", 5000));
            return (rep, req);
        }

        private static NngCommMsg Call<T>(Req req, string method, T model)
        {
            NngCommMsg reply = null;
            // Sends the model as MessagePack and waits for the reply on the same Req; the NNG
            // result of both steps goes through NngFunction.Check.
            NngFunction.Check(req.ReqSend(method, model, SerializeType.MessagePack));
            NngFunction.Check(req.RepRecv(ref reply));
            return reply;
        }

        [Fact]
        public void RequestReachesItsHandlerAndTheModelComesBackAsItsRuntimeType()
        {
            var (_, req) = Connect(FreeTcpUrl());
            // The declared type is ConfigBase but the instance is ConfigPace, so the handler's
            // cast shows whether the runtime type survived serialization.
            var reply = Call<ConfigBase>(req, "GetRemoteProtocolConfig", new ConfigPace { Protocol = 4, Prefix = "P" });

            Assert.True(reply.IsOK);
            var config = Assert.IsType<ConfigPace>(reply.GetNngModel<ConfigBase>());
            Assert.Equal(5, config.Protocol);
            Assert.Equal("P!", config.Prefix);
        }

        [Fact]
        public void UnknownMethodOrThrowingHandlerStillGetsAnAnswerWithIsOKFalse()
        {
            var (_, req) = Connect(FreeTcpUrl());

            // An unknown method still gets a reply: Msg names the method and no model is attached.
            var unknown = Call(req, "NoSuchMethod", new object());
            Assert.False(unknown.IsOK);
            Assert.Contains("NoSuchMethod", unknown.Msg);
            Assert.Null(unknown.GetNngModel<ConfigBase>());

            var failed = Call(req, "SetRemoteProtocolConfig", new ConfigBase());
            Assert.False(failed.IsOK);
            Assert.Equal("handler failed", failed.Msg);
        }

        [Fact]
        public void SubscriberGetsExactlyItsTopicAndSurvivesAThrowingHandler()
        {
            string url = FreeTcpUrl();
            var pub = new Pub();
            Assert.Equal(0, pub.PubListen(url));
            var sub = new Sub();
            Assert.Equal(0, sub.SubDial(url));

            var received = new List<int>();
            var got = new ManualResetEventSlim();
            // The Bad handler throws on every message; a LiveData delivery after it shows that the
            // Sub keeps receiving.
            sub.Subscribe("Bad", msg => throw new InvalidOperationException());
            sub.Subscribe("LiveData", msg => { lock (received) received.Add(msg.GetNngModel<ConfigBase>().Protocol); got.Set(); });
            sub.StartReceive();

            // A subscription takes effect only after the connection is up, so publish until one arrives.
            for (int i = 0; i < 100 && !got.IsSet; i++)
            {
                pub.PubSend("Bad", new ConfigBase(), SerializeType.NervOs);
                // LiveDataX shares the LiveData prefix, so its Protocol of -1 must never show up
                // in received.
                pub.PubSend("LiveDataX", new ConfigBase { Protocol = -1 }, SerializeType.NervOs);
                pub.PubSend("LiveData", new ConfigBase { Protocol = 7 }, SerializeType.NervOs);
                got.Wait(50);
            }

            Assert.True(got.IsSet);
            // Every value received is 7: neither the LiveDataX frames nor the Bad frames reached
            // this handler. The lock matches the one the handler takes.
            lock (received) Assert.All(received, p => Assert.Equal(7, p));
        }
    }
}
