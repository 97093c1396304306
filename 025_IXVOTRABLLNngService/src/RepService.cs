/*
 * Hosts the reply socket that serves requests from other processes, as a lazily created singleton.
 * Its constructor makes the Rep that the static RegisterMessageHandler uses, and Listen binds the
 * IPC and TCP addresses. Initialize registers RepMgr's handlers before receiving starts, so no
 * request is taken before its handler exists.
 */
using Obdalio.Message.NNG.Protocols;
using IXVOTRA.Common;
using System;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG;

namespace IXVOTRA.BLL.NngService
{
    internal class RepService : ServiceBase
    {
        static readonly Lazy<RepService> _Entity = new Lazy<RepService>(() => new RepService());
        internal static RepService Entity { get { return _Entity.Value; } }

        bool initialized = false;

        private RepService()
        {
            _Instance = new Rep();
        }

        protected override void Listen()
        {
            _Instance.RepListen(ConfigDefine.RepIpcURI);
            _Instance.RepListen(ConfigDefine.RepTcpURI);
        }

        protected override void Initialize()
        {
            // A second call returns here, so handlers are never registered twice and receiving is
            // started only once.
            if (initialized)
            {
                return;
            }

            RepMgr.Initialize();
            _Instance.StartReceive();

            initialized = true;
        }

        static Rep _Instance;
        internal static void RegisterMessageHandler(Common.Enum.MethodName methodName, Func<NngCommMsg, object> handler)
        {
            _Instance.RegisterMessageHandler(methodName.ToString(), handler);
        }
    }
}
