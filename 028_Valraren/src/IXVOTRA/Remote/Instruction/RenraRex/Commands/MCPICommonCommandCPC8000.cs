using System;

using Valraren.Protocol.Command;
using Valraren.Protocol;
using Obdalio.Comm.Server;
using Obdalio.DotNetEx;

using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;

namespace IXVOTRA.Remote.Instruction.RenraRex.Commands
{
    /// <summary>
    /// The attribute is marked as an error, so any code that uses this class will not compile.
    /// </summary>
    [Obsolete("此类不再使用!",true)]
    public class MCPICommonCommandCPC8000 : MCPICommonCommandBase
    {
        public override void Initialize(MCPI mcpi)
        {
            base.Initialize(mcpi);

            mcpi.Commands.AddCommands(
                new MCPICommand("Id?", QueryID));
        }
        /// <summary>
        /// Same reply as the CPC6000 version, but the model field is fixed to "CPC8000" instead of
        /// the constructor name.
        /// </summary>
        private CommandResponse QueryID(CommandRequest request)
        {
            string info = string.Empty;
            string fw = string.Empty;
            var nnginfo = SystemAPI.GetProductInfo();
            if (nnginfo != null)
            {
                var startIndex = nnginfo.Host.FirmwareVersion.IndexOf("V");
                if (startIndex != -1)
                    fw = nnginfo.Host.FirmwareVersion.Substring(startIndex + 1, nnginfo.Host.FirmwareVersion.Length - startIndex - 1);
                info = "VALRAREN,CPC8000," + nnginfo.Host.SN + "," + fw;
            }
            return new CommandResponse(info);
        }
    }
}
