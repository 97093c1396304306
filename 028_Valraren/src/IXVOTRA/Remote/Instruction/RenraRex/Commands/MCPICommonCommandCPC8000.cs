/*
 * Registers the CPC8000 command set: the base class's commands, then an Id? query. Id? answers
 * "VALRAREN,CPC8000,<serial>,<firmware>", with the firmware taken after the first V of the
 * version, and gives an empty reply when no product info comes back.
 */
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
    /// The CPC8000 command set: the common commands and its own "Id?".
    /// </summary>
    public class MCPICommonCommandCPC8000 : MCPICommonCommandBase
    {
        public override void Initialize(MCPI mcpi)
        {
            base.Initialize(mcpi);

            mcpi.Commands.AddCommands(
                new MCPICommand("Id?", QueryID));
        }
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
                // The model field is fixed here, where the CPC6000 class uses its Name instead.
                info = "VALRAREN,CPC8000," + nnginfo.Host.SN + "," + fw;
            }
            return new CommandResponse(info);
        }
    }
}
