/*
 * Sends requests and waits for replies over one shared request socket. A lazily created singleton
 * dials ConfigDefine.ReqTcpURI through ClientBase's retry loop and sets socket timeouts on
 * success. SendAndReceive then serialises calls so that each send is followed by its own receive,
 * and it returns either the reply or a failed NngCommMsg.
 */
using System.Buffers;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Protocols;
using Obdalio.Message.NNG.Serialization;
using Obdalio.Log;

namespace IXVOTRA.NngClient
{
    internal class ReqClient : ClientBase
    {
        #region Singleton

        private static readonly Lazy<ReqClient> _Entity = new(() => new ReqClient());
        private static Obdalio.Message.NNG.Protocols.Req _Instance;

        internal static ReqClient Entity => _Entity.Value;

        private ReqClient()
        {
            _Instance = new Obdalio.Message.NNG.Protocols.Req();
        }

        #endregion

        protected override bool Connect()
        {
            var result = _Instance.ReqDial(ConfigDefine.ReqTcpURI); 
            if (result == 0)
            {
                // These are applied only after a successful dial. The send timeout is 1000 ms, and
                // -1 is passed for both the resend time and the receive timeout, which NNG reads
                // as an infinite duration.
                SetResendTime(-1);
                SetSendOutTime(1000);
                SetRecvOutTime(-1);

                return true;
            }

            return false;
        }

        protected override void Initialize() { }

        #region Private Method

        internal static int SetSendOutTime(int ms)
        {
            return _Instance.SocketSetMS("send-timeout", ms);
        }

        internal static int SetRecvOutTime(int ms)
        {
            return _Instance.SocketSetMS("recv-timeout", ms);
        }

        /// <summary>
        /// Sets the receive timeout to 3000 ms, not back to the -1 that Connect applies.
        /// </summary>
        internal static int ResetRecvOutTime()
        {
            return SetRecvOutTime(3000);
        }

        internal static int SetResendTime(int ms)
        {
            return _Instance.SocketSetMS("req:resend-time", ms);
        }

        #endregion

        #region Internal Method

        private static object _LockObj = new();

        internal static NngCommMsg SendAndReceive(MethodName methodName, SerializeType serializeType = SerializeType.MessagePack)
        {
            NngCommMsg nngCommMsg = SendAndReceive<object>(methodName, new object(), serializeType);
            return nngCommMsg;
        }

        internal static NngCommMsg SendAndReceive<T>(MethodName methodName, T model, SerializeType serializeType = SerializeType.MessagePack)
        {
            NngCommMsg receiveMsg = null;

            // When the client is not yet connected, nothing is sent and null is returned.
            if (Entity.IsConnected)
            {
                // A request socket pairs each receive with the latest send. The lock keeps two
                // threads from interleaving and taking each other's replies.
                lock (_LockObj)
                {
                    try
                    {
                        NngFunction.Check(_Instance.ReqSend(methodName.ToString(), model, serializeType));
                        NngFunction.Check(_Instance.RepRecv(ref receiveMsg));
                    }
                    catch (Exception e)
                    {
                        // Any exception from sending, receiving or NngFunction.Check becomes an
                        // empty failure message with IsOK false and the exception text in Msg, so
                        // the caller gets a message instead of an exception.
                        LogHelper.Error(e);
                        receiveMsg = new NngCommMsg(SerializeType.BinarySerializer, string.Empty, Array.Empty<byte>());
                        receiveMsg.IsOK = false;
                        receiveMsg.Msg = e.Message;
                    }
                }
            }
            
            return receiveMsg;
        }

        internal static bool AnalyzeBooleanMsg(NngCommMsg msg)
        {
            var result = msg.GetNngModel<NngBooleanModel>();
            // A reply without a boolean model reads as false.
            if (result == null)
                return false;
            return result.BooleanValue;
        }

        #endregion
    }
}
