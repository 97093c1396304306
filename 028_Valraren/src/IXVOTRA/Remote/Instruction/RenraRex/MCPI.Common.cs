/*
 * Registers the CPC4000 command set on an MCPI instance: the base common commands plus an "Id?"
 * query whose handler replies with a product identity string built from the system's product info.
 */
using Valraren.Protocol;
using IXVOTRA.NngClient.API;

namespace IXVOTRA.Remote.Instruction.RenraRex
{
    /// <summary>
    /// The CPC4000 command set: the common commands and its own "Id?".
    /// </summary>
    public class MCPICommonCommandCPC4000 : MCPICommonCommandBase
    {
        public override void Initialize(MCPI scpi)
        {
            base.Initialize(scpi);
            scpi.Commands.AddCommands(
            [
                new Valraren.Protocol.Command.MCPICommand("Id?", QueryID),
            ]);
        }


        /// <summary>
        /// Builds "VALRAREN,CPC4000,&lt;serial&gt;,&lt;version&gt;", keeping only the text after
        /// the first "V" of the firmware version; for example "V1.2.3" gives "1.2.3". Without
        /// product info the reply is an empty string.
        /// </summary>
        private CommandResponse QueryID(CommandRequest request)
        {
            string identity = string.Empty;
            string fwVer = string.Empty;
            var info = SystemAPI.GetProductInfo();
            if (info != null)
            {
                int i = info.Host.FirmwareVersion.IndexOf("V");
                if (i != -1)
                    fwVer = info.Host.FirmwareVersion.Substring(i + 1, info.Host.FirmwareVersion.Length - i - 1);
                identity = string.Format("VALRAREN,CPC4000,{0},{1}", info.Host.SN, fwVer);
            }
            return new CommandResponse(identity);
        }


    }
}
