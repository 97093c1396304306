using Obdalio.Comm.Server;

namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// 命令请求: one command of a message ("SYST:ERR?" of "*CLS;SYST:ERR?").
    /// </summary>
    public class CommandRequest
    {
        /// <summary>
        /// 请求。
        /// </summary>
        public IRequest Request { get; private set; }

        /// <summary>
        /// 获取头格式原始字符串(含query mark)。
        /// </summary>
        public string Header { get; private set; } = string.Empty;

        /// <summary>
        /// 命令传递过来的COMMAND部分解释
        /// </summary>
        public RequestHeaderInfo HeaderInfo { get; private set; }

        /// <summary>
        /// 参数; Params is empty when the command has none.
        /// </summary>
        public RequestParameterInfo ParameterInfo { get; private set; } = RequestParameterInfo.Empty;

        /// <summary>
        /// The header ends at the first white space; the rest is the parameter text.
        /// "SYST:VERS? APPL" gives header "SYST:VERS?" and parameter "APPL".
        /// </summary>
        public CommandRequest(string msg, IRequest request)
        {
            Request = request;
            msg = (msg ?? string.Empty).Trim();
            int spaceIndex = msg.IndexOfAny(new[] { ' ', '\t' });
            if (spaceIndex != -1)
            {
                Header = msg.Substring(0, spaceIndex);
                ParameterInfo = RequestParameterInfo.Parse(msg.Substring(spaceIndex + 1).Trim());
            }
            else
                Header = msg;
            HeaderInfo = RequestHeaderInfo.Parse(Header);
        }
    }
}
