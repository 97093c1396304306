/*
 * Forwards a command string to a remote unit through ReqClient and hands back the reply strings
 * through out parameters, with success taken from the reply model's IsSuccess flag.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.Remote;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.NngClient.API;

public class RemoteAPI
{
    public static bool Forward(byte address, string cmd, out string data, out string responseData)
    {
        // Both outs are set to empty first, so a false result still leaves defined, empty strings
        // for the caller.
        data = string.Empty;
        responseData = string.Empty;
        NngRemoteForwardRequest re = new NngRemoteForwardRequest();
        re.Cmd = cmd;
        re.Address = address;
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.RemoteForward, re, SerializeType.Binary);
        NngRemoteForwardResponse? resp = r.GetNngModel<NngRemoteForwardResponse>();
        if (resp == null || !resp.IsSuccess)
            return false;
        else
        {
            data = resp.Data;
            responseData = resp.ResponseData;
            return true;
        }
    }
    public static bool ForwardControlBoard(string cmd, out string responseData)
    {
        responseData = string.Empty;
        NngRemoteForwardRequest re = new NngRemoteForwardRequest();
        re.Cmd = cmd;
        // Controller forwarding fixes the address at 0x00, uses its own MethodName and returns
        // only ResponseData, not Data.
        re.Address = 0x00;
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.RemoteForwardController, re, SerializeType.Binary);
        NngRemoteForwardResponse? resp = r.GetNngModel<NngRemoteForwardResponse>();
        if (resp == null || !resp.IsSuccess)
            return false;
        else
        {
            responseData = resp.ResponseData;
            return true;
        }
    }
}
