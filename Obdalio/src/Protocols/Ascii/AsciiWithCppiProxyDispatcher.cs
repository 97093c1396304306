using System.Text;
using Obdalio.Comm.Client;
using Obdalio.Protocols.Cppi;

namespace Obdalio.Protocols.Ascii
{
    /// <summary>
    /// Talks to a pressure module behind the board: the command travels in an iCppi telegram to the
    /// board's address with the proxy function code, block = module address + the module bus text;
    /// the board's reply block is the module's reply text.
    /// </summary>
    public class AsciiWithCppiProxyDispatcher
    {
        private readonly iCppiDispatcher _Dispatcher;
        private readonly byte _BoardAddress;
        private readonly ushort _ProxyFunCode;

        public AsciiWithCppiProxyDispatcher(ICommClient client, int boardAddress, ushort proxyFunCode)
        {
            _Dispatcher = new iCppiDispatcher(client);
            _BoardAddress = (byte)boardAddress;
            _ProxyFunCode = proxyFunCode;
        }

        /// <summary>
        /// The module's reply (empty for a command without one); null when the board did not pass
        /// the command on.
        /// </summary>
        public AsciiResponse Execute(AsciiCommand command, AsciiPolicy policy = null)
        {
            var block = new List<byte> { command.Address };
            block.AddRange(command.Telegram);
            var cppiPolicy = policy == null ? null : new iCppiPolicy(policy.TimeoutMilliseconds);
            var reply = _Dispatcher.Execute(new iCppiTelegram(_BoardAddress, _ProxyFunCode, block.ToArray()), cppiPolicy);
            if (!iCppiTelegram.IsStatusOk(reply)) return null;
            return new AsciiResponse(command, command.HasResponse ? Encoding.ASCII.GetString(reply.Block) : string.Empty);
        }
    }
}
