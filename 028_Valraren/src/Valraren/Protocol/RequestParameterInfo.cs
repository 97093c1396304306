/*
 * Holds a command's raw parameter text and its comma-separated values; CommandRequest creates one
 * through Parse when a non-query command has text after its first space.
 */
namespace Valraren.Protocol
{
    /// <summary>
    /// 带参数的请求信息。
    /// </summary>
    public class RequestParameterInfo
    {
        /// <summary>
        /// Shared instance with empty raw text and zero parameters.
        /// </summary>
        public static readonly RequestParameterInfo Empty = new RequestParameterInfo(String.Empty, new string[0]);

        /// <summary>
        /// 参数。
        /// </summary>
        public string[] Params { get; private set; }

        /// <summary>
        /// 原始参数。
        /// </summary>
        public string OriginParameter { get; private set; }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="originParameter">原始参数文本。</param>
        /// <param name="parameters">参数列表。</param>
        public RequestParameterInfo(string originParameter, string[] parameters)
        {
            OriginParameter = originParameter;
            Params = parameters;
        }

        /// <summary>
        /// 解析带参数的命令文本。
        /// </summary>
        /// <param name="parameterText">参数文本</param>
        /// <returns></returns>
        public static RequestParameterInfo Parse(string parameterText)
        {
            // Splits on every comma, including commas inside quotes, then strips single quotes,
            // double quotes and spaces from both ends of each piece: "'a', \"b\" ,3" gives ["a",
            // "b", "3"]. Empty text gives one empty parameter.
            string[] arrary = parameterText.Split(',');
            for (int i = 0, size = arrary.Length; i < size; i++)
            {
                arrary[i] = arrary[i].Trim(new char[] { '\'', ' ', '"' });
            }
            return new RequestParameterInfo(parameterText, arrary);
        }
    }
}
