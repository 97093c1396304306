namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// 带参数的请求信息。
    /// </summary>
    public class RequestParameterInfo
    {
        /// <summary>
        /// A request without parameters gets this instance, so Params is never null.
        /// </summary>
        public static readonly RequestParameterInfo Empty = new RequestParameterInfo(string.Empty, new string[0]);

        /// <summary>
        /// 参数。
        /// </summary>
        public string[] Params { get; private set; }

        /// <summary>
        /// 原始参数。
        /// </summary>
        public string OriginParameter { get; private set; }

        public RequestParameterInfo(string originParameter, string[] parameters)
        {
            OriginParameter = originParameter;
            Params = parameters;
        }

        /// <summary>
        /// 解析带参数的命令文本。
        /// </summary>
        public static RequestParameterInfo Parse(string parameterText)
        {
            // The split is on ',' only, and empty fields are kept. "1,,2" gives ["1", "", "2"].
            string[] array = parameterText.Split(',');
            for (int i = 0; i < array.Length; i++)
            {
                // Strips spaces and both quote kinds from each end only. "'a b'" becomes "a b".
                array[i] = array[i].Trim(new char[] { '\'', ' ', '"' });
            }
            return new RequestParameterInfo(parameterText, array);
        }
    }
}
