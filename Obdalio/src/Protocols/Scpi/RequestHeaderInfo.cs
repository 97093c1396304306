using Obdalio.Protocols.Scpi.Command;

namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// 解释COMMAND HEADER的类
    /// </summary>
    public class RequestHeaderInfo
    {
        /// <summary>
        /// 查询类型的command
        /// </summary>
        public bool IsQuery { get; private set; }

        /// <summary>
        /// The header of the command the request matched; null until it matched one.
        /// </summary>
        public SCPICommandHeader? CommandHeader { get; internal set; }

        /// <summary>
        /// The request's nodes without the leading colon and the query mark: "SYST:ERR?" gives
        /// ["SYST", "ERR"].
        /// </summary>
        internal string[] Nodes { get; private set; }

        /// <summary>
        /// 以Command的Node节点的名称(短形式或长形式，不分大小写)取出Command后辍标示的数字部分。
        /// A node that the request left out, or gave without a suffix, reports 1.
        /// </summary>
        public int this[string nodeText]
        {
            get
            {
                if (_NodeNumericSuffix != null && _NodeNumericSuffix.TryGetValue(nodeText.ToLower(), out int suffix))
                    return suffix;
                return 1;
            }
        }

        /// <summary>
        /// 节点和后辍的对照表
        /// </summary>
        private Dictionary<string, int>? _NodeNumericSuffix = null;

        private RequestHeaderInfo(bool isQuery, string[] nodes)
        {
            IsQuery = isQuery;
            Nodes = nodes;
        }

        /// <summary>
        /// 设置数字后辍字典
        /// </summary>
        internal void SetNumericSuffixDic(Dictionary<string, int> suffixDic)
        {
            _NodeNumericSuffix = suffixDic;
        }

        /// <summary>
        /// 解析命令请求的Header(已经剥去了参数部分)
        /// </summary>
        public static RequestHeaderInfo Parse(string reqCmdHeader)
        {
            string temp = reqCmdHeader.Trim();
            bool queryFlag = temp.EndsWith('?');
            if (queryFlag)
                temp = temp.Substring(0, temp.Length - 1);
            return new RequestHeaderInfo(queryFlag, temp.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
