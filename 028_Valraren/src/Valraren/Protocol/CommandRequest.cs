/*
 * Parses one raw command line into a header, a query flag and, for non-queries containing a space,
 * comma-separated parameters; MCPI builds one per received message and matches its Header against
 * the registered commands.
 */
using Obdalio.Comm.Server;

namespace Valraren.Protocol
{
    /// <summary>
    /// 命令请求。
    /// </summary>
    public class CommandRequest
    {
        private string _Message;
        private IRequest _Request;

        /// <summary>
        /// 获取原始命令文本。
        /// </summary>
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        /// <summary>
        /// 请求。
        /// </summary>
        public IRequest Request
        {
            get { return _Request; }
            set { _Request = value; }
        }

        /// <summary>
        /// 参数。
        /// </summary>
        public RequestParameterInfo ParameterInfo { get; private set; }

        /// <summary>
        /// 指示当前命令是否为查询。
        /// </summary>
        public bool IsQuery { get; private set; } = false;

        /// <summary>
        /// 获取头格式原始字符串。
        /// </summary>
        public string Header { get; private set; } = String.Empty;

        /// <summary>
        /// 构造函数。解析命令文本，提取Header和参数。
        /// </summary>
        /// <param name="msg">原始命令文本。</param>
        /// <param name="request">请求对象。</param>
        public CommandRequest(string msg, IRequest request)
        {
            _Message = msg;
            _Request = request;
            if (!string.IsNullOrEmpty(msg))
            {
                msg = msg.Trim();
                // Text ending in '?' becomes the header whole, so a query never gets parameters
                // and ParameterInfo stays null; "X? 1" does not end in '?' and is treated as a
                // non-query with header "X?".
                if (msg.EndsWith('?'))
                {
                    IsQuery = true;
                    Header = msg;
                }
                else
                {
                    // 检查是否存在参数。
                    int spaceIndex = msg.IndexOf(' ');
                    if (spaceIndex != -1)
                    {
                        // Everything before the first space is the header and the rest is parsed
                        // as parameters: "UNIT 'psi', 2" gives Header "UNIT" and Params ["psi",
                        // "2"]. Without a space ParameterInfo also stays null.
                        Header = msg.Substring(0, spaceIndex);
                        string parameterText = msg.Substring(spaceIndex + 1);
                        ParameterInfo = RequestParameterInfo.Parse(parameterText);
                    }
                    else
                    {
                        Header = msg;
                    }
                }
            }
        }
    }
}
